using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The long-jump button. Active only while the jump lasts: from Jump until the animal is back on
/// the ground. FlightDistanceAbility lengthens it, FatigueAbility sets its endurance cost.
/// </summary>
[TargetRefresh(refreshType = RefreshMask.FixedUpdate)]
[UsesAnimation("jump")]
[Prefix("Затяжной прыжок", "Long jump")]
public class LongJumpAbility : PassiveAbility
{
    public float jumpHeight = 5f, jumpLength = 10f;

    FlightDistanceAbility distance;
    FatigueAbility fatigue;
    Endurance endurance;
    float jumpTime;
    // Move abilities paused during the jump, since they would overwrite its horizontal velocity.
    List<BaseMoveAbility> pausedMoves = new List<BaseMoveAbility>();

    public override void AbilityStart()
    {
        distance = GetAbility<FlightDistanceAbility>();
        fatigue = GetAbility<FatigueAbility>();
        endurance = GetAbility<Endurance>();
        // Switched off before the first state is set, so starting does not jump.
        AddDeactivator(this);
        base.AbilityStart();
    }

    public void Jump()
    {
        // Only from the ground, and only when nothing but itself holds it off.
        if (!active && deactivators.Count == 1 && deactivators[0] == this && OnGround())
        {
            RemoveDeactivator(this);
        }
    }

    protected override void OnActivate()
    {
        base.OnActivate();
        jumpTime = Time.time;
        animal.animators.ForEach(animator => animator.SetTrigger("jump"));
        pausedMoves = GetAbilities<BaseMoveAbility>().FindAll(move => move.active);
        pausedMoves.ForEach(move => move.AddDeactivator(this));

        float length = jumpLength * (1f + (distance != null ? distance.currentDistance : 0f));
        animal.rb.velocity = Vector3.up * jumpHeight + animal.animalTransform.forward.XZ().normalized * length;
        if (endurance != null && fatigue != null) endurance.Value -= fatigue.currentFatigue;
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        // Any interruption ends the jump for good, so it cannot restart on its own later.
        if (!deactivators.Contains(this)) deactivators.Add(this);
        pausedMoves.ForEach(move => move.RemoveDeactivator(this));
        pausedMoves.Clear();
    }

    public override void Act()
    {
        base.Act();
        // The first 0.2 s are ignored, while the animal is still taking off.
        if (Time.time - jumpTime >= 0.2f && OnGround() && animal.rb.velocity.y <= 0f)
        {
            AddDeactivator(this);
        }
    }

    // Ground within 0.05 under the feet, by a short ray down cast as MoveAbility's rotateToGround casts.
    bool OnGround()
    {
        return Physics.Raycast(new Ray(animal.rb.position + Vector3.up * 0.2f, Vector3.down), out RaycastHit hit, 0.25f, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Ignore);
    }
}
