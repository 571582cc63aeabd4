/*
 * Skippable tutorial step with a middle balloon whose setup and cleanup do nothing.
 */
using UnityEngine;

public class AirplaneInspectorOpenStep : ITutorialStep 
{
    public string DictionaryKey
    {
        get { return "AirplaneInspectorOpen"; }  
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
        // Done when the airplane inspector view is hidden, so closing the inspector ends the step
        // immediately.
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
