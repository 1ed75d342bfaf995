/*
 * Starts a bot passive, with its aggression suppressed, and makes it hostile once it takes damage.
 * Rage, hooked to the health Damaged event, deactivates peaceful behaviour, releases the
 * aggressive ability and then deactivates this ability itself.
 */
using UnityEngine;

[Prefix("Пасиивный бот", "Neutral/passive. Переключает между мирным и агрессивным при получении урона", PrefixAttribute.PrefixType.Show)]
[RequiredAbility(typeof(PeacefulAbility), typeof(AgressiveAbility))]
public class NeutralAbility : Ability
{
    Health health;
    PeacefulAbility peacefulAbility;
    AgressiveAbility agressiveAbility;

    public override void AbilityStart()
    {
        base.AbilityStart();

        health = GetAbility<Health>();
        peacefulAbility = GetAbility<PeacefulAbility>();
        agressiveAbility = GetAbility<AgressiveAbility>();
        agressiveAbility.AddDeactivator(this);

        health.Damaged += Rage;
    }

    public void Rage(Object source, Health health, string message)
    {
        peacefulAbility.AddDeactivator(this);
        agressiveAbility.RemoveDeactivator(this);

        AddDeactivator(this);
    }
}
