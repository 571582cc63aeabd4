using System;
using System.Collections.Generic;
using System.Collections;
using DictonaryExtensions;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Builds the per-airplane, per-airport and per-route rows for the stats screens from recent flight
/// history. Cost fields come out negative so that profit is income plus the sum of the costs.
/// </summary>
public class StatsHelper
{
    /// <summary>
    /// Builds one airplane row at once, without waiting for a frame. Its fields must stay in step
    /// with the coroutine version below so a refreshed row matches a listed one.
    /// </summary>
    public static StatsAirplanesData GetAirplaneData(AirplaneWO airplane, int historyCount)
    {
        List<FlightData> history = AMCore.Instance.historyManager.GetHistoryByPlaneId(airplane.ID, historyCount);

        AverageFlightData averageData;
        //If the plane hasn't flown any flights yet, append the data with blank numbers so the player can see all planes.
        if (history == null || history.Count == 0)
        {
            averageData = new AverageFlightData();
        }
        else
        {
            // Passing true also averages occupancy, which needs a capacity lookup per flight.
            averageData = GetAveragesFromFlightData(history, true);
        }

        var airplaneStatsData = new StatsAirplanesData();
        airplaneStatsData.planeId = airplane.ID;
        airplaneStatsData.planeName = DictionaryDeserializer.GetText("AirplaneName_" + airplane.Key, true);
        // A plane with no destinations gets an empty start airport. The route rows skip such planes,
        // but this one does not.
        airplaneStatsData.startAirport = airplane.DestinationKeys.Count > 0 ? airplane.DestinationKeys[0] : string.Empty;
        airplaneStatsData.route = airplane.DestinationKeys;
        // Occupancy is a 0..1 ratio shown as a whole percent, for example 0.734 becomes 73.
        airplaneStatsData.occupancy = Mathf.RoundToInt(averageData.occupancy * 100f);
        airplaneStatsData.income = Mathf.RoundToInt(averageData.income);
        // Costs are stored negated so that the sums below subtract them. For example, income 500
        // with fuel 120, repairs 30 and delays 10 gives a profit of 500 - 160 = 340.
        airplaneStatsData.fuelCost = -Mathf.RoundToInt(averageData.fuelCost);
        airplaneStatsData.repairsCost = -Mathf.RoundToInt(averageData.maintenanceCost);
        airplaneStatsData.delaysCost = -Mathf.RoundToInt(averageData.penaltyCost);
        airplaneStatsData.profit = airplaneStatsData.income +
                                  (airplaneStatsData.fuelCost + airplaneStatsData.repairsCost +
                                   airplaneStatsData.delaysCost);

        return airplaneStatsData;
    }

    /// <summary>
    /// Runs as a Unity coroutine and hands over the finished list through the callback only after
    /// every plane is processed and the list is sorted. The callback is never invoked if the
    /// coroutine is stopped early.
    /// </summary>
    public static IEnumerator GetAirplaneData(System.Action<List<StatsAirplanesData>> callback, int historyCount, string sortingTag = "Type", bool reverseSort = false)
    {
        //List containing all current airplanes
        List<AirplaneWO> currentAirplanes = AMCore.Instance.worldData.airplanes;

        var airplanesData = new List<StatsAirplanesData>();

        //Loop for each plane
        foreach (var planeWO in currentAirplanes)
        {
            List<FlightData> history = AMCore.Instance.historyManager.GetHistoryByPlaneId(planeWO.ID, historyCount);

            AverageFlightData averageData;
            //If the plane hasn't flown any flights yet, append the data with blank numbers so the player can see all planes.
            if (history == null || history.Count == 0)
            {
                averageData = new AverageFlightData();
            }
            else
            {
                averageData = GetAveragesFromFlightData(history, true);
            }

            var airplaneStatsData = new StatsAirplanesData();
            airplaneStatsData.planeId = planeWO.ID;
            airplaneStatsData.planeName =
                DictionaryDeserializer.GetText("AirplaneName_" + planeWO.Key, true);
            airplaneStatsData.startAirport = planeWO.DestinationKeys.Count > 0 ? planeWO.DestinationKeys[0] : string.Empty;
            airplaneStatsData.route = planeWO.DestinationKeys;
            airplaneStatsData.occupancy = Mathf.RoundToInt(averageData.occupancy * 100f);
            airplaneStatsData.income = Mathf.RoundToInt(averageData.income);
            airplaneStatsData.fuelCost = -Mathf.RoundToInt(averageData.fuelCost);
            airplaneStatsData.repairsCost = -Mathf.RoundToInt(averageData.maintenanceCost);
            airplaneStatsData.delaysCost = -Mathf.RoundToInt(averageData.penaltyCost);
            airplaneStatsData.profit = airplaneStatsData.income +
                                       (airplaneStatsData.fuelCost + airplaneStatsData.repairsCost +
                                        airplaneStatsData.delaysCost);

            airplanesData.Add(airplaneStatsData);

            //Yield return null here so that the loop iterations are executred one per frame. 
            //This is necessary to maintain performace as with many planes the GetAverage continiously uses the same expensive loop.
            yield return null;
        }
        // Sorting has to wait until the last row is added, because rows arrive over several
        // frames.
        StatsSorter.HandleAirplaneSorting(sortingTag, ref airplanesData, reverseSort);
        callback(airplanesData);

    }

