using UnityEngine;

/// <summary>
/// A nest; its children run around spawnObjectsTarget.
/// </summary>
public class Home : MonoBehaviour
{
    public Transform spawnObjectsTarget;
}
