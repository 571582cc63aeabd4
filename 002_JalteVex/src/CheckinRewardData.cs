/*
 * Versioned list of check-in rewards, empty rather than null by default.
 */
using System;
using UnityEngine;

[Serializable]
public class CheckinRewardData
{
	public int version = 0;

	public CheckinReward[] rewards = new CheckinReward[0];
}
