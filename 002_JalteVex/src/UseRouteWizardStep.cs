using System.Linq;

public class UseRouteWizardStep : ITutorialStep
{
    public string DictionaryKey
    {
        get { return "UseRouteWizard"; }
    }

    public void Initialize()
    {
        AMCore.Instance.UI.HudView.ObjectiveView.Show(false);

        AMCore.Instance.worldInputManager.TappingAllowed = true;

        AMCore.Instance.UI.AirplaneShopView.DisableCloseButtonHighlight();
    }

    public TutorialBalloonPosition BalloonPosition()
    {
        return TutorialBalloonPosition.Bottom;
    }

    /// <summary>
    /// Only the first owned airport is checked. With no owned airport, FirstOrDefault returns null
    /// and the step is not yet complete.
    /// </summary>
    public bool IsCompleted()
    {
        var ownedAirport = AMCore.Instance.worldData.airports.FirstOrDefault(a => a.Owned);
        return ownedAirport != null && ownedAirport.Connections.Count != 0;
    }

    public bool IsSkippable()
    {
        return false;
    }

    public void OnComplete()
    {
    }
}
