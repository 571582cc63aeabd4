/*
 * Skippable tutorial step with a middle balloon and no setup or cleanup work.
 */
using UnityEngine;

public class AirportLayerBuildingStep : ITutorialStep 
{
  	public string DictionaryKey
    {
        get { return "AirportLayerBuilding"; }  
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
        // Never reports completion itself; the step is skippable, so the player can still leave
        // it.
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
