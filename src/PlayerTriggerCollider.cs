using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A trigger that keeps the objects inside it and tells its itemCheckers of each one entering and
/// leaving. Destroyed objects send no exit, so collidedObjects may hold nulls.
/// </summary>
public class PlayerTriggerCollider : MonoBehaviour
{
    public List<IItemChecker> itemCheckers = new List<IItemChecker>();
    public List<GameObject> collidedObjects = new List<GameObject>();

    void OnTriggerEnter(Collider other)
    {
        collidedObjects.Add(other.gameObject);
        // A copy, since checkers add or remove themselves while being told.
        foreach (IItemChecker checker in itemCheckers.ToArray())
        {
            checker.CheckItem(other.gameObject);
        }
    }

    void OnTriggerExit(Collider other)
    {
        collidedObjects.Remove(other.gameObject);
        foreach (IItemChecker checker in itemCheckers.ToArray())
        {
            checker.UncheckItem(other.gameObject);
        }
    }
}
