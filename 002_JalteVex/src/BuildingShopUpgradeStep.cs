/*
 * Skippable tutorial step, keyed "BuildingShop", with a bottom balloon and empty setup and
 * cleanup.
 */
using UnityEngine;

public class BuildingShopUpgradeStep : ITutorialStep 
{
  	public string DictionaryKey
    {
        get { return "BuildingShop"; }  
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
        // Done once the building shop view is hidden, which is also true if it is not open when
        // checked.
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
