using System;

/// <summary>
/// Inspector note: an animator parameter or state the ability drives. No behaviour.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public class UsesAnimationAttribute : Attribute
{
    public enum MoveType
    {
        All
    }

    public readonly string name;
    public readonly string description;
    public readonly MoveType moveType;
    public string tag;

    public UsesAnimationAttribute(string name = "", string description = "", MoveType moveType = MoveType.All)
    {
        this.name = name;
        this.description = description;
        this.moveType = moveType;
    }
}
