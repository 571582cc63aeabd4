/// <summary>
/// Unskippable tutorial step: setup clears the inventory button highlight and disables the route
/// wizard's cancel button, and the step completes once the route wizard is enabled.
/// </summary>
public class UseAirplaneStep : ITutorialStep
{
    public string DictionaryKey
    {
        get { return "UseAirplane"; }
    }

    public void Initialize()
    {
        AMCore.Instance.UI.HudView.DisableInventoryButtonHighlight();
        AMCore.Instance.UI.RouteWizardView.DisableCancelButton();
    }

    public TutorialBalloonPosition BalloonPosition()
    {
        return TutorialBalloonPosition.Bottom;
    }

    public bool IsCompleted()
    {
        return AMCore.Instance.routeWizard.isEnabled;
    }

    public bool IsSkippable()
    {
        return false;
    }

    public void OnComplete()
    {
        
    }
}
