using UnityEngine;
using BRAROZA;
using System.Collections.Generic;
using JalteVex.Garvavik;

/// <summary>
/// Keeps a per-airplane record of flights. While entries come only through CreateNewFlight, each
/// airplane has at most one open entry in currentFlights, and closed entries are appended to
/// historyFlights as they close, so the end of each list holds the newest flights.
/// </summary>
public class HistoryManager : MonoBehaviour
{
    /// <summary>
    /// When false, every data-entry method returns before touching historyData, so nothing is
    /// recorded. The retrieval methods still read whatever is already stored.
    /// </summary>
    public bool keepHistory = false;

    /// <summary>
    /// Replaced as a whole by Start and by SetHistoryData; all entries and lookups act on whichever
    /// instance is held here at the time.
    /// </summary>
    public HistorySaveData historyData; 

    void Start()
    {
        // Unity runs Start before the first Update, so if SetHistoryData is called before Start
        // runs, the loaded data is overwritten by this empty instance.
        historyData = new HistorySaveData();
    }

    void Update()
    {
        
    }


    //-----SAVE STUFF----

    public bool SetHistoryData(HistorySaveData savedHistory)
    {
        // The loaded object itself is kept, not copied, so later changes made here also show up in
        // the caller's reference.
        historyData = savedHistory;

        // Saved data may come back without these lists; empty lists are put in so that Find, Add
        // and Count below never meet null.
        if (historyData.currentFlights == null)
            historyData.currentFlights = new List<FlightData>();
        if (historyData.historyFlights == null)
            historyData.historyFlights = new List<FlightData>();

        // The unhappy-passenger totals always start from an empty table on load, whatever the
        // saved data held.
        historyData.unhappyPassengersByConnectionTable = new Dictionary<string, int>();

        return true;
    }

    public HistorySaveData SaveDataWithOnlyCurrentFlights()
    {
        HistorySaveData savedata = new HistorySaveData();
        // The returned object shares this same list with historyData. Its historyFlights and table
        // are the empty ones from the field initializers.
        savedata.currentFlights = historyData.currentFlights;

        return savedata;
    }


    //-------DATA ENTRY------

    public void CreateNewFlight(AirplaneWO plane)
    {
        //Check, if we wanna save the History
        if (!keepHistory)
            return;

        //Check if there is a plane already in historyData.currentFlights, and move it to the other list
        FlightData previousFlight = historyData.currentFlights.Find(item => item.airplaneId == plane.ID);
        // Find returns the first match, so this closes the airplane's open flight before a new one
        // is opened for it.
        if (previousFlight != null)
        {
            // Uses the same key format as PassengerLeaving, so costs logged for a route meet the
            // flight that closes on it. For example, start "A" and destination "B" give "A_B".
            string connectionKey = previousFlight.startAirport + "_" + previousFlight.destinationAirport;

            // Example: PassengerLeaving adds 30 and then 20 on "A_B", so the table holds 50.
            // Closing an A→B flight here copies 50 into leavingPassengersCost and sets the entry
            // back to 0, so the next flight on that route counts afresh. With no entry, the field
            // keeps its existing value.
            if (historyData.unhappyPassengersByConnectionTable.ContainsKey(connectionKey))
            {
                previousFlight.leavingPassengersCost = historyData.unhappyPassengersByConnectionTable[connectionKey];
                historyData.unhappyPassengersByConnectionTable[connectionKey] = 0;
            }

            // Adding to the end keeps historyFlights ordered by closing time, which the backward
            // walks in the retrieval methods rely on for newest-first results.
            historyData.historyFlights.Add(previousFlight);
            historyData.currentFlights.Remove(previousFlight);
        }
        


        //Create a new flight
        FlightData newFlight = new FlightData();

        // Route, passenger count and key are read from the airplane as it stands at this call, and
        // the departure time from the global game clock.
        newFlight.airplaneId = plane.ID;
        newFlight.airplaneKey = plane.mySharedInfo.Key;
        newFlight.startAirport = plane.CurrentConnection.StartKey;
        newFlight.destinationAirport = plane.CurrentConnection.DestinationKey;
        newFlight.amountOfPassengers = plane.airplanePassengers.GetPassengerUnits();
        newFlight.departureTime = GameTime.GlobalGameTime;

        // Appended at the end so the newest open flight is last in currentFlights.
        historyData.currentFlights.Add(newFlight);
    }

