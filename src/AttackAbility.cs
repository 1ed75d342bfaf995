using System;
using System.Collections.Generic;
using UnityEngine;

[UsesAnimation("attack")]
[Prefix("Атака", "Attack")]
public class AttackAbility : ActiveAbility
{
    public float damage = 10f;
    public PlayerTriggerCollider trigger;
    public Action Attack;

    public override void AbilityStart()
    {
        base.AbilityStart();
        // Always available: the attack is its own activator.
        AddActivator(this);
    }

    /// <summary>
    /// Hurts every animal of another side in the trigger, each once, then raises Attack.
    /// </summary>
    public override void Act()
    {
        base.Act();
        animal.animators.ForEach(animator => animator.SetTrigger("attack"));

        // An animal with several colliders in the trigger is listed several times.
        HashSet<Animal> hit = new HashSet<Animal>();
        foreach (GameObject item in trigger.collidedObjects)
        {
            // Objects destroyed inside the trigger stay listed as null.
            if (item == null) continue;
            Animal other = item.GetComponent<Animal>();
            if (other == null || other.side == animal.side || !hit.Add(other)) continue;
            Health health = other.GetAbility<Health>();
            if (health != null) health.ApplyDamage(this, "attack from " + animal.name, damage, true);
        }
        Attack?.Invoke();
    }
}
