/*
 * Checks the shared achievement catalogue, reports newly met achievements to ScoreManager, and
 * restores completed flags from saved identifiers. autoCheckInvoke returns early outside the game
 * scene, while views are open, during the tutorial, or when not signed in to the cloud. Otherwise
 * it completes every open achievement whose conditions all pass, then runs the play time check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AchievementManager : MonoBehaviour
{
	public void autoCheckInvoke()
	{
		if (DalneRix.Instance.sceneTransitionManager.currentScene != SceneTransitionManager.GameScene.gameScene)
		{
			return;
		}
		if (AMCore.Instance.UI.AreViewsOpen)
		{
			return;
		}
		if (AMCore.Instance.tutorialManager.IsInTutorial())
		{
			return;
		}
		if (!CloudOnce.Cloud.IsSignedIn)
		{
			return;
		}
		List<Achievement> achievements = AchievementContent.achievements;
		for (int i = 0; i < achievements.Count; i++)
		{
			Achievement achievement = achievements[i];
			if (!achievement.completed && this.checkAchievementItem(achievement))
			{
				achievement.completed = true;
				ScoreManager.Instance.completedAchievement(achievement.LocalIdentifier);
			}
		}
		this.checkPlayTime();
	}

	private void checkPlayTime()
	{
		// Reports redEye when the last login is more than four hours back. For example, with
		// lastLogin at 10:00 and now at 15:00, d is 11:00, which is later than 10:00.
		DateTime d = DateTime.Now.AddHours(-4.0);
		if (d > ScoreManager.Instance.lastLogin)
		{
			ScoreManager.Instance.completedAchievement("redEye");
		}
	}

	private bool checkAchievementItem(Achievement ai)
	{
		if (ai.SubAchievements != null)
		{
			foreach (SubAchievement subAchievement in ai.SubAchievements)
			{
				if (ObjectiveInterpreter.objectiveAchieved(subAchievement.type, subAchievement.param) < 1f)
				{
					return false;
				}
			}
			return true;
		}
		return false;
	}

	public void syncAchievementsWithLoadedData(List<string> completedAchievementsActions)
	{
		foreach (string text in completedAchievementsActions)
		{
			foreach (Achievement achievement in AchievementContent.achievements)
			{
				if (achievement.LocalIdentifier == text)
				{
					achievement.completed = true;
				}
			}
		}
	}
}
