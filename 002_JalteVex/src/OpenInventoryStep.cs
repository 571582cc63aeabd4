/// <summary>
/// Unskippable step that sets up the switch to the inventory. It shows and highlights the airplane
/// inventory button, deselects the airport and drops the airport-selection restriction from
/// SelectLondonStep. It clears the airport buy highlight, disables stats and tapping, and restores
/// next/previous buttons. It completes once the inventory view is open.
/// </summary>
public class OpenInventoryStep : ITutorialStep
{
    public string DictionaryKey
    {
        get { return "OpenInventory"; }
    }

    public void Initialize()
    {
        AMCore.Instance.UI.HudView.ShowAirplaneInventoryButton();
        AMCore.Instance.worldInputManager.DeselectAirport();
        AMCore.Instance.UI.HudView.ObjectiveView.Hide(false);

        AMCore.Instance.UI.AirportInspectorView.DisableBuyButtonHightlight();

				AMCore.Instance.UI.HudView.DisableStatsButton();
				AMCore.Instance.worldInputManager.TappingAllowed = false;
				AMCore.Instance.worldInputManager.RemoveRestrictAirportSelecting();
				AMCore.Instance.UI.AirportInspectorView.EnableNextPreviousButtons();
				AMCore.Instance.UI.HudView.EnableInventoryButtonHighlight();
    }

    public TutorialBalloonPosition BalloonPosition()
    {
        return TutorialBalloonPosition.Middle;
    }

    public bool IsCompleted()
    {
        return AMCore.Instance.UI.InventoryView.IsOpen;
    }

    public bool IsSkippable()
    {
        return false;
    }

    public void OnComplete()
    {
        //nothing
    }
}
