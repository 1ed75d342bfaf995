/*
 * Switches an animal between ages. Set first undoes the previous age's ability deactivations. It
 * then rescales the animal, sets every stat's maximum multiplier, swaps renderer materials and
 * deactivates the abilities the new age lists. AbilityStart applies the serialized currentAge.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Applies an Age: size, stat maximums, material, and the abilities switched off at that age.
/// </summary>
[Prefix("Возраст", "Age")]
public class AgeAbility : Ability
{
    public Age currentAge;
    public Action<AgeAbility> AgeChanged;

    public override void AbilityStart()
    {
        base.AbilityStart();
        // Because currentAge is already set here, Set first removes this same age's deactivations
        // and then adds them again.
        if (currentAge != null) Set(currentAge);
    }

    public void Set(Age age)
    {
        if (currentAge != null)
        {
            // The abilities the previous age switched off come back.
            List<string> toActivate = currentAge.AbilitiesTypesToActivate;
            foreach (Ability ability in animal.abilities)
            {
                // Types match by exact class name, and only deactivators this ability added itself
                // are removed.
                if (toActivate.Contains(ability.GetType().Name) && ability.deactivators.Contains(this)) ability.RemoveDeactivator(this);
            }
        }
        currentAge = age;

        animal.animalTransform.localScale = Vector3.one * age.Scale;
        foreach (StatAbility stat in GetAbilities<StatAbility>())
        {
            stat.maxValueMultiplier = age.StatsMultiplier;
            stat.UpdateLevel();
        }
        if (age.UniqueMaterial != null)
        {
            foreach (Renderer renderer in animal.GetComponentsInChildren<Renderer>(true))
            {
                // Passing true includes renderers on inactive children.
                renderer.material = age.UniqueMaterial;
            }
        }

        List<string> toDeactivate = age.AbilitiesTypesToDeactivate;
        foreach (Ability ability in animal.abilities)
        {
            if (toDeactivate.Contains(ability.GetType().Name)) ability.AddDeactivator(this);
        }
        AgeChanged?.Invoke(this);
    }
}
