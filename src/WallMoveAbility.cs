/// <summary>
/// Movement along walls: the classic movement, unchanged, under its own type.
/// </summary>
[Prefix("Движение по стенам", "Wall move")]
public class WallMoveAbility : MoveAbility
{
}