    //FOR DEBUGGING
    private void DebugLastFlight(FlightData planeFlightData)
    {
        // Builds one multi-line message listing every stored field of a flight and sends it
        // through Log.Do at message priority.
        string debugdata = "previous flight: \n";
        debugdata += "planeFlightData.airplaneId: " + planeFlightData.airplaneId + "\n";
        debugdata += "planeFlightData.airplaneKey: " + planeFlightData.airplaneKey + "\n";
        debugdata += "planeFlightData.departureTime: " + planeFlightData.departureTime + "\n";
        debugdata += "planeFlightData.startAirport: " + planeFlightData.startAirport + "\n";
        debugdata += "planeFlightData.destinationAirport: " + planeFlightData.destinationAirport + "\n";
        debugdata += "planeFlightData.amountOfPassengers: " + planeFlightData.amountOfPassengers + "\n";
        debugdata += "planeFlightData.income: " + planeFlightData.income + "\n";
        debugdata += "planeFlightData.fuelCost: " + planeFlightData.fuelCost + "\n";
        debugdata += "planeFlightData.maintenanceCost: " + planeFlightData.maintenanceCost + "\n";
        debugdata += "planeFlightData.penaltyCost: " + planeFlightData.penaltyCost + "\n";
        debugdata += "planeFlightData.leavingPassengers: " + planeFlightData.leavingPassengersCost;
        Log.Do(DebugPriority.Message, debugdata, null);
    }

    public void ReceivedIncome(int id, int income)
    {
        //Check, if we wanna save the History
        if (!keepHistory)
            return;

        // Only this airplane's open flight is updated. If CreateNewFlight has already moved it to
        // historyFlights, or none exists, the value is dropped.
        FlightData currentFlight = historyData.currentFlights.Find(item => item.airplaneId == id);
        if (currentFlight != null)
        {
            // Overwrites rather than adds, so a second income for the same flight replaces the
            // first. Maintenance and fuel below behave the same way.
            currentFlight.income = income;
        }
    }

    public void PaidMaintenance(int id, int maintenanceExpanse)
    {
        //Check, if we wanna save the History
        if (!keepHistory)
            return;

        FlightData currentFlight = historyData.currentFlights.Find(item => item.airplaneId == id);
        if (currentFlight != null)
        {
            currentFlight.maintenanceCost = maintenanceExpanse;
        }
    }

    public void PaidFuel(int id, int fuelExpanse)
    {
        //Check, if we wanna save the History
        if (!keepHistory)
            return;

        FlightData currentFlight = historyData.currentFlights.Find(item => item.airplaneId == id);
        if (currentFlight != null)
        {
            currentFlight.fuelCost = fuelExpanse;
        }
    }

    public void PaidPenalty(int id, int penaltyExpanse)
    {
        //Check, if we wanna save the History
        if (!keepHistory)
            return;

        FlightData currentFlight = historyData.currentFlights.Find(item => item.airplaneId == id);
        if (currentFlight != null)
        {
            // Unlike income, maintenance and fuel, penalties add up. For example, 40 then 15 leave
            // penaltyCost at 55 on the same open flight.
            currentFlight.penaltyCost += penaltyExpanse;
        }
    }

    public void PassengerLeaving(string startKey, string destinationKey, int leavingCost, float amountOfPassengers)
    {
        //Check, if we wanna save the History
        if (!keepHistory)
            return;

        // Costs are kept per route rather than per airplane. They stay in the table until
        // CreateNewFlight closes a flight on this route.
        string connectionKey = startKey + "_" + destinationKey;

        // A route seen for the first time gets an entry holding this cost, and later calls add to
        // it.
        if (historyData.unhappyPassengersByConnectionTable.ContainsKey(connectionKey))
        {
            historyData.unhappyPassengersByConnectionTable[connectionKey] += leavingCost;
        }
        else
        {
            historyData.unhappyPassengersByConnectionTable.Add(connectionKey, leavingCost);
        }

    }


