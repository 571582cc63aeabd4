/// <summary>
/// Unskippable step that moves the highlight from the airplane shop's buy button to its close
/// button. It also switches the inventory from its buy highlight to its use highlight and disables
/// the sell buttons. It completes once the airplane shop is no longer open.
/// </summary>
public class CloseAirplaneShopStep : ITutorialStep
{
    public string DictionaryKey
    {
        get { return "CloseAirplaneShop"; }
    }

    public TutorialBalloonPosition BalloonPosition()
    {
        return TutorialBalloonPosition.Bottom;
    }

    public void Initialize()
    {
        AMCore.Instance.UI.AirplaneShopView.EnableCloseButtonHighlight();

        AMCore.Instance.UI.AirplaneShopView.DisableBuyButtonHighlight();

        AMCore.Instance.UI.InventoryView.DisableBuyButtonHighLight();
        AMCore.Instance.UI.InventoryView.EnableUseButtonHighLight();
        AMCore.Instance.UI.InventoryView.DisableSellButtons();
    }

    public bool IsCompleted()
    {
        return !AMCore.Instance.UI.AirplaneShopView.IsOpen();
    }

    public bool IsSkippable()
    {
        return false;
    }

    public void OnComplete()
    {
    }
}
