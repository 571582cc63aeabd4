/// <summary>
/// Unskippable tutorial step: setup hides the objective panel and highlights the airplane shop's
/// buy button, and the step completes once the inventory holds at least one airplane.
/// </summary>
public class BuyAirplaneStep : ITutorialStep
{
    public string DictionaryKey
    {
        get { return "BuyAirplane"; }
    }

    public TutorialBalloonPosition BalloonPosition()
    {
        return TutorialBalloonPosition.Bottom;
    }

    public void Initialize()
    {
        AMCore.Instance.UI.HudView.ObjectiveView.Hide(false);

        AMCore.Instance.UI.AirplaneShopView.EnableBuyButtonHighlight();
    }

    public bool IsCompleted()
    {
        return AMCore.Instance.inventoryData.Airplanes.Count > 0;
    }

    public bool IsSkippable()
    {
        return false;
    }

    public void OnComplete()
    {
    }
}
