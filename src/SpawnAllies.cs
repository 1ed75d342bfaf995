/*
 * SpawnAllies is the bar that fills toward an ally spawn. It starts empty.
 */
using UnityEngine;

[Prefix("Бар союзников", "Для AngryAnimals")]
[RequiredAbility(typeof(SpawnAlliesAbility))]
public class SpawnAllies : StatAbility {
    public override void AbilityStart() {
        base.AbilityStart();
        Value = 0f;
    }
}
