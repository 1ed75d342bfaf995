using UnityEngine;

/// <summary>
/// Bot steering without a navigation mesh: heads straight at target. moveDirection is in the
/// animal's own axes (x turn -1..1, y up -1..1, z forward 0..1), as the move abilities read it.
/// </summary>
[TargetRefresh(refreshType = RefreshMask.FixedUpdate)]
[Prefix("Поиск пути", "Path find")]
public class PathFindAbility : PassiveAbility
{
    public Transform target;
    [System.NonSerialized]
    public Vector3 moveDirection;
    public float reachDistance = 1f;
    public GraphMask graphMask;
    public bool TargetReached { get; private set; }

    public void SetTarget(Object source, Transform target)
    {
        this.target = target;
    }

    /// <summary>
    /// With no navigation mesh nothing is routed by tags, so there is nothing to record.
    /// </summary>
    public void SetTagAvailability(string tag, bool available)
    {
    }

    public override void Act()
    {
        base.Act();
        if (target == null)
        {
            TargetReached = false;
            moveDirection = Vector3.zero;
            return;
        }

        Vector3 local = animal.animalTransform.InverseTransformDirection(target.position - animal.animalTransform.position);
        float distance = local.XZ().magnitude;
        if (distance <= reachDistance)
        {
            TargetReached = true;
            moveDirection = Vector3.zero;
            return;
        }

        TargetReached = false;
        // Signed yaw to the target, positive to the right; 45 degrees or more turns at full rate.
        float yaw = Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg;
        // Goes forward only while the target is within 90 degrees ahead, so it turns first.
        moveDirection = new Vector3(
            Mathf.Clamp(yaw / 45f, -1f, 1f),
            Mathf.Clamp(local.y / distance, -1f, 1f),
            Mathf.Abs(yaw) <= 90f ? 1f : 0f);
    }
}
