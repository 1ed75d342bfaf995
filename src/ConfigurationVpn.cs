/*
 * Finds the scene's ConfigurationVpn on first Instance access and caches it; it holds the policy
 * string.
 */
using UnityEngine;

/// <summary>
/// Holds the privacy policy address.
/// </summary>
public class ConfigurationVpn : MonoBehaviour
{
    private static ConfigurationVpn instance;
    public static ConfigurationVpn Instance
    {
        get
        {
            // Unity's == null is also true for a destroyed object, so a destroyed instance is
            // looked up again.
            if (instance == null)
            {
                instance = FindObjectOfType<ConfigurationVpn>();
            }
            return instance;
        }
    }

    public string policy;
}
