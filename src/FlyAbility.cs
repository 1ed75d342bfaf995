/*
 * Moves an animal through the air. Activation turns off gravity, adds deactivators to the
 * abilities in abilitiesToDeactivate, starts listening to the trigger and sets the animator
 * moveType to 1; deactivation removes the deactivators and stops listening. While active, Move
 * turns the input into forward thrust along the flattened forward axis plus vertical climb, and
 * tilts the body toward the input. Unless fallOnWater allows diving into water and switching move
 * type, it also keeps the animal above water. Ground objects reported by the trigger decide which
 * buttons show, and UpdateLevel takes speed and turning from passive flight abilities.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Способность передвижения для полета. Переключает анимки и физику при полете и при посадке. Чтобы при возможности приземлиться, над объектом, на котором можно сесть был коллайдер с тегом Ground
/// </summary>
[UsesAnimation("", "", UsesAnimationAttribute.MoveType.All, tag = "flyMove")]
[Prefix("Полет")]
public class FlyAbility : BaseMoveAbility, IItemChecker
{
    [Header("Fly")]
    public float rotateAngles = 30;
    /// <summary>
    /// Minimum height kept above a water surface found by the downward ray.
    /// </summary>
    public float waterGap = 0.5f;
    [Header("Возможность залетать в воду с переключением на плавание/передвижение")]
    public bool fallOnWater;
    [Header("Минимальное передвижение вперед (0 если может зависать в воздухе)")]
    [Range(0, 1)]
    public float minFlySpeed;
    public PlayerTriggerCollider trigger;
    public GameObject flyButton;
    public GameObject landButton;
    public GameObject controls;
    public List<Ability> abilitiesToDeactivate;
    FlightSpeedAbility passiveFlySpeedAbility;
    FlightVectorAbility passiveManeuverAbility;
    int groundLayer;
    /// <summary>
    /// Ground-layer objects currently in the trigger; a non-empty list means landing is offered.
    /// </summary>
    [SerializeField] List<GameObject> grounds;
    float currentFlySpeed;
    /// <summary>
    /// Fallback movement near water: swimming if the animal has it, else walking, else wall
    /// movement.
    /// </summary>
    BaseMoveAbility onEnterWaterMove;
    ChangeMoveTypeAbility changeMoveType;
    int waterLayer;

    #region AbilityMethods

    public override void AbilityAwake()
    {
        base.AbilityAwake();
        grounds = new List<GameObject>();
        passiveFlySpeedAbility = GetAbility<FlightSpeedAbility>();
        passiveManeuverAbility = GetAbility<FlightVectorAbility>();

        if (passiveFlySpeedAbility)
        {
            SubscribeForLevelUpdate(passiveFlySpeedAbility);
        }

        if (passiveManeuverAbility)
        {
            SubscribeForLevelUpdate(passiveManeuverAbility);
        }
    }

    public override void AbilityStart()
    {
        // Listed abilities the animal does not own are dropped, so deactivators go only to its own
        // abilities.
        abilitiesToDeactivate.RemoveAll(a => !animal.abilities.Contains(a));
        changeMoveType = GetAbility<ChangeMoveTypeAbility>();

        base.AbilityStart();
        GetOnEnterWaterMove();

        groundLayer = LayerMask.NameToLayer("Ground");
        waterLayer = LayerMask.NameToLayer("Water");


        var ability = GetAbility<PathFindAbility>();

        if (ability != null)
        {
            // Pathfinding may route this animal across water-tagged areas.
            ability.SetTagAvailability("water", true);
        }
    }

    private void GetOnEnterWaterMove()
    {
        onEnterWaterMove = GetAbility<SwimAbility>();
        if (onEnterWaterMove == null) onEnterWaterMove = GetAbility<MoveAbility>();
        if (onEnterWaterMove == null) onEnterWaterMove = GetAbility<WallMoveAbility>();
    }

    protected override void OnActivate()
    {
        base.OnActivate();
        if (trigger != null) 
        {
            trigger.itemCheckers.Add(this);
        }

        animal.useGravity = false;

        foreach (var ability in abilitiesToDeactivate)
        {
            ability.AddDeactivator(this);
        }

        animal.animators.ForEach(animator => animator.SetInteger("moveType", 1));
        // With a zero vector the result is the lift needed to clear water. An animal starting
        // flight at or below the surface is raised to waterGap above it; one already higher gets
        // 0.
        animal.animalTransform.position += CheckWaterCollision(Vector3.zero);

        CheckLandButtons();
    }

    protected override void Move()
    {
        if(minFlySpeed != 0)
        {
            // Only the lower bound is clamped, so a minFlySpeed of 0.3 keeps forward input in
            // 0.3..1.
            moveDirection.z = Mathf.Clamp(moveDirection.z, minFlySpeed, Mathf.Infinity);
        }
        // Speed eases toward the input; with refreshTime 0.02 it closes 8% of the gap per step.
        currentFlySpeed = Mathf.Lerp(currentFlySpeed, moveDirection.z, refreshTime * 4);
        // Flattening forward with XZ() keeps pitch from adding vertical speed, so height comes
        // only from upMove.
        Vector3 forwardMove = animal.animalTransform.forward.XZ().normalized *
                              currentFlySpeed *
                              moveSpeed;

        Vector3 upMove = Vector3.up * moveDirection.y * moveSpeed;

        if (onEnterWaterMove != null && !fallOnWater)
        {
            // Descent is limited so the animal stays above water when it has a fallback move but
            // may not dive.
            upMove = CheckWaterCollision(upMove);
        }

        Vector3 totalMove = (forwardMove + upMove) * speedMultiplier;
        // Yaw turns at rotateSpeed degrees per second, scaled by horizontal input.
        animal.animalTransform.eulerAngles += Vector3.up * moveDirection.x * rotateSpeed * refreshTime;


        Vector3 cur = animal.animalTransform.eulerAngles;
        // eulerAngles come back in 0..360. Mapping x and z above 180 to negative values, e.g. 350
        // to -10, makes the lerp toward a small tilt take the short way instead of swinging
        // through 180.
        if (cur.x > 180)
        {
            cur.x -= 360;
        }
        if (cur.z > 180)
        {
            cur.z -= 360;
        }
        // The target keeps the current yaw and aims pitch at -y*rotateAngles and roll at
        // -x*rotateAngles. For example, y = 0.5 with 30 gives a pitch of -15, approached by
        // refreshTime*4 of the gap per step.
        var targetRotation = Vector3.Lerp(cur, animal.animalTransform.eulerAngles.Y() - Vector3.right * moveDirection.y * rotateAngles - Vector3.forward * moveDirection.x * rotateAngles, refreshTime * 4);
        animal.animalTransform.eulerAngles = targetRotation;

        // A CharacterController moves with collision handling. Otherwise the rigidbody's
        // MovePosition is used, with the same step totalMove*refreshTime.
        if (animal.cc != null)
        {
            animal.cc.Move(totalMove * refreshTime);
        }
        else
        {
            animal.rb.MovePosition(animal.animalTransform.position + totalMove * refreshTime);
        }
    }


    private Vector3 CheckWaterCollision(Vector3 up)
    {
        var waterRay = new Ray(animal.animalTransform.position + Vector3.up * 2, Vector3.down);
        // The ray starts 2 above the animal and its length grows with speed, so fast movement
        // still finds water below. Trigger colliders are hit too, so water set up as a trigger is
        // found.
        var waterHits = Physics.RaycastAll(waterRay, (moveSpeed * speedMultiplier + 1) * refreshTime + 4, ~4, QueryTriggerInteraction.Collide);
        var candidates = waterHits.Where(o => o.collider.gameObject.layer == waterLayer);

        foreach (var item in candidates)
        {
            // Each water hit raises the floor for up.y. A surface 1 below with waterGap 0.5 gives
            // a floor of -0.5; with several hits, the highest floor wins.
            up.y = Mathf.Clamp(up.y, item.point.y - animal.animalTransform.position.y + waterGap, Mathf.Infinity);
        }

        return up;
    }

    protected override void UpdateAnimator()
    {
        foreach (var animator in animal.animators)
        {
            // While |x| exceeds 0.3, the 0.3 is removed before blending and added back after, so
            // moveForward settles 0.3 above moveDirection.z*speedMultiplier.
            float forward = Mathf.Lerp(animator.GetFloat("moveForward") - (Mathf.Abs(moveDirection.x) > 0.3f ? 0.3f : 0), moveDirection.z * speedMultiplier, Time.deltaTime * 12);
            animator.SetFloat("moveForward", forward + (Mathf.Abs(moveDirection.x) > 0.3f ? 0.3f : 0));
            animator.SetFloat("rotate", moveDirection.x);
        }
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        if (trigger != null)
        {
            trigger.itemCheckers.Remove(this);
        }
        // Ground met in this flight is forgotten; the next flight notices ground anew.
        grounds.Clear();
        // Speed restarts from zero, so the next flight eases up from rest.
        currentFlySpeed = 0;

        foreach (var ability in abilitiesToDeactivate)
        {
            ability.RemoveDeactivator(this);
        }

        CheckLandButtons();
    }

    protected override void UpdateState()
    {
        base.UpdateState();
        // Button visibility is recomputed on every state update.
        CheckLandButtons();
    }

    private void CheckLandButtons()
    {
        // UI objects are touched only when playerAbility is set.
        if (playerAbility)
        {
            if (controls) controls.SetActive(active);

            if (active)
            {
                // In flight, the fly button stays hidden. The land button appears only while at
                // least one Ground object is in the trigger.
                if (grounds.Count > 0)
                {
                    landButton.SetActive(true);
                    flyButton.SetActive(false);
                }
                else
                {
                    landButton.SetActive(false);
                    flyButton.SetActive(false);
                }
            }
            else if(deactivators.Find(o => o == this || changeMoveType == null || o != changeMoveType) != null)
            {
                flyButton.SetActive(false);
                landButton.SetActive(false);
            }
            else
            {
                flyButton.SetActive(true);
                landButton.SetActive(false);
            }
        }
    }

    #endregion

    #region ItemCheckersMethods

    public void CheckItem(GameObject item)
    {
        if (item.layer == groundLayer)
        {
            grounds.Add(item);
            CheckLandButtons();
        }
        else if (item.layer == waterLayer && fallOnWater)
        {
            // changeMoveType comes from AbilityStart and is expected to be present whenever
            // fallOnWater is set.
            changeMoveType.ChangeMoveType(onEnterWaterMove);
        }
    }

    public void UncheckItem(GameObject item)
    {
        if (item.layer == groundLayer)
        {
            // The land button hides only once no other ground object remains in the list.
            grounds.Remove(item);
            CheckLandButtons();
        }
    }

    #endregion

    protected override void CastPlayerJoystick()
    {
        var joystick = Player.Instance.Joystick;
        // Joystick x turns, y climbs and z drives forward, matching how Move reads moveDirection.
        moveDirection = new Vector3(joystick.x, joystick.y, joystick.z);
    }

    protected override void CastBotMovement()
    {
        // Pathfinding sets the direction only while it is active; otherwise the last moveDirection
        // is kept.
        if (pathFindAbility.active)
        {
            moveDirection = pathFindAbility.moveDirection;
        }

        //Также при posReached и включенной опции mustLookOnTarget Бот поворачивается на target
        if ((animal as Bot).mustLookOnTarget && pathFindAbility.TargetReached)
        {
            // The direction is flattened, so the bot only yaws toward the target. With rotateSpeed
            // 90 and refreshTime 0.02, each step closes 2% of the remaining angle.
            Quaternion q = Quaternion.LookRotation((pathFindAbility.target.position - transform.position).XZ(), Vector3.up);
            animal.animalTransform.rotation = Quaternion.Lerp(animal.animalTransform.rotation, q, refreshTime * rotateSpeed / 90);
        }
    }

    public System.Action flyUpdateLevelEvent;
    public override void UpdateLevel()
    {
        base.UpdateLevel();
        if(passiveManeuverAbility != null)
        {
            // Passive flight abilities override turning and speed at each level update. The event
            // fires afterwards, so listeners see the new values.
            rotateSpeed = passiveManeuverAbility.currentVector;
        }
        if (passiveFlySpeedAbility != null)
        {
            moveSpeed = passiveFlySpeedAbility.currentSpeed;
        }
        flyUpdateLevelEvent?.Invoke();
    }
}
