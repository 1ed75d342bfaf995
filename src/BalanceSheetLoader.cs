using UnityEngine;

/// <summary>
/// The balance book's fetch state; nothing here fetches.
/// </summary>
public class BalanceSheetLoader : MonoBehaviour
{
    // True once the current book was fetched online in the first scene.
    public static bool isCurrentFetched;
}
