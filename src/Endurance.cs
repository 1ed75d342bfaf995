using UnityEngine;

[Prefix("Выносливость", "Endurance")]
public class Endurance : StatAbility {

    public float regenRate = 10f;
    public float slowdownSpeedValue = 5f;
    BaseMoveAbility moveAbility;
    AttackAbility attackAbility;

    public override void AbilityStart() {
        moveAbility = GetAbility<BaseMoveAbility>();
        ChangeMoveTypeAbility ab = GetAbility<ChangeMoveTypeAbility>();
        if (ab)
            ab.MoveTypeChanged += ChangeMove;
        attackAbility = GetAbility<AttackAbility>();
        base.AbilityStart();
    }

    /// <summary>
    /// This follows whichever move ability is current, so regeneration reads the direction of the
    /// active movement.
    /// </summary>
    void ChangeMove(BaseMoveAbility obj) {
        moveAbility = obj;
    }

    public override void Act() {

        float r = regenRate;

        // Standing still regenerates at full rate. Moving slowly, up to 0.5 forward input, gives
        // half of Regeneration. Faster movement stops regeneration.
        float absAngle = Mathf.Abs(moveAbility.moveDirection.z);
        if (absAngle > 0f) {
            if (absAngle > 0.5f)
                r = 0f;
            else {
                r = Regeneration/2;
            }

        }

        Value += r * refreshTime;
    }

    public void Change(float change) {
        Value += change;
    }
}
