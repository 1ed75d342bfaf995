/*
 * Ground movement. Input z moves the animal along its facing direction and input x turns it around
 * the vertical axis. Move scales backward input, clamps it, and applies the velocity through the
 * CharacterController or the Rigidbody. FixedUpdate can tilt the body to the ground normal, and
 * RotateModel leans the model into turns. While the ability is active, contacts with other animals
 * are gathered from collision callbacks.
 */
using UnityEngine;
using System.Collections.Generic;

[Prefix("Классическое перемещение", "Move")]
[UsesAnimation(tag = "surfaceMove")]
public class MoveAbility : BaseMoveAbility
{
    [Header("Move")]
    public bool rotateToGround;
    public LayerMask layerMask;
    public float maxUpCoefficient = 0.6f;
    Vector3 vecUp = Vector3.up;
    Vector3 vecDown = Vector3.down;
    public bool rotateZ;
    public float zRotateAngle = 30f;
    public float zRotateOffset = 2f;

    public float maxMoveBackSpeed = 0.3f;

    internal Vector3 totalVelocity, trimmedVelocity;
    internal List<ContactPoint> animalsContacts;

    public override void AbilityAwake()
    {
        animalsContacts = new List<ContactPoint>();
        // Set before the base awake so activation starts the fixed-step loop and refreshTime
        // equals the fixed delta.
        type = RefreshType.FixedUpdate;
        base.AbilityAwake();
    }

    protected virtual void FixedUpdate()
    {
        if (rotateToGround)
        {
            // The ray starts 0.2 above the pivot, so a pivot lying on the surface still hits it,
            // and it reaches 10 units down.
            if (Physics.Raycast(new Ray(animal.animalTransform.position + vecUp * 0.2f, vecDown), out RaycastHit hitInfo, 10f, layerMask, QueryTriggerInteraction.Ignore))
            {
                // Crossing right with the ground normal gives a forward direction along the slope.
                // The lerp smooths the change, and y is capped by maxUpCoefficient so steep slopes
                // pitch the body only so far.
                Vector3 forward = Vector3.Lerp(animal.animalTransform.forward, Vector3.Cross(animal.animalTransform.right, hitInfo.normal).normalized, Time.deltaTime * 8f);
                forward.y = Mathf.Min(forward.y, maxUpCoefficient);
                animal.animalTransform.LookAt(animal.animalTransform.position + forward, vecUp);
            }
            else
            {
                Ray ray = new Ray(animal.animalTransform.position + vecUp * 0.2f, vecDown);
                if (Physics.Raycast(ray, out hitInfo, 10f, layerMask, QueryTriggerInteraction.Ignore))
                {
                    Vector3 forward = Vector3.Lerp(animal.animalTransform.forward, Vector3.Cross(animal.animalTransform.right, hitInfo.normal), Time.deltaTime * 8f);
                    forward.y = Mathf.Min(forward.y, maxUpCoefficient);

                    animal.animalTransform.LookAt(animal.animalTransform.position + forward, vecUp);
                }
            }
        }
    }

    protected override void CastPlayerJoystick()
    {
        Vector2 joystick = Player.Instance.Joystick;
        moveDirection = new Vector3(joystick.x, 0, joystick.y);
    }

    protected override void CastBotMovement()
    {
        // When pathfinding is inactive, moveDirection keeps its previous value.
        if (pathFindAbility.active)
        {
            moveDirection = pathFindAbility.moveDirection.XZ();
        }
        // The animal must be a Bot here. The bot turns toward the target only after reaching it;
        // e.g. refreshTime 0.02 and rotateSpeed 90 give a lerp factor of 0.02 per step.
        if ((animal as Bot).mustLookOnTarget && pathFindAbility.TargetReached && pathFindAbility.target != null)
        {
            Quaternion lookRotation = Quaternion.LookRotation((pathFindAbility.target.position - transform.position).XZ(), vecUp);
            animal.animalTransform.rotation = Quaternion.Lerp(animal.animalTransform.rotation, lookRotation, refreshTime * rotateSpeed / 90f);
        }
    }

    protected override void UpdateAnimator()
    {
        base.UpdateAnimator();
        // Reads the first animator only, after the base has updated it, and scales z by
        // speedMultiplier to get the lean input.
        float forward = Mathf.Lerp(animal.animators[0].GetFloat("moveForward") - (Mathf.Abs(moveDirection.x) > 0.3f ? 0.3f : 0f), moveDirection.z * speedMultiplier, Time.deltaTime * 12f);
        RotateModel(forward);
    }

