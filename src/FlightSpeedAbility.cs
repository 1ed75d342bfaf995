/*
 * Holds flight speed, set to perLevelStats at the current level before the base level update runs.
 */
using UnityEngine;

[Prefix("Скорость полета", null, PrefixAttribute.PrefixType.Show)]
public class FlightSpeedAbility : Ability {
	public float[] perLevelStats;
	public float currentSpeed = 0.2f;

	public override void UpdateLevel ()
	{
		currentSpeed = perLevelStats[level];

		base.UpdateLevel();
	}
}
