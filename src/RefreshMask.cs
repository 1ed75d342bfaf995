/// <summary>
/// The refresh modes a passive ability supports (TargetRefreshAttribute.refreshType).
/// </summary>
[System.Flags]
public enum RefreshMask
{
    Update = 1,
    FixedUpdate = 2,
    Timer = 4,
    UpdateOrTimer = Update | Timer,
    All = Update | FixedUpdate | Timer
}