    /// <summary>
    /// Lists only owned airports. Occupancy is not requested here, so it stays 0 and the row has no
    /// occupancy field.
    /// </summary>
    public static IEnumerator GetAirportData(System.Action<List<StatsAirportData>> callback, int historyCount, string sortingTag = "Airport", bool reverseSort = false)
    {
        //List containing all current airports (owned)
        List<AirportWO> currentAirports =
            AMCore.Instance.worldData.airports.FindAll(item => { return item.Owned == true; });

        var airportData = new List<StatsAirportData>();

        //Loop for each airport.
        foreach (var airportWO in currentAirports)
        {
            List<FlightData> history = AMCore.Instance.historyManager.GetHistoryByStartAirport(airportWO.Key, historyCount);

            AverageFlightData averageData;
            //If the airport hasn't had a flight leaving from it yet just append with blank numbers.
            if (history == null || history.Count == 0)
            {
                averageData= new AverageFlightData();
            }
            else
            {
                // Averages by start airport, so they cover only flights leaving this airport.
                averageData = GetAveragesFromFlightData(history);
            }

            int usedGates = 0; 
            int totalGates = 0;
            // The out values replace the zero starting values above.
            GameStatsHelper.GetCurrent_AirportAvailableGates(airportWO, out usedGates, out totalGates);
            var airportStatsData = new StatsAirportData();
            airportStatsData.name = airportWO.FullName;
            airportStatsData.key = airportWO.Key;
            airportStatsData.usedGates = usedGates;
            airportStatsData.totalGates = totalGates;
            airportStatsData.waitingPassengers = GameStatsHelper.GetCurrent_AirportTotalPassengerUnits(airportWO);
            airportStatsData.popularity = GameStatsHelper.GetCurrent_AirportPopularitySlots(airportWO);
            airportStatsData.landingCapacity = GameStatsHelper.GetCurrent_AirportLandingCapacity(airportWO);
            airportStatsData.luxury = GameStatsHelper.GetCurrent_AirportLuxuryBuff(airportWO);
            airportStatsData.income = Mathf.RoundToInt(averageData.income);
            airportStatsData.repairCost = -Mathf.RoundToInt(averageData.maintenanceCost);
            airportStatsData.delayCost = -Mathf.RoundToInt(averageData.penaltyCost);
            airportStatsData.compensationCost = -Mathf.RoundToInt(averageData.leavingPassengersCost);
            airportStatsData.fuelCost = -Mathf.RoundToInt(averageData.fuelCost);
            // Unlike the airplane rows, airport and route profit also subtracts compensation for
            // passengers who left.
            airportStatsData.profit = airportStatsData.income + (airportStatsData.repairCost + airportStatsData.fuelCost +
                                                                 airportStatsData.delayCost + airportStatsData.compensationCost);

            airportData.Add(airportStatsData);
            //Yield return null here so that the loop iterations are executred one per frame. 
            //This is necessary to maintain performace as with many airports the GetAverage continiously uses the same expensive loop.
            yield return null;
        }
        StatsSorter.HandleAirportSorting(sortingTag, ref airportData, reverseSort);
        callback(airportData);
    }

