/// <summary>
/// The part of the world a PathFindAbility may use (cars keep to correctRoad).
/// </summary>
public enum GraphMask
{
    all,
    correctRoad
}
