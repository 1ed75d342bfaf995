/*
 * SwimAbility is the underwater move type. The trigger reports water-layer objects through
 * CheckItem and UncheckItem. Entering water lifts this ability's self-block. Leaving the last
 * water object blocks it again and switches back to the animal's fallback move ability, or just
 * turns gravity back on. While swimming, listed abilities are deactivated and gravity is off. Move
 * steers in 3D: forward speed is smoothed, vertical input goes straight into speed, and the body
 * banks toward its input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[UsesAnimation("", "", UsesAnimationAttribute.MoveType.All, tag = "swimMove")]
[Prefix("Плаванье под водой", "Swim/Dive")]
public class SwimAbility : BaseMoveAbility, IItemChecker {
    [Header("Swim")]
    public PlayerTriggerCollider trigger;
    public GameObject diveButton;
    public GameObject controls;

    public List<Ability> abilitiesToDeactivate;
    BaseMoveAbility move; //Может быть MoveAbility, FlyAbility или WallMoveAbility
    int waterLayer;
    [SerializeField] List<GameObject> waterObjects;
    FlyAbility fly;
    ChangeMoveTypeAbility changeMoveTypeAbility;
    float currentSwimSpeed;
    Vector3 vecUp = Vector3.up;
    Vector3 vecRight = Vector3.right;
    Vector3 vecForward = Vector3.forward;

    public override void AbilityAwake() {
        base.AbilityAwake();
        waterObjects = new List<GameObject>();
        waterLayer = LayerMask.NameToLayer("Water");
    }

    public override void AbilityStart() {
        // Listed abilities that don't belong to this animal are dropped before anything else uses
        // the list.
        abilitiesToDeactivate.RemoveAll(a => animal.abilities.Contains(a)==false);
        base.AbilityStart();
        trigger.itemCheckers.Add(this);
        changeMoveTypeAbility = GetAbility<ChangeMoveTypeAbility>();
        fly = GetAbility<FlyAbility>();
        // A fallback move is only needed when ChangeMoveTypeAbility can switch back. MoveAbility
        // is tried first, then WallMoveAbility, then FlyAbility.
        if (changeMoveTypeAbility != null) {
            move = GetAbility<MoveAbility>();
            if(move==null) {
                move = GetAbility<WallMoveAbility>();
                if (move == null)
                    move = GetAbility<FlyAbility>();
            }
        }

        PathFindAbility pathFindAbility = GetAbility<PathFindAbility>();
        if (pathFindAbility != null)
            pathFindAbility.SetTagAvailability("water", true);
    }

    protected override void OnActivate() {
        base.OnActivate();
        foreach (var item in abilitiesToDeactivate) {
            if (item!=null)
                item.AddDeactivator(this);
        }
        animal.useGravity = false;
        CheckButtons();
    }

    protected override void Move() {
        // Forward speed eases toward its target at a rate of Time.deltaTime times 4, so changes in
        // input don't snap.
        currentSwimSpeed = Mathf.Lerp(currentSwimSpeed, moveSpeed * moveDirection.z, Time.deltaTime * 4f);

        Vector3 forwardVelocity;
        Vector3 dir;
        // The player swims along its full forward vector, pitch included. Bots use forward passed
        // through XZ() and renormalized.
        if(animal==Player.Instance) {
            dir = animal.animalTransform.forward.normalized;
        }
        else {
            dir = animal.animalTransform.forward.XZ().normalized;
        }
        forwardVelocity = dir * currentSwimSpeed;

        Vector3 upDown = vecUp * moveDirection.y * moveSpeed;
        Vector3 finalVelocity = (forwardVelocity + upDown) * speedMultiplier;
        animal.animalTransform.eulerAngles += vecUp * moveDirection.x * rotateSpeed * refreshTime;
        Vector3 angles = animal.animalTransform.eulerAngles;
        // Angles above 180 are shifted into the range -180 to 180, so 350 becomes -10, and the
        // Lerp below turns the short way.
        if (angles.x > 180f) angles.x -= 360f;
        if (angles.z > 180f) angles.z -= 360f;
        // The target tilts against the input. Vertical input pitches the body around x, and
        // turning input rolls it around z, each scaled by rotateSpeed.
        Vector3 newAngles = Vector3.Lerp(angles, animal.animalTransform.eulerAngles.Y() - ((vecRight * moveDirection.y) * rotateSpeed) - (vecForward * moveDirection.x * rotateSpeed), refreshTime * 4f);
        animal.animalTransform.eulerAngles = newAngles;
        // A CharacterController takes a per-tick displacement, while a Rigidbody takes a velocity.
        // That is why only the first branch multiplies by refreshTime.
        if (animal.cc != null)
            animal.cc.Move(finalVelocity * refreshTime);
        else
            animal.rb.velocity = finalVelocity;
    }

    protected override void OnDeactivate() {
        base.OnDeactivate();
        currentSwimSpeed = 0f;
        foreach (var item in abilitiesToDeactivate) {
            if(item!=null)
                item.RemoveDeactivator(this);
        }
        CheckButtons();
    }

    void CheckButtons() {
        // Only the player has buttons. The dive button shows while in water but not swimming, and
        // the swim controls show while swimming.
        if(playerAbility) {
            if (active) {
                if (diveButton)
                    diveButton.SetActive(false);
                if (controls)
                    controls.SetActive(true);
            }
            else {
                if (controls)
                    controls.SetActive(false);
                if (diveButton)
                    diveButton.SetActive(waterObjects.Count > 0);
            }
        }
    }
    public void CheckItem(GameObject item) {
        if (item.layer == waterLayer) {
            RemoveDeactivator(this);
            waterObjects.Add(item);
            CheckButtons();
        }
    }

    public void UncheckItem(GameObject item) {
        if (item.layer == waterLayer) {
            waterObjects.Remove(item);
            if (waterObjects.Count == 0) {
                AddDeactivator(this);
                // This ability's own deactivator is the only one here, so nothing else is blocking
                // it. Only then does the move type revert.
                if (deactivators.Count == 1) { //Нет других заблокировавших способностей
                    if (changeMoveTypeAbility != null)
                        changeMoveTypeAbility.ChangeMoveType(move);
                    else
                        animal.useGravity = true;
                }
            }
            CheckButtons();
        }
    }

    protected override void CastPlayerJoystick() {
        Vector3 v = Player.Instance.Joystick;
        // Backward input keeps full strength, while forward input is halved. For example, z = 0.8
        // becomes 0.4, and z = -0.8 stays -0.8.
        moveDirection = new Vector3(v.x, v.y, v.z<0f? v.z : 0.5f * v.z);
    }
    protected override void CastBotMovement() {
        if (pathFindAbility.active) {
            moveDirection = pathFindAbility.moveDirection;
        }
        // Once the target is reached, a bot that must face it turns toward it with an
        // interpolation factor of refreshTime times rotateSpeed / 90.
        if (((Bot)animal).mustLookOnTarget && pathFindAbility.TargetReached) {
            Quaternion rot = Quaternion.LookRotation(pathFindAbility.target.position - animal.animalTransform.position, Vector3.up);
            animal.animalTransform.rotation = Quaternion.Lerp(animal.animalTransform.rotation, rot, refreshTime * rotateSpeed / 90f);
        }
    }
}
