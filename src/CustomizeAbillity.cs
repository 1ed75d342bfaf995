/*
 * Picks one of totalObjects variants by index and applies it through Set while active.
 */
using UnityEngine;


public abstract class CustomizeAbillity : Ability {
	public int totalObjects;
	[Header("Customize")]
	public int selected = -1;
	public override void AbilityStart ()
	{
		if(selected < 0 && !playerAbility)
			selected = UnityEngine.Random.Range(0, totalObjects);

		base.AbilityStart ();
	}

	protected override void OnActivate ()
	{
		base.OnActivate ();
		SetCustom();
	}

	public void SetCustom (int index) {
		selected = index;

		SetCustom();
	}

	public void SetCustom () {
		if (active)
		{
			// A too-high index wraps to 0, and a negative one is re-rolled in 0 to totalObjects
			// minus 1.
			if(selected >= totalObjects)
				selected = 0;
			else if (selected < 0) {
				selected = UnityEngine.Random.Range(0, totalObjects);
			}

			Set();
		}
	}

	protected virtual void Set () {

	}
}
