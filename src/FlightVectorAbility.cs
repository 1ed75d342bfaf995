/*
 * Holds currentVector, set to perLevelStats at the current level before the base level update
 * runs.
 */
using UnityEngine;

[Prefix("Маневренность полета", null, PrefixAttribute.PrefixType.Show)]
public class FlightVectorAbility : Ability {
	public float currentVector = 45;
	public float[] perLevelStats;


	public override void UpdateLevel ()
	{
		currentVector = perLevelStats[level];

		base.UpdateLevel();
	}
}
