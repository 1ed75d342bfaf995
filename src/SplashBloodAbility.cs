/*
 * SplashBloodAbility spawns a random blood particle effect whenever Health reports damage. If
 * blood is turned off in GamePrefabs, the ability deactivates itself at start and never looks up
 * Health.
 */
using UnityEngine;

[Prefix("Всплески крови")]
[RequiredAbility(typeof(Health))]
public class SplashBloodAbility : Ability {
    Health health;
    public override void AbilityStart() {
        if (GamePrefabs.Prefabs.useBlood) {
            health = GetAbility<Health>();
        } else
            AddDeactivator(this);
        base.AbilityStart();
    }
    /// <summary>
    /// Subscribing on activation and unsubscribing on deactivation keeps at most one handler
    /// attached. The null check covers the case where blood is disabled.
    /// </summary>
    protected override void OnActivate() {
        base.OnActivate();
        if (health != null)
            health.Damaged += OnDamage;
    }
    protected override void OnDeactivate() {
        base.OnDeactivate();
        if (health != null)
            health.Damaged -= OnDamage;
    }
    public void OnDamage(Object source, Health health, string message) {
        var blood = Instantiate(GamePrefabs.Prefabs.bloodParticles.RandomItem(), animal.animalTransform.position, animal.animalTransform.rotation);
        // Each splash is destroyed after 5 seconds.
        Destroy(blood,5f);
    }
}
