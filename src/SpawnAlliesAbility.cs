/*
 * SpawnAlliesAbility spawns pack allies in two stages. Act is offered when the SpawnAllies bar is
 * full, and it empties the bar and drops an AlliesSpawner owned by this animal. Standing inside
 * that spawner's trigger fills its progress, and when the progress completes the spawner produces
 * allies whose health and attack scale with the ally upgrade levels. Leaving the trigger resets
 * the progress. SizeOfPackAbility.spawned counts the spawns against MaxAllies.
 */
using UnityEngine;

[Prefix("Спаун союзников", "Только для AngryAnimals")]
[RequiredAbility(typeof(AllyAttackAbility), typeof(AllyHealthAbility), typeof(SizeOfPackAbility), typeof(SpawnAllies))]
public class SpawnAlliesAbility : ActiveAbility {
    public AlliesSpawner spawnerPrefab;
    public Bot allyPrefab;
    SpawnAllies spawnStat;
    AllyAttackAbility allyAttackAbility;
    AllyHealthAbility allyHealthAbility;
    SizeOfPackAbility sizeOfPackAbility;
    public override void AbilityStart() {
        base.AbilityStart();
        spawnStat = GetAbility<SpawnAllies>();
        // Registers this ability as a collision checker, and the trigger overrides below depend on
        // it.
        animal.collisionCheckers.Add(this);
        allyAttackAbility = GetAbility<AllyAttackAbility>();
        allyHealthAbility = GetAbility<AllyHealthAbility>();
        sizeOfPackAbility = GetAbility<SizeOfPackAbility>();
    }
    protected override void Update() {
        base.Update();
        // The button is offered only when the bar is full and the pack is below its limit.
        if (spawnStat.Value == spawnStat.maxValue && sizeOfPackAbility.spawned < sizeOfPackAbility.MaxAllies)
            AddActivator(this);
        else
            RemoveActivator(this);
    }
    public override void Act() {
        base.Act();
        spawnStat.Value = 0f;
        AlliesSpawner spawner = Instantiate(spawnerPrefab, animal.animalTransform.position, animal.animalTransform.rotation);
        // Each spawner built here yields a single ally.
        spawner.spawnCount = 1;
        spawner.parentAnimal = animal;
        UIController.Instance.ResetProgressBar(buttonSprite);
    }
    public override void AnimalOnTriggerStay(Collider col) {
        AlliesSpawner spawner = col.GetComponent<AlliesSpawner>();
        // Only this animal's own spawner counts, and no progress builds once the pack is full.
        if (spawner != null && spawner.parentAnimal == animal && sizeOfPackAbility.spawned < sizeOfPackAbility.MaxAllies) {
            // Progress rises by 0.1 per second, so about ten seconds inside the trigger completes
            // it.
            spawner.currentProgress += Time.deltaTime * 0.1f;
            UIController.Instance.ShowProgress(buttonSprite, spawner.currentProgress);
            if (spawner.currentProgress >= 1f) {
                spawner.currentProgress = 0f;
                for (int i = 0; i < spawner.spawnCount; i++) {
                    Bot ally = Instantiate(allyPrefab, spawner.transform.position, Quaternion.identity);
                    AllyAbility allyAbility = ally.GetAbility<AllyAbility>();
                    allyAbility.SetAlly(animal);
                    sizeOfPackAbility.spawned++;

                    Health allyHealth = allyAbility.GetAbility<Health>();
                    // Ally health is the base plus the bonus times the level. For example, a base
                    // of 50, a bonus of 10 and level 3 give a maxValue of 80.
                    allyHealth.maxValue = allyHealthAbility.baseHealth + allyHealthAbility.perLevelBonus * allyHealthAbility.level;

                    AttackAbility attackAbility = allyAbility.GetAbility<AttackAbility>();
                    attackAbility.damage = allyAttackAbility.baseAttack + allyAttackAbility.perLevelBonus * allyAttackAbility.level;
                }
                Destroy(spawner.gameObject);
            }
        }
    }
    public override void AnimalOnTriggerExit(Collider col) {
        AlliesSpawner spawner = col.GetComponent<AlliesSpawner>();
        if (spawner != null && spawner.parentAnimal == animal) {
            // Leaving resets progress, so the whole fill has to happen in one continuous stay.
            spawner.currentProgress = 0f;
            UIController.Instance.ShowProgress(buttonSprite, spawner.currentProgress);
        }
    }
}
