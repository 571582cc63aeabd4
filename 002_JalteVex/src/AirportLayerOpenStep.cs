/*
 * Skippable tutorial step with a middle balloon and no setup or cleanup.
 */
using UnityEngine;

public class AirportLayerOpenStep : ITutorialStep 
{
    public string DictionaryKey
    {
        get { return "AirportLayerOpen"; }  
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
        // Has no completion condition and always returns false; being skippable is what lets the
        // player move on.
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
