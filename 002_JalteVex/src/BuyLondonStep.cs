/*
 * Unskippable tutorial step whose setup highlights the airport inspector's buy button and which
 * completes on owning a second airport.
 */
using System;
using System.Linq;

public class BuyLondonStep : ITutorialStep
{
    public string DictionaryKey
    {
        get { return "BuyLondon"; }
    }

    public void Initialize()
    {
        AMCore.Instance.UI.AirportInspectorView.EnableBuyButtonHightlight();
    }

    public TutorialBalloonPosition BalloonPosition()
    {
        return TutorialBalloonPosition.Middle;
    }

    public bool IsCompleted()
    {
        // Counts owned airports across the whole world list; for example, one owned airport keeps
        // the step open, and a second one completes it.
        return AMCore.Instance.worldData.airports.Count(a => a.Owned) >= 2;
    }

    public bool IsSkippable()
    {
        return false;
    }

    public void OnComplete()
    {
    }
}
