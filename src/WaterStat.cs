/*
 * WaterStat is a thirst stat refreshed on a timer. While Value is exactly zero, each tick deals
 * damageSpeed times refreshTime as non-attack "thirst" damage to Health. For example, 0.3 times
 * 0.3 gives 0.09 per tick.
 */
using UnityEngine;

[TargetRefresh(refreshType = RefreshMask.UpdateOrTimer,preferredRefresh = PassiveAbility.RefreshType.TimedDelay,refreshMin =0f,refreshMax = 3f,refreshTime =0.3f)]
[Prefix("Жажда")]
[RequiredAbility(typeof(DrinkAbility), typeof(Health))]
public class WaterStat : StatAbility {
    Health health;
    public float damageSpeed = 0.3f;
    public override void AbilityStart() {
        base.AbilityStart();
        health = GetAbility<Health>();
    }

    public override void Act() {
        base.Act();
        if (Value==0f) {
            health.ApplyDamage(this, "thirst", damageSpeed * refreshTime, false, true);
        }
    }
}
