using System;

/// <summary>
/// Inspector note: a display name and description for an ability or a field. No behaviour.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Field)]
public class PrefixAttribute : Attribute
{
    public enum PrefixType
    {
        Hide,
        Show
    }

    public readonly string name;
    public readonly string description;
    public readonly PrefixType type;

    public PrefixAttribute(string name, string description = null, PrefixType type = PrefixType.Hide)
    {
        this.name = name;
        this.description = description;
        this.type = type;
    }
}