    //------RETRIEVING DATA --------

    public List<FlightData> GetHistoryByPlaneKey(string key, int numberOfEntries = 10)
    {
        // Results run newest first: open flights, then history from the end backwards, at most
        // numberOfEntries (above 0) in all. A negative value throws from the List constructor.
        List<FlightData> listOfFlights = new List<FlightData>(numberOfEntries);

        // Starting at Count and pre-decrementing visits Count-1 down to 0, so the newest open
        // flights come first. An empty list skips the loop.
        int index = historyData.currentFlights.Count;
        while(--index > -1)
        {
            if(historyData.currentFlights[index].airplaneKey == key)
            {
                listOfFlights.Add(historyData.currentFlights[index]);

                // Stopping the first loop at the limit leaves the count equal to numberOfEntries,
                // which makes the second loop's condition false at once.
                if(listOfFlights.Count == numberOfEntries)
                {
                    break;
                }
            }
        }

        // Example with limit 3: two matching open flights fill two slots, so only the newest
        // matching entry of historyFlights is added before the break.
        index = historyData.historyFlights.Count;
        while (--index > -1 && listOfFlights.Count < numberOfEntries)
        {
            if (historyData.historyFlights[index].airplaneKey == key)
            {
                listOfFlights.Add(historyData.historyFlights[index]);

                if (listOfFlights.Count == numberOfEntries)
                {
                    break;
                }
            }
        }

        return listOfFlights;
    }

    /// <summary>
    /// Walks the lists the same way as GetHistoryByPlaneKey but matches on the numeric ID that
    /// CreateNewFlight copies from plane.ID.
    /// </summary>
    public List<FlightData> GetHistoryByPlaneId(int key, int numberOfEntries = 10)
    {
        List<FlightData> listOfFlights = new List<FlightData>(numberOfEntries);

        int index = historyData.currentFlights.Count;
        while (--index > -1)
        {
            if (historyData.currentFlights[index].airplaneId == key)
            {
                listOfFlights.Add(historyData.currentFlights[index]);

                if (listOfFlights.Count == numberOfEntries)
                {
                    break;
                }
            }
        }

        index = historyData.historyFlights.Count;
        while (--index > -1 && listOfFlights.Count < numberOfEntries)
        {
            if (historyData.historyFlights[index].airplaneId == key)
            {
                listOfFlights.Add(historyData.historyFlights[index]);

                if (listOfFlights.Count == numberOfEntries)
                {
                    break;
                }
            }
        }

        return listOfFlights;
    }


    /// <summary>
    /// Uses the same newest-first walk and limit, matching flights that left from the given airport
    /// key.
    /// </summary>
    public List<FlightData> GetHistoryByStartAirport(string key, int numberOfEntries = 10)
    {
        List<FlightData> listOfFlights = new List<FlightData>(numberOfEntries);

        int index = historyData.currentFlights.Count;
        while (--index > -1)
        {
            if (historyData.currentFlights[index].startAirport == key)
            {
                listOfFlights.Add(historyData.currentFlights[index]);

                if (listOfFlights.Count == numberOfEntries)
                {
                    break;
                }
            }
        }

        index = historyData.historyFlights.Count;
        while (--index > -1 && listOfFlights.Count < numberOfEntries)
        {
            if (historyData.historyFlights[index].startAirport == key)
            {
                listOfFlights.Add(historyData.historyFlights[index]);

                if (listOfFlights.Count == numberOfEntries)
                {
                    break;
                }
            }
        }

        return listOfFlights;
    }

