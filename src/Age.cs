using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Просто Dataobject с инфой о возрасте.
/// </summary>
[CreateAssetMenu(fileName = "Age", menuName = "Create new age", order = 1000)]
public class Age : ScriptableObject
{
    [SerializeField]
    private List<string> abilitiesTypesToDeactivate;
    /// <summary>
    /// Returns a fresh copy on each read, so callers changing the list never alter the asset's
    /// serialized data.
    /// </summary>
    public List<string> AbilitiesTypesToDeactivate { get => new List<string>(abilitiesTypesToDeactivate); }

    List<string> abilitiesTypesToActivate;
    public List<string> AbilitiesTypesToActivate { get => new List<string>(abilitiesTypesToDeactivate); } // рабочий костыль чтобы не пилить всю логику заного

    [SerializeField]
    private Material uniqueMaterial = null;
    
    /// <summary>
    /// A value of 1 leaves the creature's size as is; each age asset sets its own factor.
    /// </summary>
    [SerializeField]
    private float scale = 1; // коэффециент размера живности. Чтобы реализовать различные возрасты можно менять именно его
    public float Scale { get => scale; }

    /// <summary>
    /// The default of 1 leaves stats unchanged at this age.
    /// </summary>
    [SerializeField]
    [Header("Множитель статов настраивается для каждого проекта отдельно! См. код")]
    private float statsMultiplier = 1; // множитель статов на этом уровне

    /// <summary>
    /// Множитель статов на этом этапе
    /// </summary>
    public float StatsMultiplier { get => statsMultiplier; }

    /// <summary>
    /// Текущий материал
    /// </summary>
    public Material UniqueMaterial { get => uniqueMaterial; }
}
