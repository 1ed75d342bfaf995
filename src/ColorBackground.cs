using System;

/// <summary>
/// Inspector note: tints a field's background (debug-only or GUI fields). No behaviour.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class ColorBackground : Attribute
{
    public enum ColorType
    {
        DebugOnly,
        GUI
    }

    public readonly ColorType type;

    public ColorBackground(ColorType type)
    {
        this.type = type;
    }
}
