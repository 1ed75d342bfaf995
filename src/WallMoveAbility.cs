/// <summary>
/// Movement along walls; for now the classic movement under its own type.
/// </summary>
[Prefix("Движение по стенам", "Wall move")]
public class WallMoveAbility : MoveAbility
{
}
