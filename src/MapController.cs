using UnityEngine;

/// <summary>
/// The map camera's settings; map marks are placed at its height.
/// </summary>
public class MapController : MonoBehaviour
{
    public static MapController Instance { get; private set; }

    public float cameraHeight = 30f;

    void Awake()
    {
        Instance = this;
    }
}
