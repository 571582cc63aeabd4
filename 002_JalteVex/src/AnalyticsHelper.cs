/*
 * Builds analytics events and keeps one persistent scene object holding the session-start
 * engagement parameters. Create reuses any existing AnalyticsHelper or adds one to a new
 * GameObject that survives scene loads. Until SetReadyToGenerateDefaultParms sets the shared
 * static flag, GenerateEventWithDefaultParameters returns events carrying only their name. After
 * that, it also adds balances, tutorial state, the current objective year and investor mode, read
 * from game singletons.
 */
using UnityEngine;
using System.Collections.Generic;
using DeltaDNA;
using BRAROZA;

public class AnalyticsHelper : MonoBehaviour {
	/// <summary>
	/// Static, so once any instance sets it, it stays true for all callers.
	/// </summary>
	public static bool readyToGenerateDefaultParms = false;
	public Dictionary<string,object> SessionStartResultParameters;

	public static AnalyticsHelper Create()
	{
		AnalyticsHelper analyticsHelper = FindObjectOfType(typeof(AnalyticsHelper)) as AnalyticsHelper;
		if(analyticsHelper!=null)
		{
			return analyticsHelper;
		}
		GameObject go = new GameObject("AnalyticsHelper");
		DontDestroyOnLoad(go);
		return go.AddComponent<AnalyticsHelper>();
	}
	public static GameEvent GenerateEventWithDefaultParameters(string name)
	{
		if(!readyToGenerateDefaultParms)
		{
			Log.Do(DebugPriority.LOW,"AnalyticsHelper - Can't generate default parameters! Event will be rejected.");
			return new GameEvent(name);
		}	
		
		GameEvent gameEvent = new GameEvent(name)
			.AddParam("coinBalance",AMCore.Instance.inventoryData.SoftCurrency)
				.AddParam("diamondsBalance",AMCore.Instance.inventoryData.HardCurrency)
					.AddParam("isTutorial",AMCore.Instance.tutorialManager.IsInTutorial())
						.AddParam("currentYear",AMCore.Instance.objectiveManager.getCurrentObjective().year);
		gameEvent.AddParam ("isInvestorMode", DalneRix.Instance.sceneTransitionManager.freeToPlaySelected);
		return gameEvent;
	}
	public static int GetRewardAmountFromObjective(Objective objective,RewardType type)
	{
		int amount = 0;
		if(objective.rewardData != null)
		{
			foreach(Reward reward in objective.rewardData.rewards)
			{
				if(reward.type == type)
				{
					// If several rewards share the type, the last one wins instead of being
					// summed: rewards "100" then "50" give 50. A non-numeric identifier makes
					// int.Parse throw.
					amount = int.Parse(reward.identifier);
				}
			}
		}
		return amount;
	}
	public void SetReadyToGenerateDefaultParms()
	{
		readyToGenerateDefaultParms = true;
	}
}
