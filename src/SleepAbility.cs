/*
 * ForcedSleep pauses the move abilities found when the ability started and sets every animator's
 * sleep flag; Update then regenerates Sleepinness at regenSpeed per second and, once it reaches
 * maxValue, lifts the pause and clears the flag.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Forced sleep: the animal cannot move until its Sleepinness is full again.
/// </summary>
[Prefix("Сон", "Sleep")]
[RequiredAbility(typeof(Sleepinness))]
public class SleepAbility : Ability
{
    public float regenSpeed = 20f;

    Sleepinness sleepinness;
    List<BaseMoveAbility> moves;
    bool sleeping;

    public override void AbilityStart()
    {
        base.AbilityStart();
        sleepinness = GetAbility<Sleepinness>();
        moves = GetAbilities<BaseMoveAbility>();
    }

    public void ForcedSleep()
    {
        // A second call while already asleep does nothing, so each move gets this deactivator only
        // once.
        if (sleeping) return;
        sleeping = true;
        moves.ForEach(move => move.AddDeactivator(this));
        animal.animators.ForEach(animator => animator.SetBool("sleep", true));
    }

    void Update()
    {
        if (!sleeping) return;
        sleepinness.Regen(regenSpeed * Time.deltaTime);
        if (sleepinness.Value >= sleepinness.maxValue)
        {
            sleeping = false;
            moves.ForEach(move => move.RemoveDeactivator(this));
            animal.animators.ForEach(animator => animator.SetBool("sleep", false));
        }
    }
}