    /// <summary>
    /// Uses the same newest-first walk and limit, matching flights headed to the given airport key.
    /// </summary>
    public List<FlightData> GetHistoryByDestinationAirport(string key, int numberOfEntries = 10)
    {
        List<FlightData> listOfFlights = new List<FlightData>(numberOfEntries);

        int index = historyData.currentFlights.Count;
        while (--index > -1)
        {
            if (historyData.currentFlights[index].destinationAirport == key)
            {
                listOfFlights.Add(historyData.currentFlights[index]);

                if (listOfFlights.Count == numberOfEntries)
                {
                    break;
                }
            }
        }

        index = historyData.historyFlights.Count;
        while (--index > -1 && listOfFlights.Count < numberOfEntries)
        {
            if (historyData.historyFlights[index].destinationAirport == key)
            {
                listOfFlights.Add(historyData.historyFlights[index]);

                if (listOfFlights.Count == numberOfEntries)
                {
                    break;
                }
            }
        }

        return listOfFlights;
    }

    public List<FlightData> GetHistoryByConnection(string startKey, string destinationKey, int numberOfEntries = 10)
    {
        List<FlightData> listOfFlights = new List<FlightData>(numberOfEntries);

        int index = historyData.currentFlights.Count;
        while (--index > -1)
        {
            // Both ends must match, so a flight from B to A is not returned when asking for A to
            // B.
            if (historyData.currentFlights[index].startAirport == startKey &&
                historyData.currentFlights[index].destinationAirport == destinationKey)
            {
                listOfFlights.Add(historyData.currentFlights[index]);

                if (listOfFlights.Count == numberOfEntries)
                {
                    break;
                }
            }
        }

        index = historyData.historyFlights.Count;
        while (--index > -1 && listOfFlights.Count < numberOfEntries)
        {
            if (historyData.historyFlights[index].startAirport == startKey &&
                historyData.historyFlights[index].destinationAirport == destinationKey)

            {
                listOfFlights.Add(historyData.historyFlights[index]);

                if (listOfFlights.Count == numberOfEntries)
                {
                    break;
                }
            }
        }

        return listOfFlights;
    }

    /// <summary>
    /// Matches on airplaneId in the same way as GetHistoryByPlaneId, with the same order and limit.
    /// </summary>
    public List<FlightData> GetHistoryByAirplaneId(int id, int numberOfEntries = 10)
    {
        List<FlightData> listOfFlights = new List<FlightData>(numberOfEntries);

        int index = historyData.currentFlights.Count;
        while (--index > -1)
        {
            if (historyData.currentFlights[index].airplaneId == id)
            {
                listOfFlights.Add(historyData.currentFlights[index]);

                if (listOfFlights.Count == numberOfEntries)
                {
                    break;
                }
            }
        }

        index = historyData.historyFlights.Count;
        while (--index > -1 && listOfFlights.Count < numberOfEntries)
        {
            if (historyData.historyFlights[index].airplaneId == id)
            {
                listOfFlights.Add(historyData.historyFlights[index]);

                if (listOfFlights.Count == numberOfEntries)
                {
                    break;
                }
            }
        }

        return listOfFlights;
    }

}

/// <summary>
/// Holds all the state HistoryManager reads and writes. A fresh instance starts with two empty
/// lists and an empty table.
/// </summary>
[Savable]
public class HistorySaveData
{
    /// <summary>
    /// Flights still open, oldest first, with at most one per airplane while they are added only by
    /// CreateNewFlight.
    /// </summary>
    [Savable] public List<FlightData> currentFlights = new List<FlightData>();
    /// <summary>
    /// Closed flights in the order they were closed; nothing in this class ever removes them.
    /// </summary>
    [Savable] public List<FlightData> historyFlights = new List<FlightData>();
    /// <summary>
    /// Maps a route key "start_destination" to the leaving cost summed since the last flight on
    /// that route was closed. It is replaced with an empty table on every SetHistoryData.
    /// </summary>
    [Savable] public Dictionary<string, int> unhappyPassengersByConnectionTable = new Dictionary<string, int>(); 
}
