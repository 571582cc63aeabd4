/*
 * Skippable tutorial step with a middle balloon and empty setup and cleanup.
 */
using UnityEngine;

public class AirportInspectorStatsStep : ITutorialStep 
{
    public string DictionaryKey
    {
        get { return "AirportInspectorStats"; }  
    }

    public void Initialize()
    {

    }

    public TutorialBalloonPosition BalloonPosition()
    {
        return TutorialBalloonPosition.Middle;
    }

    public bool IsCompleted()
    {
        // Ends when the airport inspector closes or its airport is not owned; AirportWO is read
        // only when the view is still showing.
        return !AMCore.Instance.UI.AirportInspectorView.IsShowing || !AMCore.Instance.UI.AirportInspectorView.AirportWO.Owned;
    }

    public bool IsSkippable()
    {
        return true;
    }

    public void OnComplete()
    {

    }
}
