/// <summary>
/// Marks a bot as aggressive; activated tells whether it is attacking someone now.
/// </summary>
[Prefix("Агрессивный", "Aggressive")]
public class AgressiveAbility : Ability
{
    public bool activated;
}
