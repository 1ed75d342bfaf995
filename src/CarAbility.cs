/*
 * Drives a car between random car points, limiting path finding to the correctRoad graph mask, and
 * wrecks it when it hits an animal of another side. AbilityStart sets the mask and adds the
 * ability to the animal's collision checkers. Act picks a new point whenever no target is set or
 * the last one was reached. The collision handler then hurts the other animal and destroys the
 * car.
 */
using UnityEngine;

[TargetRefresh(refreshType = RefreshMask.Timer, refreshMin = 0.2f, refreshMax = 5.0f, refreshTime = 2.0f)]
[Prefix("Автомобиль", "Car", PrefixAttribute.PrefixType.Show)]
[RequiredAbility(typeof(PathFindAbility))]
public class CarAbility : PassiveAbility
{
    PathFindAbility pathFind;

    public override void AbilityStart()
    {
        base.AbilityStart();

        pathFind = GetAbility<PathFindAbility>();
        pathFind.graphMask = GraphMask.correctRoad;

        animal.collisionCheckers.Add(this);
    }

    public override void Act()
    {
        base.Act();

        if(pathFind.target == null || pathFind.TargetReached)
        {
            pathFind.SetTarget(this, GamePrefabs.Prefabs.carPoints.RandomItem());
        }
    }

    public override void AnimalOnCollisionEnter(Collision col)
    {
        Animal otherAnimal = col.gameObject.GetComponent<Animal>();

        // Objects with no Animal component and animals on the car's own side are ignored by this
        // branch.
        if(otherAnimal != null  &&  otherAnimal.side != animal.side)
        {
            // Removing itself from the checker list undoes the registration made in AbilityStart,
            // and the added deactivator stops Act from choosing new points.
            animal.collisionCheckers.Remove(this);

            AddDeactivator(this);

            // All position and rotation axes are frozen, so the wreck stays where it hit.
            animal.rb.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ
                        | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;

            if (animal.cc != null)
            {
                animal.cc.enabled = false;
            }

            Health otherHealth = otherAnimal.GetAbility<Health>();

            if (otherHealth != null)
            {
                otherHealth.ApplyDamage(this, "hit by car", 50, false, true);
            }

            // The wreck stays in the scene for 120 seconds before removal, and the infinite damage
            // right after drains its own health at once.
            Destroy(gameObject, 120);

            Health health = animal.GetAbility<Health>();
            
            if(health != null)
            {
                health.ApplyDamage(this, "broke", float.PositiveInfinity, true, true);
            }
        }
    }
}