    /// <summary>
    /// Yields only for connections that have planes on them. Skipped connections do not wait a
    /// frame, although their history is still fetched and averaged first.
    /// </summary>
    public static IEnumerator GetRouteData(System.Action<List<StatsRouteData>> callback, int historyCount, string sortingTag = "Connection", bool reverseSort = false)
    {
        var routeData = new List<StatsRouteData>();
        //Dictionary containing the number of planes using a certain route.
        Dictionary<string, int> numberOfPlanesByConnection = GetNumberOfPlanesByConnection();

        //List of all current connections in the game.
        List<ConnectionData> allConnections = AMCore.Instance.worldData.GetAllConnections();

        foreach (var connection in allConnections)
        {
            //List of previous flights associated with the current connection, within the history count.
            List<FlightData> history = AMCore.Instance.historyManager.GetHistoryByConnection(connection.StartKey, connection.DestinationKey, historyCount);

            AverageFlightData averageData;
            //If the connection hasn't been flown yet just append with blank numbers.
            if (history == null || history.Count == 0)     
            {   
                averageData = new AverageFlightData();
            }
            else
            {
                //Get averages from recent flights on this connection.
                averageData = GetAveragesFromFlightData(history, true);
            }

            //Dictionaries are symmetrical, a key for "Paris - London" is the same as a key for "London - Paris".
            string dictonaryKey = ConvertConnectionToDictonaryKey(connection.StartKey, connection.DestinationKey);

            //If no dictionary key containing the current connection's data is found then this route is not being flown by any planes. Skip this route.
            if (!numberOfPlanesByConnection.ContainsKey(dictonaryKey))
            {
                // Connections that no plane currently flies are left out of the list even if they
                // have history.
                continue;
            }

            //Unwrap the number of planes from the dictionary.
            int numberOfPlanes = numberOfPlanesByConnection[dictonaryKey];

            var routeStatsData = new StatsRouteData();
            routeStatsData.startAirport = connection.StartKey;
            routeStatsData.endAirport = connection.DestinationKey;
            routeStatsData.numberOfPlanes = numberOfPlanes;
            routeStatsData.occupancy = Mathf.RoundToInt(averageData.occupancy * 100f);
            routeStatsData.income = Mathf.RoundToInt(averageData.income);
            routeStatsData.fuelCost = -Mathf.RoundToInt(averageData.fuelCost);
            routeStatsData.repairsCost = -Mathf.RoundToInt(averageData.maintenanceCost);
            routeStatsData.delaysCost = -Mathf.RoundToInt(averageData.penaltyCost);
            routeStatsData.compensationCost = -Mathf.RoundToInt(averageData.leavingPassengersCost);
            routeStatsData.profit = routeStatsData.income + (routeStatsData.fuelCost + routeStatsData.repairsCost +
                                    routeStatsData.delaysCost + routeStatsData.compensationCost);

            routeData.Add(routeStatsData);

            //Yield return null here so that the loop iterations are executred one per frame. 
            //This is necessary to maintain performace as with many connections the Flight History continiously uses the same expensive loop.
            yield return null;
        }

        StatsSorter.HandleRouteSorting(sortingTag, ref routeData, reverseSort);
        callback(routeData);
    }

    /// <summary>
    /// Returns plain means over the flights in the list. The caller must not pass an empty list,
    /// since N would then be 0 and every field would divide by zero.
    /// </summary>
    private static AverageFlightData GetAveragesFromFlightData(List<FlightData> history, bool needOccupancy = false)
    {
        AverageFlightData averageFlightData = new AverageFlightData();
        float N = history.Count;
        foreach (FlightData fd in history)
        {
            averageFlightData.amountOfPassengers += fd.amountOfPassengers;
            averageFlightData.income += fd.income;
            averageFlightData.fuelCost += fd.fuelCost;
            averageFlightData.maintenanceCost += fd.maintenanceCost;
            averageFlightData.penaltyCost += fd.penaltyCost;
            averageFlightData.leavingPassengersCost += fd.leavingPassengersCost;
            if (needOccupancy)
            {
                AirplaneSharedInfo info = AMCore.Instance.libraries.sharedInfo.AirplanesSharedInfo.Find(
                                                  item => { return item.Key == fd.airplaneKey; });
                // A flight whose airplane type is no longer found still counts in N. It only adds
                // nothing to occupancy, so the average occupancy drops. For example, 3 flights at
                // 0.9 and 1 unknown flight give 2.7 / 4 = 0.675.
                if (info == null) continue;//If the airplane no longer exists, skip it.
                // Capacity is the per-type seat count looked up by the flight's airplane key. A
                // capacity of 0 would produce infinity or NaN.
                averageFlightData.occupancy += (float)fd.amountOfPassengers / (float)info.Capacity;
            }

        }
        averageFlightData.amountOfPassengers = averageFlightData.amountOfPassengers / N;
        averageFlightData.income = averageFlightData.income / N;
        averageFlightData.fuelCost = averageFlightData.fuelCost / N;
        averageFlightData.maintenanceCost = averageFlightData.maintenanceCost / N;
        averageFlightData.penaltyCost = averageFlightData.penaltyCost / N;
        averageFlightData.leavingPassengersCost = averageFlightData.leavingPassengersCost / N;
        averageFlightData.occupancy = averageFlightData.occupancy / N;
        return averageFlightData;
    }

