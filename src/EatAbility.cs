/*
 * Lets an animal eat Food that its trigger collider reports. AbilityStart registers the ability in
 * the trigger's itemCheckers. From then on, CheckItem adds suitable food as an activator and
 * subscribes to its destruction, and UncheckItem removes it. Act picks the last activator as
 * currentFood and announces the start. Update then takes a bite each frame while activators remain
 * and adds the eaten amount, scaled by the food's restore rates, to Health, Satiety and Venom.
 */
using System;
using UnityEngine;

/// <summary>
/// Способность есть. Необходим TriggerCollider
/// </summary>
[UsesAnimation("eat", "")]
[Prefix("Способность есть")]
[RequiredAbility(typeof(Satiety), typeof(Health))]
public class EatAbility : ActiveAbility, IItemChecker
{
    public Action<Food> StartEating;
    public Action<Food> EndEating;
    public Action<Food> AteFood;

    public PlayerTriggerCollider trigger;

    public Food currentFood;
    Health health;
    Satiety satiety;
    Venom venom;
    public float eatTime = 3.5f;
    public int specialFoodReward = 200;

    #region AbilityMethods

    public override void AbilityStart()
    {
        base.AbilityStart();
        health = GetAbility<Health>();
        satiety = GetAbility<Satiety>();
        venom = GetAbility<Venom>();
        // CheckItem and UncheckItem receive objects only after this registration.
        trigger.itemCheckers.Add(this);
    }

    public override void Act()
    {
        if (activators.Count > 0)
        {
            if(currentFood == null)
            {
                // A food that is already chosen is kept across repeated Act calls. Only when none
                // is set does the most recently added activator become the target.
                currentFood = activators.LastItem() as Food;
            }
            
            DestroyManager.RefreshTimer(currentFood.gameObject);
            StartEating?.Invoke(currentFood);
            UIController.Instance.ResetProgressBar(buttonSprite, currentFood.progress);
            if(actionSounds.Length > 0) SoundManager.PlaySound(actionSounds.RandomItem(), 1, false, animal.animalTransform);
        }
    }
    
    protected override void Update()
    {
        base.Update();

        if (activators.Count > 0 && currentFood != null)
        {
            animal.animators.ForEach(animator => animator.SetBool("eating", true));

            // The requested bite is eatTime per second, e.g. 3.5 * 0.02 s = 0.07 in one frame. Eat
            // returns the amount actually eaten, and the stats grow only when that amount is above
            // zero.
            var eaten = currentFood.Eat(this, eatTime * Time.deltaTime);
            if (eaten > 0)
            {
                UIController.Instance.ShowProgress(buttonSprite, currentFood.progress);

                if (health != null)
                {
                    health.Value += eaten * currentFood.healthRestore;
                }

                if (satiety != null)
                {
                    satiety.Value += eaten * currentFood.satietyRestore;
                }

                if (venom != null)
                {
                    venom.Value += eaten * currentFood.healthRestore;
                }
            }
        }
        else
        {
            // The eating flag clears as soon as there is no activator or no current food.
            animal.animators.ForEach(animator => animator.SetBool("eating", false));
        }
    }

    #endregion

    #region Handlers

    public void Ate(Food food)
    {
        animal.animators.ForEach(animator => animator.SetBool("eating", false));
        AteFood?.Invoke(food);
    }

    #endregion

    #region EventHandlers

    void OnDestroyFood(Food food)
    {
        // Destruction is handled like leaving the trigger, which releases the activator and the
        // handler.
        UncheckItem(food.gameObject);
    }
    #endregion
    #region ItemCheckersMethods
    public void CheckItem(GameObject item)
    {
        var food = Food.Check(item);
        if (food != null)
        {
            Animal itemAnimal = item.GetComponent<Animal>();
            if (itemAnimal != null)
            {
                Health itemAnimalHealth = itemAnimal.GetAbility<Health>();
                // Because && binds tighter than ||, an animal on the same side is always rejected.
                // Any other animal passes only if it has no Health or its Health is 0 or less.
                if (itemAnimalHealth != null && itemAnimalHealth.Value > 0 || itemAnimal.side == animal.side)
                {
                    return;
                }
            }

            AddActivator(food);
            food.Destroyed += OnDestroyFood;
        }
    }

    public void UncheckItem(GameObject item)
    {
        var food = item.GetComponent<Food>();
        // The handler is removed only when the food really was an activator, matching the
        // subscription made in CheckItem.
        if (food != null && RemoveActivator(food))
        {
            food.Destroyed -= OnDestroyFood;
            if(food == currentFood)
            {
                EndEating?.Invoke(currentFood);
                currentFood = null;
            }
        }
    }
    #endregion
}
