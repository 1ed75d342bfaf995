/*
 * Satiety drains Health while it sits at zero. Each tick deals damageSpeed times refreshTime as
 * non-attack "starving" damage, so no attacked sound plays.
 */
using UnityEngine;

[Prefix("Сытость")]
[RequiredAbility(typeof(Health), typeof(EatAbility))]
public class Satiety : StatAbility {
    Health health;
    public float damageSpeed = 1f;

    public override void AbilityStart() {
        base.AbilityStart();
        health = GetAbility<Health>();
    }

    public override void Act() {
        base.Act();
        if(Value == 0f) {
            health.ApplyDamage(this,"starving",damageSpeed*refreshTime,false,true);
            
        }
    }
}
