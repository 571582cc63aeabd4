/*
 * Runs the Hurricane world event at a player-owned airport with at least one connection. It offers
 * a delay that lowers passenger happiness by 100, or a reroute that costs money scaled by era and
 * by the airport's connection count. AreConditionsMet needs an objective year after 1935, such an
 * airport, and soft currency above a threshold that depends on the era. Initialize then picks the
 * airport that the text, solutions and map position use.
 */
using System.Collections.Generic;
using UnityEngine;
public class HurricaneEvent : IWorldEvent {
    private AirportWO airport;
    public WorldEventType Type { get { return WorldEventType.Hurricane; } }

    public void Initialize() {
        // need a city we own and have a connection to
        var airports = AMCore.Instance.worldData.airports.FindAll(a => a.Owned == true && a.Connections.Count > 0); // need airports player owns
        // The filter matches AreConditionsMet, which guarantees at least one candidate when the
        // conditions held.
        airport = airports[Random.Range(0, airports.Count)];
		DalneRix.Instance.simpleAudioManager.Play(AudioClipID.SFX, "Notification", 1f, false, 0f, 1f, false);
    }

    public bool AreConditionsMet() {
        // Starts false, so an era missing from the switch never meets the money condition.
        bool hasEnoughMoney = false;
        switch (AMCore.Instance.gameLayerManager.CurrentEra) {
            case Era.Pioneers:
                // The required balance rises by era: more than 200, 500, 2500 or 5000 soft
                // currency.
                hasEnoughMoney = AMCore.Instance.inventoryData.SoftCurrency > 200;
                break;
            case Era.Global:
                hasEnoughMoney = AMCore.Instance.inventoryData.SoftCurrency > 500;
                break;
            case Era.Jet:
                hasEnoughMoney = AMCore.Instance.inventoryData.SoftCurrency > 2500;
                break;
            case Era.Modern:
                hasEnoughMoney = AMCore.Instance.inventoryData.SoftCurrency > 5000;
                break;
        }
        bool inProperYear = AMCore.Instance.objectiveManager.getCurrentObjective().year > 1935;
        bool hasCity = AMCore.Instance.worldData.airports.Exists (a => a.Owned == true && a.Connections.Count > 0); // need airports player owns
        return inProperYear && hasEnoughMoney && hasCity;
    }

    public int Probability {
        get { return 5; }
    }

    public string Title {
        get { return DictionaryDeserializer.GetText("EventTitle_Hurricane"); }
    }

    public string Description {
        get {
            DictionaryTextVariable[] textVariables = new DictionaryTextVariable[] {
                new DictionaryTextVariable("City", DictionaryDeserializer.GetText("AirportCityName_"+airport.Key))
            };
            return DictionaryDeserializer.GetDynamicText("EventDescription_Hurricane", textVariables);
        }
    }

    public IEnumerable<BaseEventSolution> Solutions {
        get {
            return new List<BaseEventSolution>() {
                new HurricaneSolutionDelay(airport),
                new HurricaneSolutionReroute(airport)
            };
        }
    }

    public Vector3 WorldPosition {
        get {
            return airport.WorldPosition;
        }
    }
}

public class HurricaneSolutionDelay : BaseEventSolution {
    public HurricaneSolutionDelay(AirportWO airport) {
        Effects.Add(new HappinessEffect(airport, -100));
    }
    public override string DictionaryKey { get { return "Hurricane_Delay"; } }
}
public class HurricaneSolutionReroute : BaseEventSolution {
    public HurricaneSolutionReroute(AirportWO airport) {
        Effects.Add(new MoneyEffect(airport, CalculateCost(airport)));
    }
    public override string DictionaryKey { get { return "Hurricane_Reroute"; } }
    // calculate cost, then round it down to a multiple of 50
    public int CalculateCost(AirportWO airport) {
        // The era multiplier on 1000 gives Pioneers 1000, Global 3000, Jet 6000 and Modern 12500.
        // Other eras stay at 1000.
        float cost = 1000;
        switch (AMCore.Instance.gameLayerManager.CurrentEra) {
            case Era.Pioneers:
                cost *= 1;
                break;
            case Era.Global:
                cost *= 3;
                break;
            case Era.Jet:
                cost *= 6;
                break;
            case Era.Modern:
                cost *= 12.5f;
                break;
        }
        
        // The per-connection cost is multiplied by the number of connections, e.g. Modern with 3
        // connections gives 37500.
        cost = airport.Connections.Count * cost; // calculate total cost
        // The total is negated so the MoneyEffect deducts, e.g. Global with 2 connections gives
        // 6000, which becomes -6000. Modern with 1 connection gives 12500, which is already a
        // multiple of 50.
        int finalAmount = -(int)(Mathf.Floor(cost / 50) * 50);
        return finalAmount;
    }
}
