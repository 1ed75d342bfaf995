using System;

/// <summary>
/// How a passive ability refreshes. PassiveAbility.type is hidden from the inspector, so Apply
/// fills it from here; a subclass's own attribute overrides the inherited one.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
public class TargetRefreshAttribute : Attribute
{
    public RefreshMask refreshType;
    public float refreshMin;
    public float refreshMax;
    public float refreshTime;
    public PassiveAbility.RefreshType preferredRefresh;

    /// <summary>
    /// A passive ability whose type was never set takes preferredRefresh, else the single type the
    /// mask names; a refreshTime of 0 takes the attribute's.
    /// </summary>
    public static void Apply(Ability ability)
    {
        PassiveAbility passive = ability as PassiveAbility;
        if (passive == null || passive.type != 0) return;
        TargetRefreshAttribute attribute = (TargetRefreshAttribute)GetCustomAttribute(ability.GetType(), typeof(TargetRefreshAttribute), true);
        if (attribute == null) return;

        if (attribute.preferredRefresh != 0) passive.type = attribute.preferredRefresh;
        else if (attribute.refreshType == RefreshMask.Update) passive.type = PassiveAbility.RefreshType.Update;
        else if (attribute.refreshType == RefreshMask.FixedUpdate) passive.type = PassiveAbility.RefreshType.FixedUpdate;
        else if (attribute.refreshType == RefreshMask.Timer) passive.type = PassiveAbility.RefreshType.TimedDelay;

        if (passive.refreshTime == 0f) passive.refreshTime = attribute.refreshTime;
    }
}
