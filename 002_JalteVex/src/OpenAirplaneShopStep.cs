/// <summary>
/// Unskippable tutorial step: setup hides the objective panel and highlights the inventory's buy
/// button, and the step completes once the airplane shop reports being open.
/// </summary>
public class OpenAirplaneShopStep : ITutorialStep
{
    public string DictionaryKey
    {
        get { return "OpenAirplaneShop"; }
    }

    public void Initialize()
    {
        AMCore.Instance.UI.HudView.ObjectiveView.Hide(false);
        AMCore.Instance.UI.InventoryView.EnableBuyButtonHighLight();
    }

    public TutorialBalloonPosition BalloonPosition()
    {
        return TutorialBalloonPosition.Bottom;
    }

    public bool IsCompleted()
    {
        return AMCore.Instance.UI.AirplaneShopView.IsOpen();
    }

    public bool IsSkippable()
    {
        return false;
    }

    public void OnComplete()
    {
        
    }
}
