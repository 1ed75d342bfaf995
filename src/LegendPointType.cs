/// <summary>
/// Kinds of map mark; MapLegendController picks each mark's prefab by this type.
/// </summary>
public enum LegendPointType
{
    Player,
    Ally,
    ChildAlly,
    Boss
}
