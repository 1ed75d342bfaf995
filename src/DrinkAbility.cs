/*
 * Lets the animal drink water. The ability is active only while its trigger touches a Water-layer
 * object and a short downward ray from the ability's pivot hits raycastLayerMask. Each Act adds 20
 * to the WaterStat.
 */
using UnityEngine;

[Prefix("Способность пить", "воду", PrefixAttribute.PrefixType.Show)]
[RequiredAbility(typeof(WaterStat))]
public class DrinkAbility : ActiveAbility, IItemChecker {
	public PlayerTriggerCollider trigger;
	WaterStat stat;
	LayerMask waterLayer;

	[Header("Пивот абилки должен находится в позиции, откуда будет Raycast")]
	public LayerMask raycastLayerMask;
	public float raycastDistance = 1;

	bool raycasted;
	public override void AbilityAwake ()
	{
		disableAbilityItself = false;
		base.AbilityAwake();
	}
	public override void AbilityStart () {
		base.AbilityStart();
		trigger.itemCheckers.Add(this);
		waterLayer = LayerMask.NameToLayer("Water");
		stat = GetAbility<WaterStat>();
	}

	public override void Act () {
		base.Act ();
		stat.Value += 20;
	}

	protected override void Update ()
	{
		base.Update ();
		Ray ray = new Ray(transform.position, Vector3.down);
		RaycastHit hit;
		// QueryTriggerInteraction.Collide lets trigger colliders count as hits, so trigger volumes
		// in the mask can be found.
		raycasted = Physics.Raycast(ray, out hit, raycastDistance, raycastLayerMask, QueryTriggerInteraction.Collide);
		// The ray result changes without any activator change, so the state is checked again here.
		UpdateState();
	}

	protected override void CheckState ()
	{
		// Needs all three: no deactivators, at least one water activator, and a ray hit this
		// frame.
		active = deactivators.Count == 0 && activators.Count > 0 && raycasted;
	}

	public void CheckItem (GameObject item) {
		if (item.layer == waterLayer)
		{
			AddActivator(item);
		}
	}
	

	public void UncheckItem(GameObject item) {
		if (item.layer == waterLayer)
		{
			RemoveActivator(item);
		}
	}
}
