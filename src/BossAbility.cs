/*
 * Ties a boss to its spawn area. At start it drops an empty marker at the boss's position under
 * the map marks container. On each timer refresh, while the aggressive ability is not activated,
 * it sends the boss back to that marker once the boss has strayed past letGoRadius. Unity enable
 * and disable events switch the ability's own activation.
 */
using UnityEngine;

[TargetRefresh(refreshType = RefreshMask.Timer, refreshMin = 0.2f, refreshMax = 5.0f, refreshTime = 2.0f)]
[Prefix("Босс", "Boss", PrefixAttribute.PrefixType.Show)]
[RequiredAbility(typeof(AgressiveAbility), typeof(PathFindAbility), typeof(AttackAbility))]
public class BossAbility : PassiveAbility
{
    Transform startPos;

    AgressiveAbility agressiveAbility;
    PathFindAbility pathFindAbility;

    public float letGoRadius = 20;

    public override void AbilityStart()
    {
        base.AbilityStart();

        startPos = new GameObject("BossStartPos").transform;
        startPos.position = animal.animalTransform.position;
        startPos.SetParent(GameManager.Instance.mapMarksContainer);

        agressiveAbility = GetAbility<AgressiveAbility>();
        pathFindAbility = GetAbility<PathFindAbility>();
    }

    public override void Act()
    {
        base.Act();

        //Если сейчас никого не атакует, то возвращается на исходную позицию
        if(!agressiveAbility.activated)
        {
            float distanceFromStartPos = Vector3.Distance(animal.animalTransform.position, startPos.position);

            // With the default radius of 20, a boss 25 units from its marker is sent back, while
            // one 15 units away is left where it is.
            if (distanceFromStartPos > letGoRadius)
            {
                pathFindAbility.SetTarget(agressiveAbility, startPos);
                agressiveAbility.activated = false;
            }
        }
    }

    void OnEnable()
    {
        OnActivate();
    }

    void OnDisable()
    {
        OnDeactivate();
    }
}
