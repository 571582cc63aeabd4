/*
 * Runs the Stranded world event at a player-owned airport with connections. The player either pays
 * an era-scaled sum for extra planes, raising passenger happiness by 100, or keeps regular planes
 * and loses 100 happiness. AreConditionsMet checks no currency at all, only an objective year
 * after 1935 and an owned connected airport. Solution objects are built on each read of Solutions,
 * after Initialize has picked the airport.
 */
using System.Collections.Generic;
using UnityEngine;
public class StrandedSolutionExtra : BaseEventSolution {
    public StrandedSolutionExtra(AirportWO airport) {
        Effects.Add(new HappinessEffect(airport, 100));
        // Era costs are Pioneers 100, Global 2000, Jet 4500 and Modern 6000. An unlisted era keeps
        // 100.
        float cost = 100;
        switch (AMCore.Instance.gameLayerManager.CurrentEra) {
            case Era.Pioneers:
                cost *= 1;
                break;
            case Era.Global:
                cost *= 20;
                break;
            case Era.Jet:
                cost *= 45;
                break;
            case Era.Modern:
                cost *= 60;
                break;
        }
        // Rounding to a multiple of 50 leaves these values as they are, and the negation turns the
        // cost into a deduction.
        cost = Mathf.FloorToInt(cost / 50) * 50;
        Effects.Add(new MoneyEffect(airport, (int)-cost));
    }
    public override string DictionaryKey { get { return "Stranded_ExtraPlanes"; } }
}

public class StrandedSolutionRegular : BaseEventSolution {
    public StrandedSolutionRegular(AirportWO airport) {
        Effects.Add(new HappinessEffect(airport, -100));
    }
    public override string DictionaryKey { get { return "Stranded_RegularPlanes"; } }
}

public class StrandedEvent : IWorldEvent {
    private AirportWO airport;
    public WorldEventType Type { get { return WorldEventType.Stranded; } }

    public void Initialize() {
        // need a city we own and have a connection to
        var airports = AMCore.Instance.worldData.airports.FindAll(a => a.Owned == true && a.Connections.Count > 0); // need airports player owns
        // Relies on AreConditionsMet having found at least one owned airport with a connection.
        airport = airports[Random.Range(0, airports.Count)];
		DalneRix.Instance.simpleAudioManager.Play(AudioClipID.SFX, "Notification", 1f, false, 0f, 1f, false);
    }

    public bool AreConditionsMet() {
        bool inProperYear = AMCore.Instance.objectiveManager.getCurrentObjective().year > 1935;
        bool hasCity = AMCore.Instance.worldData.airports.Exists(a => a.Owned == true && a.Connections.Count > 0); // need airports player owns
        return inProperYear && hasCity;
    }

    public int Probability {
        get { return 5; }
    }

    public string Title {
        get { return DictionaryDeserializer.GetText("EventTitle_Stranded"); }
    }

    public string Description {
        get {
            DictionaryTextVariable[] textVariables = new DictionaryTextVariable[] {
                new DictionaryTextVariable("City", DictionaryDeserializer.GetText("AirportCityName_"+airport.Key))
            };
            return DictionaryDeserializer.GetDynamicText("EventDescription_Stranded", textVariables);
        }
    }

    public IEnumerable<BaseEventSolution> Solutions {
        get {
            return new List<BaseEventSolution>() {
                new StrandedSolutionExtra(airport),
                new StrandedSolutionRegular(airport)
            };
        }
    }

    public Vector3 WorldPosition {
        get {
            return airport.WorldPosition;
        }
    }
}
