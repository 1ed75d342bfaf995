/*
 * Drives a young animal that runs around its home while optionally pulling its mother after it.
 * AbilityAwake caches the child's own abilities. AbilityStart suspends the mother's ally and
 * peaceful behaviour, points her path finder at the child and places a run target at the home
 * spawn point. While this ability is active, the child's own peaceful and ally behaviours stay
 * suspended. Each refresh moves the run target to a random spot near home and sends the child
 * there.
 */
using UnityEngine;

[TargetRefresh(refreshType = RefreshMask.Timer, refreshMin = 0.2f, refreshMax = 5.0f, refreshTime = 2.0f)]
[Prefix("Ребенок", "Child", PrefixAttribute.PrefixType.Show)]
[RequiredAbility(typeof(PeacefulAbility), typeof(PathFindAbility), typeof(AllyAbility))]
public class ChildAbility : PassiveAbility
{
    public Home home;

    public Animal parentFemale;
    public ParentAbility parent;

    PathFindAbility pathFindAbility;
    PeacefulAbility peacefulAbility;
    AllyAbility allyAbility;

    public float eatFoodRadius = 0.5f;

    Transform runTargetTransform;

    PeacefulAbility parentPeacefulAbility;
    AllyAbility parentAllyAbility;
    PathFindAbility parentPathFindAbility;

    public override void AbilityAwake()
    {
        base.AbilityAwake();

        pathFindAbility = GetAbility<PathFindAbility>();
        peacefulAbility = GetAbility<PeacefulAbility>();
        allyAbility = GetAbility<AllyAbility>();
    }

    public override void AbilityStart()
    {
        base.AbilityStart();

        //Deactivate peaceful and ally abilities of parent
        if (parentFemale != null)
        {
            parentAllyAbility = parentFemale.GetAbility<AllyAbility>();
            parentAllyAbility.AddDeactivator(this);

            parentPeacefulAbility = parentFemale.GetAbility<PeacefulAbility>();
            parentPeacefulAbility.AddDeactivator(this);
            
            parentPathFindAbility = parentFemale.GetAbility<PathFindAbility>();
            // The mother's path finder targets the child's own transform, so she keeps following
            // the child as it moves.
            parentPathFindAbility.SetTarget(this, transform);
        }

        if(home != null)
        {
            // A separate target object is needed because Act moves it to a new spot on every
            // refresh. A later start reuses it, and it goes with the child.
            if (runTargetTransform == null) runTargetTransform = new GameObject("childRunTarget").transform;
            runTargetTransform.position = home.spawnObjectsTarget.position;
        }
    }

    /// <summary>
    /// While active, the child's movement comes only from Act, because its own peaceful and ally
    /// abilities are suspended.
    /// </summary>
    protected override void OnActivate()
    {
        base.OnActivate();
        peacefulAbility.AddDeactivator(this);
        allyAbility.AddDeactivator(this);
    }

    protected override void OnDeactivate()
    {
        // Both deactivators added on activation are removed here.
        base.OnDeactivate();
        peacefulAbility.RemoveDeactivator(this);
        allyAbility.RemoveDeactivator(this);
    }

    void OnDestroy()
    {
        if (runTargetTransform != null) Destroy(runTargetTransform.gameObject);
    }

    /// <summary>
    /// Reruns AbilityStart, for example after home or parentFemale has been assigned. The existing
    /// run target object is reused and only repositioned.
    /// </summary>
    public void ForceStart()
    {
        AbilityStart();
    }

    public override void Act()
    {
        base.Act();
        
        if(home != null)
        {
            // Each axis gets its own offset within plus or minus eatFoodRadius, a square around
            // the home point. With 0.5 and random values 0.4 and -0.8 the target lands at (+0.2,
            // 0, -0.4) from it, and its height stays the same.
            float xRandom = UnityEngine.Random.Range(-1f, 1f) * eatFoodRadius;
            float zRandom = UnityEngine.Random.Range(-1f, 1f) * eatFoodRadius;

            runTargetTransform.position = home.spawnObjectsTarget.position + new Vector3(xRandom, 0, zRandom);

            pathFindAbility.SetTarget(this, runTargetTransform);
        }
    }
}
