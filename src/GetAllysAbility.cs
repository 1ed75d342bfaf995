/// <summary>
/// Marks an animal that gathers allies; only its type is looked up.
/// </summary>
[Prefix("Сбор союзников", "Get allies")]
public class GetAllysAbility : Ability
{
}
