/*
 * Turns a player objective type and a loosely typed parameter array into a progress value for that
 * objective. One switch picks the branch. Most branches read an optional target from the
 * parameters, count matching game state through ObjectiveHelper, GameStatsHelper or the AMCore
 * singleton, and divide that count by the target. Yes/no objectives give exactly 1 or 0. Parameter
 * positions and boxed types differ per case, so each caller must put every value at the index and
 * with the exact type that branch casts to. Most ratio branches are not clamped, so a count above
 * its target yields a value above 1.
 */
using System;
using System.Linq;
using UnityEngine;

public static class ObjectiveInterpreter {

    /// <summary>
    /// Direct casts such as (int)objParams[1] unbox, so a boxed long or float at that index throws
    /// InvalidCastException rather than converting.
    /// </summary>
    public static float objectiveAchieved(PlayerObjectiveType obj, object[] objParams)
    {
        // ret_o is returned only by branches that break; branches that return directly skip it.
        // itemsMax defaults to 1, so an omitted target makes the result the raw count, e.g. 3
        // matching airports give 3.
        float ret_o = 0;
        int itemsCounts = 0;
        int itemsMax = 1;
        string myString = string.Empty;
        switch (obj)
        {
            case PlayerObjectiveType.hasAirport:
                // The airport key comes from objParams[0]; any non-null match counts as complete.
                if (ObjectiveHelper.GetAirport((string)objParams[0], true) != null)
                {
                    ret_o = 1;
                }else{
                    ret_o = 0;
                }
                break;
            // objParams[0] is the luxury threshold (boxed float) and objParams[1] the target
            // count; e.g. 2 matching airports with target 4 give 0.5.
            case PlayerObjectiveType.hasAirportByLuxury:
                float luxury = 0;

                if (objParams.Length > 0)
                {
                    luxury = (float)objParams[0];
                }
                if (objParams.Length > 1)
                {
                    itemsMax = (int)objParams[1];
                }
                itemsCounts = GameStatsHelper.GetCurrent_AirportsByHappinessBuff(luxury).Length;

                ret_o = (float)itemsCounts / (float)itemsMax;
                break;
            // Unlike the luxury case, the target is at index 0 and the happiness level is at index
            // 1, as a boxed int converted to the enum; the level defaults to happy.
            case PlayerObjectiveType.hasAirportByHappyness:
                HappinessClassification happy = HappinessClassification.happy;
                if (objParams.Length > 0) {
                    itemsMax = (int)objParams[0];
                }
                if (objParams.Length > 1)
                {
                    happy = (HappinessClassification)(int)objParams[1];
                }
                itemsCounts = GameStatsHelper.GetCurrent_AirportByHappiness(happy).Length;
                ret_o = (float)itemsCounts / (float)itemsMax;
                break;
            case PlayerObjectiveType.hasAirportTotal:
                if (objParams.Length > 0)
                {
                    itemsMax = (int)objParams[0];
                }
                // Divides the number of airports returned by GetAirport(true) by the target.
                ret_o = (float)ObjectiveHelper.GetAirport(true).Length / (float)itemsMax;
                break;
            // objParams[0] is the building types. The flag at index 2 decides what index 1 means:
            // with the flag false, index 1 is the target; with it true, index 1 becomes the number
            // passed to GetBuildings and the target becomes the total airport count.
            case PlayerObjectiveType.hasAirportWith:
                int airportCompNum = 1;
                bool changeAirportNum = false;
                if (objParams.Length > 2) {
                    changeAirportNum = (bool)objParams[2];
                }

                if (objParams.Length > 1 && changeAirportNum == false)
                {
                    itemsMax = (int)objParams[1];
                }
                else 
                {
                    if (changeAirportNum == true)
                    {
                        airportCompNum = (int)objParams[1];
                    }
                    // Reached when the flag is set or no target was given, so the result becomes a
                    // share of all airports; e.g. 2 qualifying airports out of 5 give 0.4.
                    itemsMax = ObjectiveHelper.GetAirport(true).Length;
                }

                AirportWO[] result;
                // GetBuildings fills result through its out parameter; only that array's length is
                // used.
                ObjectiveHelper.GetBuildings((AirportEntityType[])objParams[0], out result, airportCompNum);

                ret_o = (float)result.Length / (float)itemsMax;
                break;
            // objParams[0] is the building types, [1] the target, and the optional string at [2]
            // switches to the overload that also takes that string; entityCost holds the count of
            // buildings returned.
            case PlayerObjectiveType.hasBuilding:
                string entity = null;
                if (objParams.Length > 2)
                {
                    entity = (string)objParams[2];
                }
                int entityCost = 0;
                if (entity == null)
                {
                    entityCost = ObjectiveHelper.GetBuildings((AirportEntityType[])objParams[0]).Length;
                }
                else {
                    entityCost = ObjectiveHelper.GetBuildings(entity, (AirportEntityType[])objParams[0]).Length;
                }
               
                if (objParams.Length > 1)
                {
                    itemsMax = (int)objParams[1];
                }

                ret_o = (float)entityCost / (float)itemsMax;
                break;
            case PlayerObjectiveType.hasConnection:
                if (objParams.Length > 1)
                {
                    itemsMax = (int)objParams[1];
                }
                // The returned array length is halved with integer division before dividing by the
                // target at index 1, so 5 entries count as 2.
                itemsCounts = (ObjectiveHelper.GetConnections((ObjectiveConnectionsType)(int)objParams[0])).Length / 2;
                ret_o = (float)itemsCounts / (float)itemsMax;
                break;
            case PlayerObjectiveType.hasConnectionFrom:

                if (objParams.Length > 2)
                {
                    itemsMax = (int)objParams[2];
                }
                // objParams[0] is the connection type, [1] a string filter and [2] the target;
                // here the array length is used without halving.
                itemsCounts = (ObjectiveHelper.GetConnections((ObjectiveConnectionsType)(int)objParams[0], (string)objParams[1])).Length;
                ret_o = (float)itemsCounts / (float)itemsMax;
                break;
            case PlayerObjectiveType.hasConnectionFromTo:
                // This three-argument overload returns a bool, which maps straight to 1 or 0.
                if (ObjectiveHelper.GetConnections((ObjectiveConnectionsType)(int)objParams[0], (string)objParams[1], (string)objParams[2]))
                {
                    ret_o = 1;
                }else{
                    ret_o = 0;
                }
                break;
            case PlayerObjectiveType.tutorialProgress:
                float tutMax = 1;
                if (objParams.Length > 0f)
                {
                    // tutMax must be boxed as a float; completion is divided by it and clamped to
                    // 0..1, so completion 0.5 with tutMax 0.5 gives 1.
                    tutMax = (float)objParams[0];
                }
                return Mathf.Clamp01(AMCore.Instance.tutorialManager.CompletionPercentage() / tutMax);
            // Only objParams[1] is read, as the target; the query always asks for profitable
            // airplanes with the filter "all".
            case PlayerObjectiveType.hasPlaneByMoneyMaking:
                if (objParams.Length > 1)
                {
                    itemsMax = (int)objParams[1];
                }
                itemsCounts = ObjectiveHelper.GetAirplanesByStateAndMoneyMaking(MoneyMakingClassification.profitable, "all").Length;
                ret_o = (float)itemsCounts / (float)itemsMax;
                break;
      
            // objParams[0] is the airplane filter, [1] the target (default 1), [2] selects exact
            // matching, and [3] is the airborne flag passed to GetAirplanes, default true.
            case PlayerObjectiveType.hasPlane:
                if (objParams.Length > 0)
                {
                    myString = (string)objParams[0];
                }
                if (objParams.Length > 1)
                {
                    itemsMax = (int)objParams[1];
                }
                else
                {
                    itemsMax = 1;
                }
                bool matching = false;
                if (objParams.Length > 2)
                {
                    matching = (bool)objParams[2];
                }

                bool airborne = true;
                if (objParams.Length > 3)
                {
                    airborne = (bool)objParams[3];
                }
                // Matching mode rewards hitting the target exactly, whether the count is above or
                // below it: with target 4, a count of 6 gives 4/6 ≈ 0.67, 2 gives 0.5 and 4 gives
                // 1.
                if (matching)
                {
                    if (ObjectiveHelper.GetAirplanes(myString, airborne) > itemsMax)
                    {
                        ret_o = (float)itemsMax / (float)ObjectiveHelper.GetAirplanes(myString, airborne);
                    }
                    else if (ObjectiveHelper.GetAirplanes(myString, airborne) < itemsMax)
                    {
                        ret_o = (float)ObjectiveHelper.GetAirplanes(myString, airborne) / (float)itemsMax;
                    }
                    else {
                        ret_o = 1;
                    }
                }
                else {
                    // Without matching this is a plain ratio, so exceeding the target gives more
                    // than 1.
                    ret_o = (float)ObjectiveHelper.GetAirplanes(myString, airborne) / (float)itemsMax;
                }
                break;
            // A ceiling objective: it passes while the count (queried with airborne false) is at
            // most objParams[1]. With a limit of 3, a count of 3 gives 1 and a count of 4 gives 0.
            case PlayerObjectiveType.hasMaximumPlanes:

                if (objParams.Length > 0)
                {
                    myString = (string)objParams[0];
                }
                if (objParams.Length > 1)
                {
                    itemsMax = (int)objParams[1];
                }
                itemsCounts = ObjectiveHelper.GetAirplanes(myString, false);
                if (itemsCounts <= itemsMax)
                {
                    return 1f;
                }
                else
                {
                    return 0f;
                }
            case PlayerObjectiveType.hasZoomedIn:
                // A null array or null first entry accepts any airport view. Otherwise the current
                // airport's Key must equal objParams[0]; a non-null array therefore needs at least
                // one element.
                if (objParams == null || objParams[0] == null)
                {
                    if (AMCore.Instance.gameLayerManager.currentGameLayer == GameLayerType.airport)
                    {
                        ret_o = 1;
                    }
                    else {
                        ret_o = 0;
                    }
                    
                }else {
                    if (AMCore.Instance.gameLayerManager.currentGameLayer == GameLayerType.airport && AMCore.Instance.gameLayerManager.currentAirportWorldObject.Key == (string)objParams[0])
                    {
                        ret_o = 1;
                    }
                    else
                    {
                        ret_o = 0;
                    }
                }

                break;
            case PlayerObjectiveType.hasZoomedOut:
                // Complete only while the world layer is active.
                if (AMCore.Instance.gameLayerManager.currentGameLayer == GameLayerType.world)
                {
                    ret_o = 1;
                }
                else {
                    ret_o = 0;
                }
                break;
            case PlayerObjectiveType.hasCredits:
                if (objParams.Length > 0)
                {
                    itemsMax = (int)objParams[0];
                }
                // Current soft currency over the target at index 0.
                ret_o = (float)AMCore.Instance.inventoryData.SoftCurrency / (float)itemsMax;
                break;
            case PlayerObjectiveType.hasCreditsEarned:
                if (objParams.Length > 0)
                {
                    itemsMax = (int)objParams[0];
                }
                // Reads the earned-credits tally stored on the current objective rather than the
                // wallet balance.
                itemsCounts = AMCore.Instance.objectiveManager.getCurrentObjective().creditsEarned;
                ret_o = (float)itemsCounts / (float)itemsMax;
                break;
            case PlayerObjectiveType.hasCreditsSpend:
                if (objParams.Length > 0)
                {
                    itemsMax = (int)objParams[0];
                }
                // Reads the spent-credits tally of the current objective, so it tracks spending
                // rather than the balance.
                itemsCounts = (AMCore.Instance.objectiveManager.getCurrentObjective().CreditsSpend);
                ret_o = (float)itemsCounts / (float)itemsMax;
                break;
            case PlayerObjectiveType.hasCreditsIsSmaller:
                if (objParams.Length > 0)
                {
                    // Convert.ToInt64 accepts any convertible boxed value, unlike the direct
                    // unboxing in the other credit branches. The comparison is strict, so a
                    // balance of 100 with a threshold of 100 gives 0.
                    itemsMax = (int)Convert.ToInt64(objParams[0]);
                }
                itemsCounts = (AMCore.Instance.inventoryData.SoftCurrency);
                if (itemsCounts < itemsMax)
                {
                    ret_o = 1;
                }
                else
                {
                    ret_o = 0;
                }
                break;
            case PlayerObjectiveType.hasCreditsIsBigger:
                if (objParams.Length > 0)
                {
                    // This threshold must be a boxed int. The comparison is strict, so a balance
                    // equal to it gives 0.
                    itemsMax = (int)objParams[0];
                }
                itemsCounts = (AMCore.Instance.inventoryData.SoftCurrency);
                if (itemsCounts > itemsMax)
                {
                    ret_o = 1;
                }
                else
                {
                    ret_o = 0;
                }
                break;
            case PlayerObjectiveType.hasSelected:
                // Only the text "airplane" is recognised; any other first parameter gives 0.
                if (objParams[0].ToString() == "airplane")
                {
                    if (ObjectiveHelper.GetAirplanesByIsSelected() != null)
                    {
                        ret_o = 1;
                    }
                    else {
                        ret_o = 0;
                    }
                }else {
                    ret_o = 0;
                }
                break;
            case PlayerObjectiveType.hasMultipleConnectionsFromTo:
                if (objParams.Length > 2)
                {
                    itemsMax = (int)objParams[2];
                }

                // objParams[0] and [1] are the two destination keys, and [2] is the target number
                // of airplanes flying between them.
                ret_o = (float)ObjectiveHelper.GetAirplanesByDestinations((string)objParams[0], (string)objParams[1]).Length / (float)itemsMax;
                break;
            case PlayerObjectiveType.hasConnectionBetween:
                // Every parameter is copied in order into a string array, so all entries must be
                // strings. itemsMax is never assigned in this branch, so the result is the chain
                // count itself.
                string[] keys1 = new string[objParams.Length];
                int in1 = 0;
                foreach (string p in objParams)
                {
                    keys1[in1] = p;
                    in1 = in1 + 1;
                }

                ret_o = (float)GameStatsHelper.GetCurrent_AirplaneDestinationChain(keys1).Length / (float)itemsMax;
                break;
            case PlayerObjectiveType.hasAirplanesTotal:
                // With one parameter, index 0 is the target and all airplanes in the inventory and
                // in the world are counted. With more, index 0 is an airplane key and index 1 the
                // target.
                if (objParams.Length <= 1)
                {
                    itemsMax = (int)objParams[0];
                    return ((float)(AMCore.Instance.inventoryData.Airplanes.Count + AMCore.Instance.worldData.airplanes.Count) / (float)itemsMax);
                }
                else
                {
                    if (objParams.Length > 1)
                    {
                        itemsMax = (int)objParams[1];
                    }
                    ret_o = (float)ObjectiveHelper.TotalAirplanes((string)objParams[0]) / (float)itemsMax;
                }
                break;
            case PlayerObjectiveType.hasAirplanes:
                if (objParams.Length > 1)
                {
                    itemsMax = (int)objParams[1];
                }

                // objParams[0] is passed to BoughtAirplane and objParams[1] is the target.
                ret_o = (float)ObjectiveHelper.BoughtAirplane((string)objParams[0]) / (float)itemsMax;
                break;
            case PlayerObjectiveType.hasAirplanesBought:
                if (objParams.Length > 0)
                {
                    itemsMax = (int)objParams[0];
                }
                // Counts the planes bought during the current objective, divided by the target at
                // index 0.
                ret_o = (float)(AMCore.Instance.objectiveManager.getCurrentObjective().planesBought) / itemsMax;
                break;
            case PlayerObjectiveType.hasAirportPopularity:
                // Index 0 is the target and index 1 the airport key; an unknown key returns 0
                // before any popularity is read.
                int itemsMaxx = (int)objParams[0];
                string airportKey = (string)objParams[1];
                var airport = AMCore.Instance.worldData.airports.FirstOrDefault(a => a.Key == airportKey);
                if (airport == null)
                {
                    return 0;
                }
                int results = (int)GameStatsHelper.GetCurrent_AirportPopularitySlots(airport);
                return ((float)results / (float)itemsMaxx);
            case PlayerObjectiveType.hasNoAirplanesWithIcing:
                var airplanes = AMCore.Instance.worldData.airplanes;
                // Gives the share of world airplanes with no ice; e.g. 3 of 4 gives 0.75.
                return ((float)airplanes.Count(a => a.AmountOfIce == 0) / airplanes.Count);
            case PlayerObjectiveType.hasAllAirplanesMaintained:
                // objParams[0] must be a boxed float. Health must be strictly above it, and the
                // result is the share of world airplanes that meet this.
                float minimumHealth = (float)objParams[0];
                return ((float)AMCore.Instance.worldData.airplanes.Count(a => a.Health > minimumHealth) / AMCore.Instance.worldData.airplanes.Count);
            case PlayerObjectiveType.hasPopularityBetween:
                if (objParams.Length > 2)
                {
                    itemsMax = (int)objParams[2];
                }

                // The popularity threshold at index 2 (default 1) is passed first, followed by the
                // two airport keys from indexes 0 and 1.
                if (ObjectiveHelper.GetConnectionByPopulartityPoints(itemsMax,(string)objParams[0], (string)objParams[1]))
                {
                    ret_o = 1;
                }else{
                    ret_o = 0;
                }
                break;
            case PlayerObjectiveType.achievedYear:
                // Compares the current objective's year with the required year at index 0,
                // inclusive.
                if (AMCore.Instance.objectiveManager.getCurrentObjective().year >= (int)objParams[0])
                {
                    ret_o = 1f;
                }else{
                    ret_o = 0f;
                }
                break;
            case PlayerObjectiveType.hasNumberOfPlanesOnAConnection:
                // Passes as soon as any connection has at least objParams[0] dependent airplanes;
                // with no connections ret_o stays 0.
                ConnectionData[] connections = ObjectiveHelper.GetConnections(ObjectiveConnectionsType.all);
                   
                foreach (ConnectionData conn in connections)
                {
                    if (GameStatsHelper.GetCurrent_ConnectionAirplaneDependencies(conn).Length >= (int)objParams[0])
                    {
                        ret_o = 1f;
                        break;
                    }
                }

                break;
            case PlayerObjectiveType.playedBetween:
                if (objParams.Length > 1)
                {
                    // Uses local time and an inclusive hour range: start 18 and end 22 pass from
                    // 18:00 through 22:59. The start must not exceed the end, because both bounds
                    // are tested together.
                    DateTime currentTime = DateTime.Now;
                    int firstTime = (int)objParams[0];
                    int timeAfterStart = (int)objParams[1];
                    if (firstTime <= currentTime.Hour && currentTime.Hour <= timeAfterStart)
                    {
                        ret_o = 1f;
                    }
                }
                break;
            case PlayerObjectiveType.playedOnDate:
                if (objParams.Length > 1)
                {
                    // objParams[0] is the day of the month and objParams[1] the month, both
                    // checked against the local date.
                    DateTime currentTime = DateTime.Now;
                    int firstTime = (int)objParams[0];
                    int timeAfterStart = (int)objParams[1];
                    if (currentTime.Day == firstTime && currentTime.Month == timeAfterStart)
                    {
                        ret_o = 1f;
                    }
                }
                break;
            // objParams[0] is a happiness level as an int and objParams[1] the target; a target of
            // 0 means all connections. With no connections, or fewer than two parameters, the
            // result is 0.
            case PlayerObjectiveType.connectionsWithHappyness:
                if (objParams.Length > 1)
                {
                    HappinessClassification hapType = (HappinessClassification)(int)objParams[0];
                    itemsMax = (int)objParams[1];
                    ConnectionData[] conns = ObjectiveHelper.GetConnections(ObjectiveConnectionsType.all);
                    if (conns.Length == 0)
                    {
                        return 0f;
                    }
                    if (itemsMax == 0)
                    { 
                        itemsMax = conns.Length;
                    }
                    itemsCounts = 0;
                    foreach (ConnectionData conn in conns)
                    {

                        // Counts a connection only when its gate's average happiness
                        // classification has a strictly higher enum value than the given level;
                        // e.g. 3 of 4 qualifying with target 0 gives 0.75.
                        if ((int)hapType < (int)GameStatsHelper.CalcHappinessClassification(conn.Gate.gatePassengers.GetAverageHappiness(true)))
                        {
                            itemsCounts++;
                        }
                    }
                    return (float)itemsCounts / (float)itemsMax;
                }
                else {
                    return 0;
                }
            case PlayerObjectiveType.hasPlaneAndMakingProfit:
                {
                    // objParams[0] is the airplane type key and [1] the goal. The branch counts
                    // world airplanes of that type whose PROFIT stats report a profit above zero.
                    string planeType = (string)objParams[0];
                    int goal = (int)objParams[1];
                    var allPlanes = AMCore.Instance.worldData.airplanes.FindAll(a => a.mySharedInfo.Key == planeType);
                    int rightAmount = 0;
                    foreach (var plane in allPlanes)
                    {
                        StatsAirplanesData stats = StatsHelper.GetAirplaneData(plane, AEStatsEnum.PROFIT);
                        if (stats.profit > 0)
                        {
                            rightAmount++;
                        }
                    }
                    return ((float)rightAmount / (float)goal);
                }
            case PlayerObjectiveType.hasTotalAirportsWithPopularity:
                // Here itemsMax holds the minimum popularity slots from index 0, while index 1 is
                // the required airport count used as the divisor; e.g. 2 qualifying airports with
                // 4 required give 0.5.
                itemsMax = (int)objParams[0];
                int amount = (int)objParams[1];
                int rightAirport = 0;
                foreach (AirportWO air in AMCore.Instance.worldData.airports)
                {
                    if ((int)GameStatsHelper.GetCurrent_AirportPopularitySlots(air) >= itemsMax)
                    {
                        rightAirport++;
                    }
                }
                return ((float)rightAirport / (float)amount);
            default:
                // Objective types without a branch never make progress.
                return 0f;
        }
        // Only branches that break reach this line.
        return ret_o;
    }
}
