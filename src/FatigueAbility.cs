/*
 * Holds jump fatigue, replaced on each level change by perLevelStats at the current level.
 */
using UnityEngine;

[Prefix("Усталось прыжка", "Работает только с затяжным прыжком", PrefixAttribute.PrefixType.Show)]
public class FatigueAbility : Ability {
	public float[] perLevelStats;
	public float currentFatigue = 100;
	public override void UpdateLevel () {
		currentFatigue = perLevelStats[level];
	}
}
