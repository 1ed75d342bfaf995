/*
 * Endurance is a stat that refills over time, and how fast it refills depends on forward movement.
 * It follows whichever move ability is current, and it learns of changes through
 * ChangeMoveTypeAbility.MoveTypeChanged.
 */
using UnityEngine;

[Prefix("Выносливость", "Endurance")]
public class Endurance : StatAbility {

    public float regenRate = 10f;
    public float slowdownSpeedValue = 5f;
    BaseMoveAbility moveAbility;
    AttackAbility attackAbility;

    public override void AbilityStart() {
        moveAbility = GetAbility<BaseMoveAbility>();
        ChangeMoveTypeAbility changeMoveTypeAbility = GetAbility<ChangeMoveTypeAbility>();
        if (changeMoveTypeAbility)
            changeMoveTypeAbility.MoveTypeChanged += ChangeMove;
        attackAbility = GetAbility<AttackAbility>();
        base.AbilityStart();
    }

    void ChangeMove(BaseMoveAbility newMoveAbility) {
        moveAbility = newMoveAbility;
    }

    /// <summary>
    /// Uses the absolute forward input z to pick the refill rate. If z is 0, regenRate applies. If
    /// z is above 0.5, there is no refill. If z is between, Regeneration/2 applies. For example, z
    /// = 0.3 gives Regeneration/2 times refreshTime per tick.
    /// </summary>
    public override void Act() {

        float regen = regenRate;

        float absForward = Mathf.Abs(moveAbility.moveDirection.z);
        if (absForward > 0f) {
            if (absForward > 0.5f)
                regen = 0f;
            else {
                regen = Regeneration/2;
            }

        }

        Value += regen * refreshTime;
    }

    public void Change(float change) {
        Value += change;
    }
}
