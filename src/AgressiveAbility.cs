using UnityEngine;

/// <summary>
/// While active, chases the nearest living animal of another side within chaseRadius and bites it
/// with the bot's AttackAbility while it is inside the attack's trigger; activated tells whether it
/// has such prey now. With none it leaves the path target alone.
/// </summary>
[TargetRefresh(refreshType = RefreshMask.Timer, refreshMin = 0.2f, refreshMax = 5.0f, refreshTime = 1.0f)]
[Prefix("Агрессивный", "Aggressive")]
[RequiredAbility(typeof(PathFindAbility), typeof(AttackAbility))]
public class AgressiveAbility : PassiveAbility
{
    public bool activated;
    public float chaseRadius = 15f;

    public override void Act()
    {
        base.Act();
        Animal prey = null;
        float nearest = chaseRadius;
        foreach (Animal other in FindObjectsOfType<Animal>())
        {
            Health health = other.side != animal.side ? other.GetAbility<Health>() : null;
            float distance = Vector3.Distance(other.animalTransform.position, animal.animalTransform.position);
            if (health != null && health.Value > 0f && distance <= nearest)
            {
                prey = other;
                nearest = distance;
            }
        }
        activated = prey != null;
        if (!activated) return;
        GetAbility<PathFindAbility>().SetTarget(this, prey.animalTransform);
        AttackAbility attack = GetAbility<AttackAbility>();
        if (attack.trigger.collidedObjects.Contains(prey.gameObject)) attack.Act();
    }
}
