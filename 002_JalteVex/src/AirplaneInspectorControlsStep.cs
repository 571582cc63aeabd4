/*
 * Skippable tutorial step with a middle balloon and no setup or cleanup work of its own.
 */
using UnityEngine;

public class AirplaneInspectorControlsStep : ITutorialStep 
{
    public string DictionaryKey
    {
        get { return "AirplaneInspectorControls"; }  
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
        // Completes once the airplane inspector view is not showing, so it is already complete if
        // the view is closed when checked.
        return !AMCore.Instance.UI.AirplaneInspectorView.IsShowing;
    }

    public bool IsSkippable()
    {
        return true;
    }

    public void OnComplete()
    {

    }
}
