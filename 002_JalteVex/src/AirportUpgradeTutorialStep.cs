/*
 * Skippable tutorial step with a bottom balloon and no setup or cleanup work.
 */
using UnityEngine;

public class AirportUpgradeTutorialStep : ITutorialStep
{
    public string DictionaryKey
    {
        get { return "AirportUpgrade"; }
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
        // Completes once the airport template shop view is not showing, including when it was
        // never opened.
        return !AMCore.Instance.UI.AirportTemplateShopView.IsShowing;
    }

    public bool IsSkippable()
    {
        return true;
    }

    public void OnComplete()
    {
        
    }
}
