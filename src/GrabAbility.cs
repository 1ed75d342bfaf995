using UnityEngine;

/// <summary>
/// The grab button: takes the food last found in the trigger into the mouth, or drops the food
/// held there.
/// </summary>
[Prefix("Хватание", "Grab")]
public class GrabAbility : ActiveAbility, IItemChecker
{
    public PlayerTriggerCollider trigger;
    public Transform mouth;
    public Food foodInMouth;

    // The held food's isKinematic before it was taken, restored on drop.
    bool foodWasKinematic;

    public override void AbilityStart()
    {
        base.AbilityStart();
        trigger.itemCheckers.Add(this);
    }

    public override void Act()
    {
        base.Act();
        if (foodInMouth != null)
        {
            Drop();
            return;
        }

        Food food = activators.LastItem() as Food;
        if (food == null) return;
        foodInMouth = food;
        food.SetTrigger(true);
        Transform holder = mouth != null ? mouth : animal.animalTransform;
        food.transform.SetParent(holder);
        // The food's grab point, when it has one, lands at the mouth; otherwise its pivot does.
        Vector3 grabOffset = food.grabPosition != null ? food.grabPosition.position - food.transform.position : Vector3.zero;
        food.transform.position = holder.position - grabOffset;
        Rigidbody rb = food.GetComponent<Rigidbody>();
        if (rb != null)
        {
            foodWasKinematic = rb.isKinematic;
            rb.isKinematic = true;
        }
    }

    void Drop()
    {
        foodInMouth.transform.SetParent(null);
        foodInMouth.SetTrigger(false);
        Rigidbody rb = foodInMouth.GetComponent<Rigidbody>();
        if (rb != null) rb.isKinematic = foodWasKinematic;
        foodInMouth = null;
    }

    /// <summary>
    /// Food that is not an animal, apart from the one already in the mouth, makes grabbing
    /// possible.
    /// </summary>
    public void CheckItem(GameObject item)
    {
        Food food = Food.Check(item);
        if (food != null && food != foodInMouth && food.GetComponent<Animal>() == null)
        {
            AddActivator(food);
        }
    }

    public void UncheckItem(GameObject item)
    {
        Food food = Food.Check(item);
        if (food != null) RemoveActivator(food);
    }
}
