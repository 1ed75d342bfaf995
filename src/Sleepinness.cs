/*
 * Sleepinness is a wakefulness stat. At 0.5 or below, a flying animal is slowed and any other
 * animal is forced to sleep. Above 0.5, the fly speed captured from FlyAbility is restored.
 */
using UnityEngine;
using UnityEngine.UI;

[Prefix("Бодрость")]
[RequiredAbility(typeof(SleepAbility))]
public class Sleepinness : StatAbility {
    SleepAbility sleepAbility;
    [Range(0.05f,1f)]
    public float moveSlowDown = 0.35f;
    FlyAbility flyAbility;
    bool isSlower;
    float flightSpeed=1f;

    public override void AbilityStart() {
        base.AbilityStart();
        sleepAbility = GetAbility<SleepAbility>();
        flyAbility = GetAbility<FlyAbility>();
        if (flyAbility != null) {
            flyAbility.flyUpdateLevelEvent += SetFlightSpeed;
            SetFlightSpeed();
        }
    }

    public override void Act() {
        base.Act();
        if(Value<=0.5f) {
            if (flyAbility != null && flyAbility.active) {
                // isSlower keeps the multiplier from compounding each tick. For example, a
                // moveSpeed of 10 with moveSlowDown 0.35 becomes 3.5 once, not 1.225 on the next
                // tick.
                if (!isSlower) {
                    flyAbility.moveSpeed *= moveSlowDown;
                    isSlower = true;
                }
            }
            else {
                sleepAbility.ForcedSleep();
            }
        }
        else {
            // The speed is restored only while flying is active. If flying has stopped, isSlower
            // stays set until the next time it is active.
            if(isSlower) {
                if(flyAbility!=null && flyAbility.active) {
                    flyAbility.moveSpeed = flightSpeed;
                    isSlower = false;
                }
            }
        }
    }

    public void Regen(float regen) {
        Value += regen;
    }

    /// <summary>
    /// Records the current fly speed as the speed to restore. It runs at start and on every fly
    /// level update.
    /// </summary>
    void SetFlightSpeed() {
        flightSpeed = flyAbility.moveSpeed;
    }
}
