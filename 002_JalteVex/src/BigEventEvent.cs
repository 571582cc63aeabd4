/*
 * Runs the BigEvent world event at a player-owned airport that has at least one connection. It
 * offers a paid option that raises passenger happiness there by 100 and a free option that lowers
 * it by 100. AreConditionsMet requires an objective year after 1935, more than 500 soft currency
 * and such an airport. Initialize then picks one matching airport at random, and the text,
 * solutions and map position all read that airport afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
public class BigEventEvent : IWorldEvent {
    private AirportWO airport;

    public WorldEventType Type { get { return WorldEventType.BigEvent; } }

    public void Initialize() {
        // need a city we own and have a connection to
        var airports = AMCore.Instance.worldData.airports.FindAll(a => a.Owned == true && a.Connections.Count > 0); // need airports player owns
        // Uses the same filter as AreConditionsMet, so the list is only non-empty if the
        // conditions held when Initialize runs.
        airport = airports[Random.Range(0, airports.Count)];
		DalneRix.Instance.simpleAudioManager.Play(AudioClipID.SFX, "Notification", 1f, false, 0f, 1f, false);
    }

    public bool AreConditionsMet() {
        bool inProperYear = AMCore.Instance.objectiveManager.getCurrentObjective().year > 1935;
        bool hasEnoughCash = AMCore.Instance.inventoryData.SoftCurrency > 500;
        bool hasCity = AMCore.Instance.worldData.airports.Exists(a => a.Owned == true && a.Connections.Count > 0); // need airports player owns
        return inProperYear && hasEnoughCash && hasCity;
    }

    public int Probability {
        get { return 5; }
    }

    public string Title {
        get { return DictionaryDeserializer.GetText("EventTitle_BigEvent"); }
    }

    public string Description {
        get {
            DictionaryTextVariable[] textVariables = new DictionaryTextVariable[] {
                new DictionaryTextVariable("City", DictionaryDeserializer.GetText("AirportCityName_"+airport.Key))
            };
            return DictionaryDeserializer.GetDynamicText("EventDescription_BigEvent", textVariables);
        }
    }

    public IEnumerable<BaseEventSolution> Solutions {
        get {
            // Solutions are rebuilt on each read, so the personnel cost follows the era that is
            // current at that moment.
            return new List<BaseEventSolution>() {
                new BigEventSolutionMorePersonnel(airport),
                new BigEventSolutionNoAction(airport)
            };
        }
    }

    public Vector3 WorldPosition {
        get {
            return airport.WorldPosition;
        }
    }
}

public class BigEventSolutionMorePersonnel : BaseEventSolution {
    public BigEventSolutionMorePersonnel(AirportWO airport) {
        Effects.Add(new HappinessEffect(airport, 100));
        // cost should vary based on era due to inflation
        float cost = 100;
        switch (AMCore.Instance.gameLayerManager.CurrentEra) {
            case Era.Pioneers:
                cost *= 15;
                break;
            case Era.Global:
                cost *= 30;
                break;
            case Era.Jet:
                cost *= 60;
                break;
            case Era.Modern:
                cost *= 90;
                break;
        }
        // Rounding down to a multiple of 5 leaves these era values unchanged. The cost is then
        // negated so the MoneyEffect deducts, e.g. the Jet era gives -6000.
        cost = Mathf.FloorToInt(cost / 5) * 5;
        Effects.Add(new MoneyEffect(airport, (int)-cost));
    }
    public override string DictionaryKey { get { return "BigEvent_MorePersonnel"; } }

}

public class BigEventSolutionNoAction : BaseEventSolution {
    public BigEventSolutionNoAction(AirportWO airport) {
        Effects.Add(new HappinessEffect(airport, -100));
    }
    public override string DictionaryKey { get { return "BigEvent_NoAction"; } }
}
