using UnityEngine;

[TargetRefresh(refreshType = RefreshMask.Timer, refreshMin = 0.2f, refreshMax = 5.0f, refreshTime = 2.0f)]
[Prefix("Мирный", "Peaceful. Если нет агрессивной абилки, то пытается убежать", PrefixAttribute.PrefixType.Show)]
[RequiredAbility(typeof(PathFindAbility))]
public class PeacefulAbility : PassiveAbility
{
    PathFindAbility pathFinder;
    Health health;
    bool scared;

    //Вероятность того, что бот будет стоять, если здоровье полное
    public float standPossibility = 0.5f;

    public override void AbilityStart()
    {
        base.AbilityStart();

        pathFinder = GetAbility<PathFindAbility>();
        health = GetAbility<Health>();
    }

    public override void Act()
    {
        base.Act();

        // At full health the bot stays where it is with the chance standPossibility;
        // otherwise, or when hurt, it heads to a manager-chosen point.
        if(Random.value < standPossibility  &&  health.Value == health.maxValue)
        {
            pathFinder.SetTarget(this, animal.animalTransform);
        }
        else
        {
            pathFinder.SetTarget(this, BotManager.Instance.GetTargetPoint(animal as Bot));
        }
    }

    void Update()
    {
        if (!active) return;
        // Once hurt, a new flee point is chosen only when the current one has been reached, so the
        // target is not reset every frame.
        if(!scared  ||  pathFinder.TargetReached)
        {
            if(health.Value < health.maxValue)
            {
                scared = true;
                pathFinder.SetTarget(this, BotManager.Instance.GetTargetPoint(animal as Bot));
            }
        }
    }
}
