using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every ability. Its Animal sets animal, then calls AbilityAwake and AbilityStart, and
/// forwards physics callbacks while the ability is listed in animal.collisionCheckers.
/// </summary>
public abstract class Ability : MonoBehaviour
{
    [HideInInspector]
    public Animal animal;
    public int level;
    public bool playerAbility => animal is Player;
    [System.NonSerialized]
    public bool active;
    [System.NonSerialized]
    public List<Object> deactivators = new List<Object>();
    /// <summary>
    /// ActiveAbility switches this ability's own GameObject together with its state.
    /// </summary>
    [HideInInspector]
    public bool disableAbilityItself;

    // UpdateLevel of the abilities subscribed through SubscribeForLevelUpdate.
    System.Action levelUpdated;

    public virtual void AbilityAwake()
    {
        TargetRefreshAttribute.Apply(this);
        // Switching the animal's own object off would switch off the whole animal.
        if (disableAbilityItself && gameObject == animal.gameObject) disableAbilityItself = false;
    }

    /// <summary>
    /// Sets the first state unconditionally, so a passive ability starts acting and an inactive
    /// active ability hides its button.
    /// </summary>
    public virtual void AbilityStart()
    {
        CheckState();
        ChangeState();
    }

    public virtual void Act() { }

    public virtual void UpdateLevel()
    {
        levelUpdated?.Invoke();
    }

    /// <summary>
    /// This ability's UpdateLevel then runs whenever the base UpdateLevel of the given one runs.
    /// </summary>
    protected void SubscribeForLevelUpdate(Ability ability)
    {
        ability.levelUpdated += UpdateLevel;
    }

    public virtual void ApplyCloudData(Animal.CloudAbilitiesData data) { }

    protected virtual void OnActivate() { }

    protected virtual void OnDeactivate() { }

    protected virtual void CheckState()
    {
        active = deactivators.Count == 0;
    }

    protected virtual void ChangeState()
    {
        if (active) OnActivate();
        else OnDeactivate();
    }

    /// <summary>
    /// Calls ChangeState only when CheckState changed the state.
    /// </summary>
    protected virtual void UpdateState()
    {
        bool wasActive = active;
        CheckState();
        if (active != wasActive) ChangeState();
    }

    /// <summary>
    /// Duplicates are ignored, so one holder counts once.
    /// </summary>
    public void AddDeactivator(Object deactivator)
    {
        if (!deactivators.Contains(deactivator))
        {
            deactivators.Add(deactivator);
            UpdateState();
        }
    }

    public void RemoveDeactivator(Object deactivator)
    {
        while (deactivators.Remove(deactivator)) { }
        UpdateState();
    }

    public T GetAbility<T>() where T : Ability => animal.GetAbility<T>();

    public List<T> GetAbilities<T>() where T : Ability => animal.GetAbilities<T>();

    public virtual void AnimalOnControllerColliderHit(ControllerColliderHit hit) { }
    public virtual void AnimalOnCollisionEnter(Collision col) { }
    public virtual void AnimalOnCollisionStay(Collision col) { }
    public virtual void AnimalOnCollisionExit(Collision col) { }
    public virtual void AnimalOnTriggerEnter(Collider col) { }
    public virtual void AnimalOnTriggerStay(Collider col) { }
    public virtual void AnimalOnTriggerExit(Collider col) { }
}
