/*
 * Marks an object as edible. Eaters add damage to progress until it reaches 1; the eater is then
 * told, and unless the food is infinite, the Food component is removed and its GameObject is
 * handed to DestroyManager. Destroyed is raised from OnDestroy, so listeners hear of any removal
 * of the component. Check finds the Food on an object or its parents, and SetTrigger toggles the
 * colliders kept by Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class Food : MonoBehaviour
{
    public System.Action<Food> Destroyed;
    public Transform grabPosition;
    public bool infinite;
    public float size = 3.5f;
    public float healthRestore = 15;
    public float satietyRestore = 15;
    public float progress = 0;
    public bool isSpecial = false;
    public bool needToDestroyParent;

    public List<Collider> colliders;

    public static Food Check(GameObject target)
    {
        if (target == null)
        {
            return null;
        }
        Food food = target.GetComponent<Food>();
        if (food == null)
        {
            food = target.GetComponentInParent<Food>();
        }
        return food;
    }

    private void Awake()
    {
        // A size of zero is replaced by the summed diagonals of all child renderer bounds.
        if (size == 0)
        {
            Renderer[] renderers = GetComponentsInChildren<Renderer>();
            foreach (Renderer rend in renderers)
            {
                size += rend.bounds.size.magnitude;
            }
        }
        colliders = new List<Collider>(GetComponentsInChildren<Collider>());
        for (int i = 0; i < colliders.Count; i++)
        {
            // Triggers are dropped only while more than one collider remains. A lone trigger is
            // kept, and of two triggers the second survives.
            if (colliders[i].isTrigger && colliders.Count > 1)
            {
                colliders.RemoveAt(i);
                i--;
            }
        }
    }

    /// <summary>
    /// Returns the progress this call added, clamped to the range 0 to 1. From 0.8 with damage 0.5,
    /// progress becomes 1.3 and the call returns 0.2. Food that is already full returns 0. Infinite
    /// food resets to 0 and returns the gap to 1.
    /// </summary>
    public float Eat(EatAbility eater, float damage)
    {
        //Добавляем разницу до максимума (IsFull)
        float oldProgress = progress >= 1 ? 1 : progress;
        if (progress < 1)
        {
            progress += damage;
            if (progress >= 1)
            {
                eater.Ate(this);
                if (!infinite)
                {
                    // Object.Destroy takes effect at the end of the frame, so the lines below
                    // still run.
                    Object.Destroy(this);
                    Animal animal = GetComponent<Animal>();
                    if (animal != null)
                    {
                        animal.enabled = false;
                    }
                    DestroyManager.Destroy(gameObject);
                    // The parent is queued only when this object is its last child. Without
                    // needToDestroyParent, the object is detached from its parent instead.
                    if (needToDestroyParent)
                    {
                        if (transform.parent.childCount == 1)
                        {
                            DestroyManager.Destroy(transform.parent.gameObject);
                        }
                    }
                    else
                    {
                        transform.SetParent(null);
                    }
                }
                else
                {
                    progress = 0;
                    return 1 - oldProgress;
                }
            }
        }
        //Вычисляем новое значение с новыми данными и разницу с прежним
        //Тем самым залочиваем значения до 0 и максимума
        float newProgress = progress >= 1 ? 1 : progress;
        return newProgress - oldProgress;
    }

    public void SetTrigger(bool isTrigger)
    {
        foreach (Collider collider in colliders)
        {
            collider.isTrigger = isTrigger;
        }
    }

    private void OnDestroy()
    {
        if (Destroyed != null)
        {
            Destroyed(this);
        }
    }
}