    protected override void Move()
    {
        // Backward input is damped, e.g. -1 becomes -0.3 with the default. Larger magnitudes are
        // clamped to 1 so diagonal input is not faster.
        if (moveDirection.z < 0f) moveDirection.z *= maxMoveBackSpeed;
        if (moveDirection.magnitude > 1f) moveDirection.Normalize();
        // Only z sets the speed; e.g. moveSpeed 4, multiplier 1.5 and z 0.5 give 3 units per
        // second along the flattened forward.
        totalVelocity = (animal.animalTransform.forward).XZ().normalized * moveDirection.z * moveSpeed * speedMultiplier;
        // Reads and clears the contacts with other animals gathered since the last move.
        trimmedVelocity = CheckContactedAnimals();

        if (animal.cc != null)
        {
            animal.cc.Move(totalVelocity * refreshTime);
        }
        else
        {
            // Replaces the rigidbody velocity but adds back rb.velocity.Y(), so vertical motion
            // carries over.
            animal.rb.velocity = totalVelocity + animal.rb.velocity.Y();
        }

        // Yaw per step, e.g. x = 1, rotateSpeed 90 and refreshTime 0.02 turn the body 1.8 degrees.
        animal.animalTransform.eulerAngles += vecUp * moveDirection.x * rotateSpeed * refreshTime;
    }

    Vector3 CheckContactedAnimals()
    {
        // The velocity is projected in turn onto the direction opposite each contact normal,
        // stopping once its squared length drops below 0.1. The list is cleared afterwards, so
        // each contact counts for one move only.
        Vector3 velocity = totalVelocity;
        foreach (var c in animalsContacts)
        {
            if (velocity.sqrMagnitude < 0.1f) break;
            velocity = Vector3.Project(velocity, -c.normal);
        }
        animalsContacts.Clear();
        return velocity;
    }

    private void RotateModel(float forward)
    {
        if (animal.animators[0] != null && forward > 0f && rotateZ)
        {
            Transform animatorModel = animal.animators[0].transform;
            // The lean grows with forward speed and turn input; e.g. zRotateAngle 30, forward 1
            // and x 1 give -30 degrees.
            float targetZAngle = (-zRotateAngle * forward) * moveDirection.x;
            Vector3 modelEulers = animatorModel.eulerAngles;
            // Euler z is read in the 0–360 range, so when the current angle is above 180 the
            // target is shifted by 360 to keep the lerp from sweeping the long way round.
            if (modelEulers.z > 180f) targetZAngle += 360f;
            animatorModel.eulerAngles = Vector3.Lerp(animatorModel.eulerAngles, animatorModel.eulerAngles.XY(targetZAngle), Time.deltaTime * 4f);
            float zRotation = animatorModel.eulerAngles.z;
            // Converts the angle back to a signed value and scales it to a sideways offset; with
            // defaults, -30 degrees gives -2.
            if (zRotation > 180f) zRotation -= 360f;
            zRotation *= zRotateOffset / zRotateAngle;
            animatorModel.localPosition = animatorModel.localPosition.YZ(zRotation);
        }
    }

    protected override void OnActivate()
    {
        base.OnActivate();
        animal.useGravity = true;

        foreach (Animator anim in animal.animators)
        {
            if (anim != null) anim.SetInteger("moveType", 0);
        }
        animal.animalTransform.eulerAngles = animal.animalTransform.eulerAngles.Y();
        // Registering makes AnimalOnCollisionStay fill animalsContacts; the registration is
        // removed again on deactivation.
        animal.collisionCheckers.Add(this);
    }

    protected override void OnDeactivate()
    {
        animal.collisionCheckers.Remove(this);
        base.OnDeactivate();
        foreach (Animator anim in animal.animators)
        {
            if (anim != null)
            {
                Transform tr = anim.transform;
                // Undoes the lean and offset that RotateModel left on the animator models.
                tr.localRotation = Quaternion.identity;
                tr.localPosition = Vector3.zero;
            }
        }
    }

    public override void ApplyCloudData(Animal.CloudAbilitiesData data)
    {
        moveSpeed = data.baseLevel;
    }

    public override void AnimalOnCollisionStay(Collision col)
    {
        Animal otherAnimal = col.collider.GetComponent<Animal>();
        if (otherAnimal != null)
        {
            // Only the first contact point of each collision callback is kept.
            animalsContacts.Add(col.contacts[0]);
        }
    }
}
