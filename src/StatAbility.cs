/*
 * A stat clamped between 0 and a level-based maximum. Each Act adds Regeneration × refreshTime.
 * Changes are reported through ValueChanged and, for the player, shown on the stat bar.
 */
using System;
using UnityEngine;

[TargetRefresh(refreshType = RefreshMask.All, refreshMin = 0.2f, refreshMax = 5f, refreshTime = 2f, preferredRefresh = PassiveAbility.RefreshType.Update)]
public abstract class StatAbility : PassiveAbility
{
    public Action<StatAbility, float> ValueChanged;

    [Header("Stat")]
    public StatBar statBar;
    public float baseStats = 100f;
    public float perLevelBonus = 0f;
    public float maxValue = 100f;
    public float maxValueMultiplier = 1f;
    public float baseRegeneration;
    public float perLevelRegenerationBonus;
    public float Regeneration => baseRegeneration + perLevelRegenerationBonus * level;

    [SerializeField]
    private float value;
    public float Value
    {
        get
        {
            return value;
        }
        set
        {
            // Writes are ignored while the ability is inactive.
            if (!active) return;
            float oldValue = this.value;
            this.value = Mathf.Clamp(value, 0f, maxValue);

            // For the player, statBar must be assigned before the value changes while the ability
            // is active.
            if (playerAbility) statBar.fillAmount = this.value / maxValue;
            // The event receives old minus new, so positive means a loss; e.g. 80 → 50 reports 30.
            // After clamping, only the applied change is reported.
            oldValue -= this.value;
            if (ValueChanged != null) ValueChanged(this, oldValue);
        }
    }

    public override void AbilityAwake()
    {
        // Sets the field directly, skipping the active check and the event.
        value = maxValue;
        base.AbilityAwake();
    }

    public override void AbilityStart()
    {
        base.AbilityStart();
        Value = maxValue;
    }

    public override void Act()
    {
        base.Act();
        // E.g. base regeneration 2 and a bonus of 1 at level 3 give 5 per second; at refreshTime
        // 0.02 that adds 0.1.
        Value += Regeneration * refreshTime;
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        if (playerAbility && statBar != null) statBar.FillRaw(1f);
    }

    public override void UpdateLevel()
    {
        base.UpdateLevel();
        // E.g. (100 + 10 × 2) × 1.5 = 180. The current value is not clamped here; the next write
        // through Value clamps it.
        maxValue = (baseStats + perLevelBonus * level) * maxValueMultiplier;
    }

    public virtual void UpdateToMaxValue()
    {
        Value = maxValue;
    }

    public override void ApplyCloudData(Animal.CloudAbilitiesData data)
    {
        // Only the inputs change; maxValue is recomputed on the next UpdateLevel.
        baseStats = data.baseLevel;
        perLevelBonus = data.perLevelBonus;
        baseRegeneration = data.regeneration;
        perLevelRegenerationBonus = data.perLevelRegenerationBonus;
    }
}
