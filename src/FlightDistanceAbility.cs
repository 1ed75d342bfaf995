/*
 * Holds the long-jump distance, replaced on each level change by perLevelStats at the current
 * level.
 */
using UnityEngine;
[Prefix("Дистанция затяжного прыжка", null, PrefixAttribute.PrefixType.Show)]
public class FlightDistanceAbility : Ability {
	public float[] perLevelStats;
	public float currentDistance = 0.25f;

	public override void UpdateLevel () {
		currentDistance = perLevelStats[level];
	}
}
