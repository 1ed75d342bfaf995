/*
 * Defines three ally abilities (attack, health and pack size), each marked as requiring
 * SpawnAlliesAbility. Each one's ApplyCloudData override copies the cloud record's base level and
 * per-level bonus into its own public fields, replacing any values set before.
 */
using UnityEngine;


/// <summary>
/// Урон союзника
/// </summary>
[Prefix("Атака союзников", "Ally's Attack", PrefixAttribute.PrefixType.Show), RequiredAbility(typeof(SpawnAlliesAbility))]
public class AllyAttackAbility : Ability {
    public float baseAttack;
    public float perLevelBonus;

    public override void ApplyCloudData(Animal.CloudAbilitiesData data)
    {
        baseAttack = data.baseLevel;
        perLevelBonus = data.perLevelBonus;
    }
}

/// <summary>
/// Здоровье союзника
/// </summary>
[Prefix("Здоровье союзников", "Ally's Healh", PrefixAttribute.PrefixType.Show), RequiredAbility(typeof(SpawnAlliesAbility))]
public class AllyHealthAbility : Ability
{
          
    public float baseHealth;
    public float perLevelBonus;
    public override void ApplyCloudData(Animal.CloudAbilitiesData data)
    {
        baseHealth = data.baseLevel;
        perLevelBonus = data.perLevelBonus;
    }
}


/// <summary>
/// Размер батальона
/// </summary>
[Prefix("Базовый размер стаи", "Size of Pack", PrefixAttribute.PrefixType.Show), RequiredAbility(typeof(SpawnAlliesAbility))]
public class SizeOfPackAbility : Ability {
    public int spawned;
    public int additionalAllies = 5;

    /// <summary>
    /// MaxAllies multiplies this by level and adds additionalAllies, so with the defaults at level
    /// 3 the cap is 5 + 1 * 3 = 8.
    /// </summary>
    public int perLevelBonus = 1;

    /// <summary>
    /// Максимальное количество союзников, включая их
    /// </summary>
    public int MaxAllies { get => additionalAllies + perLevelBonus * level; }

    public override void ApplyCloudData(Animal.CloudAbilitiesData data)
    {
        // The float cloud values are cast to int, which drops any fractional part, so 5.9 becomes
        // 5.
        additionalAllies = (int)data.baseLevel;
        perLevelBonus = (int)data.perLevelBonus;
    }

}
