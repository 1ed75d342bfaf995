/*
 * Sets the button cooldown multiplier from level, sets move delay to 3, plays the howl trigger and
 * raises endurance by positive infinity when used.
 */
using UnityEngine;

[UsesAnimation("howl")]
[Prefix("Вой", "Howl", PrefixAttribute.PrefixType.Show)]
[RequiredAbility(typeof(Endurance))]
public class HowlAbility : ActiveAbility 
{
    Endurance endurance;
    MoveAbility move;
    public override void AbilityStart()
    {
        base.AbilityStart();
        endurance = GetAbility<Endurance>();
        move = GetAbility<MoveAbility>();
        AddActivator(this);
    }

    public override void Act() 
    {
        base.Act();

        // Level 0 gives 1. Level 4 gives 40/60, about 0.67. buttonCoolDown must exist, so this
        // only works for a player ability that has a button.
        buttonCoolDown.CD_multiplier = (60 - 5 * level) / 60f;
        move.delay = 3f;

        animal.animators.ForEach(animator => animator.SetTrigger("howl"));

        endurance.Value += float.PositiveInfinity;
    }
}
