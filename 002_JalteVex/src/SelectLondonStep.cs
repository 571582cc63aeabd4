/// <summary>
/// Unskippable step guiding the player to the airport keyed "LON". Setup enables tapping,
/// subscribes OnAirportSelected to the airport-select event and limits selection to that airport.
/// It also moves the camera there at zoom distance 139 and highlights the icon. When a selection
/// with that key arrives, the handler unsubscribes itself, sets the isCompleted flag that
/// IsCompleted returns, and removes the highlight; other keys leave the step open.
/// </summary>
public class SelectLondonStep : ITutorialStep
{
    private bool isCompleted = false;
    private string airportKey = "LON";

    public string DictionaryKey
    {
        get { return "SelectLondon"; }
    }

    public void Initialize()
    {
			AMCore.Instance.worldInputManager.TappingAllowed = true;
			AMCore.Instance.worldInputManager.OnAirportSelect += OnAirportSelected;
			AirportWO airportToSelect = AMCore.Instance.worldData.airports.Find(i => i.Key == airportKey);
			AMCore.Instance.worldInputManager.RestrictAirportSelectingTo(airportToSelect);
			AMCore.Instance.controllers.worldCamera.MoveTo(airportToSelect.WorldPosition);
			AMCore.Instance.controllers.worldCamera.zoomDistance = 139f;
			AMCore.Instance.UI.AirportInspectorView.DisableNextPreviousButtons();
			AMCore.Instance.UI.AirportIconsView.EnableHightlight(airportKey);
    }

    public TutorialBalloonPosition BalloonPosition()
    {
        return TutorialBalloonPosition.Bottom;
    }

    private void OnAirportSelected(WorldObject sender)
    {
        AirportWO airportWo = (AirportWO)sender;
        if (airportWo.Key == airportKey)
        {
            AMCore.Instance.worldInputManager.OnAirportSelect -= OnAirportSelected;
            isCompleted = true;
            AMCore.Instance.UI.AirportIconsView.DisableLondonHightlight(airportKey);
        }
    }

    public bool IsCompleted()
    {
        return isCompleted;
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
