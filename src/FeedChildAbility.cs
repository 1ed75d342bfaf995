/*
 * Lets a parent feed its children. It activates when the trigger touches an animal with an active
 * ChildAbility. Fed fills every child's Satiety and counts feedings, and after needToFeedTimes
 * feedings the children grow. Once MakeChildAbility reports the birth, the first child's satiety
 * shows as progress each frame.
 */
using UnityEngine;
using System;

[Prefix("Кормление", null, PrefixAttribute.PrefixType.Show)]
[RequiredAbility(typeof(GrabAbility), typeof(ParentAbility), typeof(MakeChildAbility))]
public class FeedChildAbility : ActiveAbility, IItemChecker {
	public Action<FeedChildAbility> Feed;
	public PlayerTriggerCollider trigger;
	public Sprite feedIcon;
	public int needToFeedTimes = 3;

	public int feedTimes;
	public override void AbilityStart ()
	{
		base.AbilityStart ();
		
		grabAbility = GetAbility<GrabAbility>();
		parentAbility = GetAbility<ParentAbility>();
		GetAbility<MakeChildAbility>().Done += OnChildsBorn;
		trigger.itemCheckers.Add(this);
	}

	protected override void Update ()
	{
		base.Update ();

		if (childSatiety != null && childSatiety.active)
		{
			// Value over maxValue gives the filled fraction, for example 30 of 60 shows 0.5.
			UIController.Instance.ShowProgress(feedIcon, childSatiety.Value/childSatiety.maxValue, 1, false);
		}
		
	}


	bool showProgress;

	Satiety childSatiety;
	GrabAbility grabAbility;
	ParentAbility parentAbility;
	void OnChildsBorn () {
		// Only the first child is tracked, so childs must hold at least one child when Done fires.
		childSatiety = parentAbility.childs[0].GetAbility<Satiety>();
	}

	public void Fed () {
		feedTimes++;
		foreach (ChildAbility child in parentAbility.childs) {
			child.GetAbility<Satiety>().Value += Mathf.Infinity;
			Destroy(grabAbility.foodInMouth.gameObject);
		}


		// With needToFeedTimes 3, the third call resets the count to 0 and grows the children.
		if (feedTimes >= needToFeedTimes)
		{
			feedTimes = 0;
			AllGrowUp();
		}
	}

	void AllGrowUp () {
		parentAbility.GrowChilds();
	}

	public void CheckItem (GameObject item) {
			Animal childAnimal = item.GetComponent<Animal>();
			if (childAnimal != null)
			{
				ChildAbility childAbility = childAnimal.GetAbility<ChildAbility>();
				if (childAbility != null && childAbility.active) {
					AddActivator(item);
				}
			}
	}
	public void UncheckItem (GameObject item) {
		RemoveActivator(item);
	}
}
