/*
 * Breaks Breakeable objects in two ways. On each attack it breaks every Breakeable among the
 * attack trigger's collided objects, pushing along the animal's forward direction. While a long
 * jump is active it breaks whatever it collides with at strength 1. It registers itself as a
 * collision checker on start, so the collision callbacks below reach it.
 */
using UnityEngine;
using System.Collections.Generic;

[Prefix("Разрушение", "Smash. Вроде как только для AngryAnimals, но не обязательно", PrefixAttribute.PrefixType.Show)]
public class BreakAbility : Ability {
	AttackAbility attackAbility;
	public bool breakOnAttack = true;
	LongJumpAbility longJump;
	public override void AbilityStart() {
		animal.collisionCheckers.Add(this);
		attackAbility = GetAbility<AttackAbility>();
		
		
		longJump = GetAbility<LongJumpAbility>();
		base.AbilityStart();
	}
	
	protected override void OnActivate ()
	{
		base.OnActivate ();
		// OnAttack stays subscribed only between OnActivate and OnDeactivate, so an inactive
		// ability does not break on attack.
		if (breakOnAttack && attackAbility != null)
		{
			attackAbility.Attack += OnAttack;
		}
	}
	
	protected override void OnDeactivate ()
	{
		base.OnDeactivate ();
		if (breakOnAttack && attackAbility != null)
		if (attackAbility.Attack != null)
		{
			attackAbility.Attack -= OnAttack;
		}
	}
	
	void OnAttack () {
		List<GameObject> triggeredItems = attackAbility.trigger.collidedObjects;
		
		foreach (GameObject item in triggeredItems) {
			if (item == null)
				continue;

			Breakeable breakeable = item.GetComponent<Breakeable>();
			
			if (breakeable != null) {
				// Damage scales the unit forward vector. For example, damage 5 sends a length-5
				// push along forward and 5 as the second argument.
				breakeable.Break(animal.animalTransform.forward*attackAbility.damage, attackAbility.damage);
			}
		}
	}
	
	public override void AnimalOnCollisionEnter(Collision col)
	{
		// Breaks only during a long jump; without LongJumpAbility it never does.
		if (longJump != null && longJump.active)
		{
			Breakeable breakeable = col.gameObject.GetComponent<Breakeable>();
			if (breakeable != null) 
				breakeable.Break(col.relativeVelocity, 1);
			
		}
	}
	
	/// <summary>
	/// Covers CharacterController movement the same way, with the move direction standing in for
	/// relative velocity.
	/// </summary>
	public override void AnimalOnControllerColliderHit(ControllerColliderHit hit)
	{
		if (longJump != null && longJump.active)
		{
			Breakeable breakeable = hit.gameObject.GetComponent<Breakeable>();
			if (breakeable != null) 
				breakeable.Break(hit.moveDirection, 1);
			
		}
	}

}
