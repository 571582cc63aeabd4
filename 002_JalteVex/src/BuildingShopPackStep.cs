/*
 * Skippable tutorial step with a bottom balloon and no setup or cleanup of its own.
 */
using UnityEngine;

public class BuildingShopPackStep : ITutorialStep 
{
  	public string DictionaryKey
    {
        get { return "BuildingShopPack"; }  
    }

    public void Initialize()
    {

    }

    public TutorialBalloonPosition BalloonPosition()
    {
        return TutorialBalloonPosition.Bottom;
    }

    public bool IsCompleted()
    {
        // Completes as soon as the building shop view is not showing, so closing the shop ends the
        // step.
        return !AMCore.Instance.UI.BuildingShopView.IsShowing;
    }

    public bool IsSkippable()
    {
        return true;
    }

    public void OnComplete()
    {
    }
}
