/*
 * SuperAttackAbility is a special attack. It is offered when AttackAbility is active and there is
 * enough Endurance, or when there is no Endurance at all. Act pays the endurance cost, starts a
 * cooldown, plays the specialAttack animation and damages every opposing animal in the trigger
 * collider. Attack, Attacked and Kill events let other code react at each stage.
 */
using System.Linq;
using UnityEngine;

[UsesAnimation("specialAttack", "", UsesAnimationAttribute.MoveType.All)]
[Prefix("Яростная атака", "Furious attack")]
[RequiredAbility(typeof(AttackAbility))]
public class SuperAttackAbility : ActiveAbility {
    public System.Action Attack;
    public System.Action<SuperAttackAbility, Health> Attacked;
    public System.Action<Animal> Kill;
    public float enduranceCost = 25f;
    public float baseCooldown = 20f;
    public float perLevelCoolDownBonus = -1f;
    public float damage = 100f;
    public float perLevelDamageBonus = 0f;
    public PlayerTriggerCollider triggerCollider;

    AttackAbility attackAbility;
    Endurance endurance;
    public override void AbilityStart() {
        base.AbilityStart();
        attackAbility = GetAbility<AttackAbility>();
        endurance = GetAbility<Endurance>();
    }

    protected override void Update() {
        base.Update();
        // A missing Endurance means the attack costs nothing.
        bool canUse = endurance == null || endurance.Value >= enduranceCost;
        if (canUse && attackAbility.active)
            AddActivator(this);
        else
            RemoveActivator(this);
    }

    public override void Act() {
        base.Act();
        Attack?.Invoke();
        if (endurance != null)
            endurance.Value -= enduranceCost;
        // The cooldown shrinks with level. For example, 20 plus -1 times level 5 gives 15 seconds.
        buttonCoolDown.SetTimer(baseCooldown + (perLevelCoolDownBonus * level));
        foreach (var animator in animal.animators)
            animator.SetTrigger("specialAttack");
        
        foreach (var item in triggerCollider.collidedObjects) {
            // Entries can be null when a collided object has been destroyed.
            if (item == null)
                continue;
            Animal target = item.GetComponent<Animal>();
            if (target != null && target.side != animal.side) {
                Health health=target.GetAbility<Health>();
                if (health != null) {
                    Attacked?.Invoke(this, health);
                    // Damage grows by perLevelDamageBonus per level. Kill fires only on the hit
                    // that makes ApplyDamage return true, and already-dead targets return false.
                    if (health.ApplyDamage(this, "super attack from " + animal.name, damage + (perLevelDamageBonus * level), true, true)) {
                        Kill?.Invoke(target);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Maps the cloud fields onto this ability: baseLevel and perLevelBonus set the damage, and
    /// regeneration and perLevelRegenerationBonus set the cooldown.
    /// </summary>
    public override void ApplyCloudData(Animal.CloudAbilitiesData data) {
        damage = data.baseLevel;
        perLevelDamageBonus = data.perLevelBonus;
        baseCooldown = data.regeneration;
        perLevelCoolDownBonus = data.perLevelRegenerationBonus;
    }
}
