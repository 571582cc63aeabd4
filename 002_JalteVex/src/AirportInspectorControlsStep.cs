/*
 * Skippable tutorial step with a middle balloon and no setup or cleanup.
 */
using UnityEngine;

public class AirportInspectorControlsStep : ITutorialStep 
{
  	public string DictionaryKey
    {
        get { return "AirportInspectorControls"; }  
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
        // Done when the airport inspector is hidden or shows an unowned airport; the ||
        // short-circuits, so AirportWO is only read while the view is showing.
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
