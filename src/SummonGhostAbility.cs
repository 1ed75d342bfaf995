/*
 * SummonGhostAbility keeps a ghost ally alive only while the animal's age is childPlayerAge. On
 * each AgeChanged, and once at start, it spawns the ghost or shows it again, or it unlinks and
 * destroys the ghost when the age no longer matches.
 */
using System.Linq;
using UnityEngine;

[RequiredAbility(typeof(AgeAbility))]
[Prefix("Призывание союзника-призрака", "Summon ghost. Для возраста 'ребенок'")]
public class SummonGhostAbility :Ability {
    public Age allyGhostAge;
    AllyAbility ghost;
    AgeAbility playerAge;
    public Age childPlayerAge;

    public override void AbilityStart() {
        base.AbilityStart();
        playerAge = GetAbility<AgeAbility>();
        

        if (playerAge) {
            playerAge.AgeChanged += ChangePlayerAge;
            ChangePlayerAge(playerAge);
        }
    }



    void ChangePlayerAge(AgeAbility age) {
        if(playerAge.currentAge == childPlayerAge) {
            if(ghost == null) {
                SpawnGhost();
            }
            // If spawning failed, ghost stays null and this is skipped. The next qualifying age
            // change tries again.
            if (ghost != null)
                ghost.gameObject.SetActive(true);
        }
        else {
            if(ghost!=null) {
                // The ghost is unlinked before its object is destroyed, and ghost is set to null
                // so a later child age spawns a new one.
                ghost.DeleteAlly(Animal.Side.Ally);
                Destroy(ghost.animal.gameObject);
                ghost = null;
            }
        }
    }

    void SpawnGhost() {
        // Only ally prefabs that have an AgeAbility somewhere in their children qualify, because
        // the ghost's age is set below.
        var ally = GamePrefabs.Prefabs.allies.Where(o =>o.GetComponentInChildren<AgeAbility>()!=null).ToArray().RandomItem();
        if (ally != null) {
            // The ghost appears at a position from RandomizeXZ(5f, 8f) around the animal.
            var bot = Instantiate(ally,
                animal.animalTransform.position.RandomizeXZ(5f,8f),
                Quaternion.identity);

            ghost = bot.GetAbility<AllyAbility>();
            ghost.SetAlly(animal);

            AgeAbility age = bot.GetAbility<AgeAbility>();
            age.Set(allyGhostAge);
        }
        else
            Debug.LogError("Не найден союзник с поддержкой возраста!");
    }
}