    /// <summary>
    /// Depends on direction: "A - B" and "B - A" are different keys. Symmetry comes from the caller
    /// adding both.
    /// </summary>
    private static string ConvertConnectionToDictonaryKey(string start, string end)
    {
        return start + " - " + end;
    }

    //Find the number of planes using each connection
    private static Dictionary<string, int> GetNumberOfPlanesByConnection()
    {
        //Instantiate the Dictionary.
        //Dictionaries are symmetrical, a key for "Paris - London" is the same as a key for "London - Paris".
        var numberOfPlanesByConnection = new Dictionary<string, int>();

        //List of all current airplanes.
        List<AirplaneWO> currentAirplanes = AMCore.Instance.worldData.airplanes;

        // A plane counts once per leg, in both directions. A plane that flies the same leg twice
        // in its list is counted twice for it.
        foreach (var airplaneWO in currentAirplanes)
        {
            //Each airplane only has one connection, so if the plane has no destinations, it must be a spawning/despawning plane. Skip.
            if (airplaneWO.DestinationKeys.Count <= 1)
            {
                // With fewer than two destinations there is no leg to count.
                continue;
            }

            //If destinationkeys > 1 then the plane is flying a route.
            for (int i = 0, n = airplaneWO.DestinationKeys.Count - 1; i < n; i++)
            {
                string start = airplaneWO.DestinationKeys[i];
                string end = airplaneWO.DestinationKeys[i + 1];
                //Dictionary key used for checking if the dictionary already contains this connection.
                string dictonaryKeyRightToLeft = ConvertConnectionToDictonaryKey(start, end);
                //Mirrored version of the above, used for filling the Dictionary with keys that need pair.
                string dictonaryKeyLeftToRight = ConvertConnectionToDictonaryKey(end, start);
                //The above two keys are for airplanes flying the same route, but the route is reversed for one of them.

                //Check if the Dictionary already contains the current connection with it's pair.
                if (numberOfPlanesByConnection.ContainsKey(dictonaryKeyRightToLeft))
                {
                    //Increase the number of airplanes by one
                    numberOfPlanesByConnection[dictonaryKeyRightToLeft] += 1;
                }
                else
                {
                    //Add the dictionary key.
                    numberOfPlanesByConnection.Add(dictonaryKeyRightToLeft, 1);
                }

                //Check if the Dictionary contains the current connection's pair.
                if (numberOfPlanesByConnection.ContainsKey(dictonaryKeyLeftToRight))
                {
                    //Increase the number of airplanes on both the mirrored connections by one
                    numberOfPlanesByConnection[dictonaryKeyLeftToRight] += 1;
                }
                else
                {
                    //Add the dictionary key.
                    numberOfPlanesByConnection.Add(dictonaryKeyLeftToRight, 1);
                }
            }
        }
        return numberOfPlanesByConnection;
    }

    /// <summary>
    /// Joins the destinations with " - ", for example [A, B, C] gives "A - B - C". An empty list
    /// gives an empty string.
    /// </summary>
    public static string CreateRouteString(List<string> destinations)
    {
        string route = string.Empty;

        for (int i = 0; i < destinations.Count; i++)
        {
            route += destinations[i];
            if (i != destinations.Count - 1) route += " - ";
        }

        return route;
    }
}
