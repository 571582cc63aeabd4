/*
 * Starts periodic objective and achievement checks. After a 5-second delay, objectives are checked
 * every checkObjectiveEvery seconds and achievements every 10 seconds.
 */
using UnityEngine;

public class ObjectiveInterface : MonoBehaviour
{
	private ObjectiveManager OM;
	private AchievementManager AM;

	public float checkObjectiveEvery = 2.0f;
	private float checkAchievementsEvery = 10.0f;
	private float delayBeforeCheck = 5.0f;
	private bool autoCheck = true;

	void Start()
	{
		OM = AMCore.Instance.objectiveManager;
		AM = AMCore.Instance.achievementManager;

		if (autoCheck)
		{
			// InvokeRepeating finds the methods by name, so renaming them silently stops the
			// checks.
			InvokeRepeating ("autoCheckObjectives", delayBeforeCheck, checkObjectiveEvery);
			InvokeRepeating ("autoCheckAchievements", delayBeforeCheck, checkAchievementsEvery);
		}
	}

	private void autoCheckObjectives()
	{
		OM.autoCheckInvoke ();
	}

	private void autoCheckAchievements()
	{
		AM.autoCheckInvoke ();
	}
}
