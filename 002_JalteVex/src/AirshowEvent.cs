/*
 * Runs the Airshow world event, in which a player-owned airport asks for one of the player's
 * airplanes, and defines the two choices it offers. AreConditionsMet needs an objective year after
 * 1929, at least one airplane in inventory and at least one owned airport. Initialize then picks a
 * random owned airport and a random inventory airplane. Description, Solutions and WorldPosition
 * all read those two fields, so they must only be used after Initialize. Each choice is a
 * BaseEventSolution whose constructor fills its effect list.
 */
using System.Collections.Generic;
using UnityEngine;
public class AirshowEvent : IWorldEvent {
    private AirportWO airport;
    private string airplane;
    public WorldEventType Type { get { return WorldEventType.Airshow; } }

    public void Initialize() {
        var airports = AMCore.Instance.worldData.airports.FindAll(a => a.Owned == true); // need airports player owns
        // Random.Range with integer bounds excludes the upper bound, so the index stays in range
        // while the list has at least one airport, which AreConditionsMet checks. An empty list
        // would make this indexing throw.
        airport = airports[Random.Range(0, airports.Count)];
        // Inventory airplanes are string ids, and the same id later keys both the airplane name
        // text and the store price lookup.
        airplane = AMCore.Instance.inventoryData.Airplanes[Random.Range(0, AMCore.Instance.inventoryData.Airplanes.Count)];

		DalneRix.Instance.simpleAudioManager.Play(AudioClipID.SFX, "Notification", 1f, false, 0f, 1f, false);
    }

    public bool AreConditionsMet() {
        bool inProperYear = AMCore.Instance.objectiveManager.getCurrentObjective().year > 1929;
        bool hasPlanes = AMCore.Instance.inventoryData.Airplanes.Count > 0;
        bool hasCity = AMCore.Instance.worldData.airports.Exists(a => a.Owned == true); // need airports player owns
        return inProperYear && hasPlanes && hasCity;
    }

    public int Probability {
        get { return 5; }
    }

    public string Title {
        get { return DictionaryDeserializer.GetText("EventTitle_Airshow"); }
    }

    public string Description {
        get {
            DictionaryTextVariable[] textVariables = new DictionaryTextVariable[] {
                new DictionaryTextVariable("City", DictionaryDeserializer.GetText("AirportCityName_" + airport.Key)),
                new DictionaryTextVariable("Airplane", DictionaryDeserializer.GetText("AirplaneName_"+airplane))
            };

            return DictionaryDeserializer.GetDynamicText("EventDescription_Airshow", textVariables);
        }
    }

    public IEnumerable<BaseEventSolution> Solutions {
        get {
            // A new list and new solution objects are built on every read, so the Give reward is
            // recomputed from current store data each time.
            return new List<BaseEventSolution>() {
                new AirshowSolutionGive(airport, airplane),
                new AirshowSolutionDontGive(airport)
            };
        }
    }

    public Vector3 WorldPosition {
        get {
            return airport.WorldPosition;
        }
    }
}

public class AirshowSolutionDontGive : BaseEventSolution {
    public AirshowSolutionDontGive(AirportWO airport) {
        Effects.Add(new HappinessEffect(airport, -10));
    }
    public override string DictionaryKey { get { return "Airshow_DontGive"; } }
}

public class AirshowSolutionGive : BaseEventSolution {
    public AirshowSolutionGive(AirportWO airport, string plane) {
        Effects.Add(new RemovePlaneEffect(airport, plane));

        AEStoreItem item = AMCore.Instance.store.library.GetAssetByStoreId(plane);
        // The reward is 120% of the store price, rounded down to a multiple of 50. A price of 1030
        // gives 1236, then 24 * 50 = 1200. The amount is positive, so the player gains money in
        // exchange for the plane.
        float cost = item.SoftCurrencyPrice * 1.2f;
        int finalAmount = Mathf.FloorToInt(cost / 50) * 50;

        Effects.Add(new MoneyEffect(airport, finalAmount));
    }
    public override string DictionaryKey { get { return "Airshow_Give"; } }
}
