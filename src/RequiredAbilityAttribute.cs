using System;

/// <summary>
/// Inspector note: the abilities an ability or a field needs next to it. No behaviour.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Field)]
public class RequiredAbilityAttribute : Attribute
{
    public readonly Type[] types;

    public RequiredAbilityAttribute(params Type[] types)
    {
        this.types = types;
    }
}
