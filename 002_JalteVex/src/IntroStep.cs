/*
 * First tutorial step: setup locks down the world and HUD so later steps can reopen pieces one at
 * a time. It is skippable and never completes by itself.
 */
using UnityEngine;

public class IntroStep : ITutorialStep 
{
  	public string DictionaryKey
    {
        get { return "Intro"; }  
    }

    public void Initialize()
    {
				// World tapping stays off until SelectLondonStep turns it on.
				AMCore.Instance.worldInputManager.TappingAllowed = false;
				AMCore.Instance.UI.HudView.CurrencyView.Hide();
				AMCore.Instance.UI.HudView.ObjectiveView.Hide(false);
				// Objective view opening stays blocked until CompletedBasicsStep allows it again.
				AMCore.Instance.UI.HudView.ObjectiveView.AllowOpeningObjectiveView = false;
				AMCore.Instance.UI.HudView.HideStatsButton();
				// OpenInventoryStep later shows the airplane inventory button again.
				AMCore.Instance.UI.HudView.HideAirplaneInventoryButton();
				AMCore.Instance.UI.HudView.HideBuildingInventoryButton();

        		// CompletedBasicsStep shows these notifications again.
        		AMCore.Instance.visualizers.worldActivityNotifier.HideNotifications();
    }

    public TutorialBalloonPosition BalloonPosition()
    {
        return TutorialBalloonPosition.Middle;
    }

    public bool IsCompleted()
    {
        return false;
    }

    public bool IsSkippable()
    {
        return true;
    }

    public void OnComplete()
    {
    }
}
