using UnityEngine;

/// <summary>
/// Told by a PlayerTriggerCollider of each object entering and leaving it.
/// </summary>
public interface IItemChecker
{
    void CheckItem(GameObject item);
    void UncheckItem(GameObject item);
}
