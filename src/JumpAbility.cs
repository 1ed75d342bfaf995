/*
 * Launches the animal's Rigidbody up and forward for 10 endurance. The launch is scaled by
 * jumpMultiplier, which a player ability takes from perLevelMultiplier at the current level.
 */
using UnityEngine;

[UsesAnimation("jump")]
[Prefix("Прыжок", "Лучше использовать LongJump (Затяжной прыжок), больше настроек", PrefixAttribute.PrefixType.Show)]
[RequiredAbility(typeof(MoveAbility))]
public class JumpAbility : ActiveAbility 
{
    public float jumpHeight = 5, jumpLength = 3;
    public float jumpMultiplier = 1;
    public float[] perLevelMultiplier;

    Rigidbody rb;
    MoveAbility moveAbility;
    Endurance endurance;

    public override void AbilityStart()
    {
        base.AbilityStart();
        endurance = GetAbility<Endurance>();
        moveAbility = GetAbility<MoveAbility>();
        rb = animal.GetComponent<Rigidbody>();
        // Registering itself keeps the jump active whenever there are no deactivators.
        AddActivator(this);
        UpdateLevel();
    }

    public override void Act()
    {
        base.Act();

        endurance.Value -= 10;
        animal.animators.ForEach(animator => animator.SetTrigger("jump"));
        // This replaces the velocity rather than adding to it. With the defaults, the animal moves
        // at 5 up and 3 forward, about 5.83 in total.
        rb.velocity = (Vector3.up * jumpHeight + animal.animalTransform.forward * jumpLength) * jumpMultiplier;
    }

    public override void UpdateLevel()
    {
        base.UpdateLevel();

        if (playerAbility && perLevelMultiplier != null && perLevelMultiplier.Length > 0)
        {
            // level indexes the array directly, so level 2 uses the third entry, and the array
            // needs an entry for every level reached.
            jumpMultiplier = perLevelMultiplier[level];
        }
    }
}
