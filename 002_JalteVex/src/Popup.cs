/// <summary>
/// Entry point for showing popups: every popup made by a static Create is handed to the popup
/// container of the game UI, which parents it, tracks it as open and handles its Close.
/// </summary>
public static class Popup
{
    public static void Show(BasePopup popup)
    {
        AMCore.Instance.UI.PopupContainerView.Show(popup);
    }
}
