/*
 * Keeps one interface layout active. The first instance becomes the singleton and turns Any into
 * Classic. It then enables the StartGameObjects of the matching InterfaceElements entry and
 * disables those of the other entries. The matching entry also hands its stat bars to their
 * abilities.
 */
using System.Collections.Generic;
using UnityEngine;

public class InterfaceChanger : MonoBehaviour
{
    public static InterfaceChanger Instance { get; private set; }

    public InterfaceTypes interfaceType;

    public InterfaceElements[] interfaces;

    void OnValidate()
    {
        foreach (InterfaceElements ie in interfaces)
            ie.name = ie.interfaceName.ToString();

        // In the editor, the chosen layout is applied at once; Any leaves every object as it is.
        if (interfaceType != InterfaceTypes.Any) Init();
    }

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;

            if (interfaceType == InterfaceTypes.Any)
                interfaceType = InterfaceTypes.Classic;

            Init();
        }
        else
        {
            // Later copies destroy their whole game object, so only the first instance's layout is
            // applied.
            Destroy(gameObject);
        }
    }

    void Init()
    {
        for (int i = 0; i < interfaces.Length; i++)
        {
            if (interfaces[i].interfaceName == interfaceType)
                interfaces[i].SetElementsActive(true);
            else
                interfaces[i].SetElementsActive(false);
        }
    }
}

[System.Serializable]
public class InterfaceElements
{
    [HideInInspector]public string name;

    public InterfaceTypes interfaceName;

    [Header("Game objects:")]
    public List<GameObject> GameElements;
    public List<GameObject> StartGameObjects;
    public List<BarAbility> abilities;

    /// <summary>
    /// Only StartGameObjects are toggled; GameElements are not touched here.
    /// </summary>
    public void SetElementsActive(bool isActive)
    {
        foreach (GameObject go in StartGameObjects)
        {
            if (go) go.SetActive(isActive);
        }

        // Bars are assigned only when a layout is activated, so inactive layouts never overwrite
        // an ability's statBar.
        if (isActive && abilities.Count > 0)
        {
            foreach (BarAbility ba in abilities)
            {
                if (ba.bar != null && ba.ability != null)
                    ba.ability.statBar = ba.bar;
            }
        }
    }
}
