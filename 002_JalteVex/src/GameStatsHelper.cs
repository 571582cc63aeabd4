using System;
using System.Linq;
using System.Collections.Generic;
using BRAROZA;
using UnityEngine;

public static class GameStatsHelper
{
    #region Connections
    /// <summary>
    /// PopularityPoints
    /// </summary>
    /// <param name="timeRange">Maximal count of game hours in the past from when this calculation is called.</param> 
    public static PopularityClassification GetOverTime_ConnectionPopularity(ConnectionData connection, float timeRange = -1f)
    {
        int averageHistoryPoints = connection.popularityPointsHistory.GetAvarageValueOverTime(timeRange);

        // An average of 0 means no history or no points, and it is reported as normal instead of
        // the lowest class.
        if (averageHistoryPoints == 0)
            return PopularityClassification.normal;

        int maxPoints = connection.DestinationAirport.GetPopularitySlots();

        // get the max value inside PopularityClassification enum
        int maxClassification = Enum.GetNames(typeof(PopularityClassification)).Length - 1;

        // Scales average points against the destination's slot count, clamped to 0..1, then
        // spreads that over the enum's indices. With 5 classes and 60 of 100 slots used, 0.6 * 4 =
        // 2.4, which rounds to class 2. If maxPoints is 0, the float division gives infinity,
        // which Clamp01 turns into the top class.
        return (PopularityClassification)Mathf.RoundToInt(Mathf.Clamp01((float)averageHistoryPoints / maxPoints) * maxClassification);
    }

    /// <summary>
    /// Classifies a money making connection as such. Valid income/ expense must exist.
    /// </summary>
    public static MoneyMakingClassification GetOverTime_ConnnectionMoneyMaking(ConnectionData connection, int timeStampCount = -1)
    {
        float avarageIncome = connection.incomeHistory.GetAvarageValueOverTime(timeStampCount);
        float avarageExpense = connection.expenseHistory.GetAvarageValueOverTime(timeStampCount);

        // The histories report -1 when there is no usable data, and break-even is returned in that
        // case rather than a guess.
        if (avarageIncome == -1f || avarageExpense == -1f)
            return MoneyMakingClassification.brakeEven;

        return CalcMoneyMakingClassification(avarageIncome, avarageExpense);
    }

    /// <summary>
    /// Returns an array of AirplaneWO which are directly involved in the given connection.
    /// </summary>
    /// <remarks>Even if ConnectionData supports connections from one to multiple airports, we currently don't support calculations in this regard, since the game doesn't.</remarks>
    public static AirplaneWO[] GetCurrent_ConnectionAirplaneDependencies(ConnectionData connection)
    {
        if (connection == null)
            return new AirplaneWO[0];

        string startKey = connection.StartKey;
        string destinationKey = connection.DestinationKey;

        List<AirplaneWO> allAirplanes = AMCore.Instance.worldData.airplanes;
        List<AirplaneWO> resultAirplanes = new List<AirplaneWO>();

        foreach (AirplaneWO item in allAirplanes)
        {
            if (TestAirportRouteInvolvement(item.DestinationKeys, startKey, destinationKey))
                resultAirplanes.Add(item);

            // A diverted plane is checked a second time against the route it will return to. If
            // both lists match, the plane is added twice.
            if (item.DiversionRestoreDestinations != null && item.DiversionRestoreDestinations.Count > 0 && TestAirportRouteInvolvement(item.DiversionRestoreDestinations, startKey, destinationKey))
                resultAirplanes.Add(item);
        }

        return resultAirplanes.ToArray();
    }

    private static bool TestAirportRouteInvolvement(List<string> destinationKeys, string startKey, string destinationKey)
    {
        if (destinationKeys.Count > 1)
        {
            // i is fixed at the last index, so j walks every adjacent pair (j, j+1) once. A list
            // of one key has no pair and never matches.
            for (int i = destinationKeys.Count - 1, j = 0; j < i; j++)
            {
                string from = destinationKeys[j];
                string next = destinationKeys[j + 1];

                // Both directions count, so A->B and B->A both involve the connection.
                if ((startKey == from && destinationKey == next) || (startKey == next && destinationKey == from))
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns positive and negative profit over timerange. (positive/ income - negative/ expense)
    /// </summary>
    /// <param name="timeRange">Maximal count of game hours in the past from when this calculation is called.</param> 
    public static int GetOverTime_ConnectionAbsolutProfit(ConnectionData connection, float timeRange = -1f)
    {
        // This is the net value and can be negative when expenses exceed income over the range.
        return connection.incomeHistory.GetAboluteValueOverTime(timeRange) - connection.expenseHistory.GetAboluteValueOverTime(timeRange);
    }
    #endregion

    #region Airplane
    /// <summary>
    /// Returns an HappinessClassification for a given Airplane object.
    /// </summary>
    /// <param name="timeStampCount">Maximal count of game hours in the past from when this calculation is called.</param>
    public static HappinessClassification GetCurrent_AirplaneHappyness(AirplaneWO airplane, int timeStampCount = -1)
    {
        float currentHappyness = airplane.airplanePassengers.GetAverageHappiness(true);

        // A zero or negative average is treated as having no data and is reported as normal.
        if (currentHappyness <= 0f)
            return HappinessClassification.normal;

        // The enum is assumed to have five values, 0..4. The average happiness of 0..100 maps onto
        // them, so 62 gives 0.62 * 4 = 2.48, which rounds to 2.
        float maxClassification = 4f;

        return (HappinessClassification)Mathf.RoundToInt(Mathf.Clamp01(currentHappyness / 100f) * maxClassification);
    }

    /// <summary>
    /// Returns the current money making classification of a given plane.
    /// Calculation is based on the last flight data.
    /// </summary>
    /// <param name="timeStampCount">Maximal count of game hours in the past from when this calculation is called.</param>
    public static MoneyMakingClassification GetOverTime_AirplaneMoneyMaking(AirplaneWO airplane, int timeStampCount = -1)
    {
        // Only the most recent flight is fetched, so timeStampCount has no effect here.
        List<FlightData> flightData = AMCore.Instance.historyManager.GetHistoryByAirplaneId(airplane.ID, 1);

        if (flightData != null && flightData.Count > 0)
        {
            FlightData data = flightData[0];
            // Penalty, maintenance and fuel costs are all added up as the expense.
            int expenseValue = data.penaltyCost + data.maintenanceCost + data.fuelCost;
            int incomeValue = data.income;

            // equal, then brakeEven
            if (incomeValue - expenseValue == 0)
                return MoneyMakingClassification.brakeEven;

            return GameStatsHelper.CalcMoneyMakingClassification(incomeValue, expenseValue);
        }

        return MoneyMakingClassification.brakeEven;
    }

    /// <summary>
    /// Returns the current health classification for a given Airplane object.
    /// </summary>
    public static HealthClassification GetCurrent_AirplaneHealth(AirplaneWO airplane)
    {
        // Health is clamped to 0..1 before scaling, so overheal or negative health still gives a
        // valid enum index.
        float healthPercentage = Mathf.Clamp01(airplane.Health / airplane.mySharedInfo.MaxHealth);

        // get the max value inside HealthClassification enum
        int maxClassification = Enum.GetNames(typeof(HealthClassification)).Length - 1;

        return (HealthClassification)Mathf.RoundToInt(healthPercentage * maxClassification);
    }

    /// <summary>
    /// Returns planes whose destination list contains every given key, in any order and not
    /// necessarily next to each other. An empty key array matches every plane.
    /// </summary>
    public static AirplaneWO[] GetCurrent_AirplaneDestinationChain(string[] airportKeys)
    {
        List<AirplaneWO> result = new List<AirplaneWO>();
        List<AirplaneWO> allAirplanes = AMCore.Instance.worldData.airplanes;

        foreach (AirplaneWO item in allAirplanes)
        {
            bool useAirplane = true;
            foreach (string key in airportKeys)
            {
                if (!item.DestinationKeys.Contains(key))
                {
                    useAirplane = false;
                    break;
                }
            }

            if (useAirplane)
            {
                result.Add(item);
            }
        }

        return result.ToArray();
    }
    #endregion

    public static MoneyMakingClassification CalcMoneyMakingClassification(float income, float expense)
    {
        // error is 20% of the expense
        float errorCompensation = expense * 0.2f;

        if (income < expense - errorCompensation - errorCompensation)
            return MoneyMakingClassification.ruinous;

        if (income < expense - errorCompensation)
            return MoneyMakingClassification.costly;

        if (income > expense + errorCompensation + errorCompensation)
            return MoneyMakingClassification.profitable;

        // Both upper bands return profitable, so there is no separate class above the first band.
        if (income > expense + errorCompensation)
            return MoneyMakingClassification.profitable;

        return MoneyMakingClassification.brakeEven;
    }

    #region Airports

    /// <summary>
    /// Returns a LandingCapacity for a given AirportWO object.
    /// </summary>
    public static LandingCapacityClassification GetCurrent_AirportLandingCapacity(AirportWO airport)
    {
        int landingPoints = AMCore.Instance.worldData.airplanes
                                .Where(plane => plane.DestinationKeys.Contains(airport.Key))
                                .Sum(plane => plane.mySharedInfo.LandingPoints);


        // A plane may list an airport more than once, but it is summed once per plane. With no
        // demand, capacity counts as excess.
        if (landingPoints == 0)
            return LandingCapacityClassification.excess;

        // get the max value inside LandingCapacityClassification enum
        int maxClassification = Enum.GetNames(typeof(LandingCapacityClassification)).Length - 1;

        // The ratio of slots to demand is capped at 1 and then truncated, not rounded. With 4
        // classes, 30 slots against 60 points gives 0.5 * 3 = 1.5, which becomes class 1.
        float pointsPercent = Math.Min((float)airport.GetLandingSlots() / (float)landingPoints, 1f);

        return (LandingCapacityClassification)((int)(pointsPercent * maxClassification));
    }

    /// <summary>
    /// Return the Maintenance buff for a given AirportWO object.
    /// </summary>
    public static MaintenanceClassification GetCurrent_AirportMaintenance(AirportWO airport)
    {
        // get the buffvalue
        float currentMaintenanceBuff = 0;
        foreach (AirportEntityWO entity in airport.Entities)
        currentMaintenanceBuff += entity.mySharedInfo.MaintenancePercentageInc;

        // When there is no game-layer manager, the first era is used as the default.
        Era currentClass = (AMCore.Instance.gameLayerManager == null) ? Era.Pioneers : AMCore.Instance.gameLayerManager.CurrentEra;

        // There is one threshold per era, indexed by the Era value, so the Era enum must stay at
        // four values in this order. For a 45% buff in the second era: 45 / 90 * 4 = 2.
        float[] classValues = new float[] { 60f, 90f, 120f, 150f };
        float max = 4f;

        return (MaintenanceClassification)Mathf.Clamp((int)Mathf.Floor(currentMaintenanceBuff / classValues[(int)currentClass] * max), 0, 4);
    }

    /// <summary>
    /// Return a class of popularity for the given AirportWO object. Class counts from 0 (normal) to 4 (iconic).
    /// </summary>
    public static PopularityClassification GetCurrent_AirportPopularitySlots(AirportWO airport)
    {
        if (airport == null)
            return PopularityClassification.normal;

        Era currentClass = (AMCore.Instance.gameLayerManager == null) ? Era.Pioneers : AMCore.Instance.gameLayerManager.CurrentEra;

        float[] classValues = new float[] { 45f, 63f, 70f, 100f };
        float max = 5f;

        // max is 5 while the result is clamped to 4, so the top class is reached at 80% of the era
        // threshold. For example, 36 / 45 * 5 = 4.
        return (PopularityClassification)Mathf.Clamp((int)Mathf.Floor(airport.GetPopularitySlots() / classValues[(int)currentClass] * max), 0, 4);
    }

    /// <summary>
    /// Return a class of luxury buff for the given AirportWO object. Class count from 0 (worn) to 4 (luxury).
    /// </summary>
    public static LuxuryClassification GetCurrent_AirportLuxuryBuff(AirportWO airport)
    {
        Era currentClass = (AMCore.Instance.gameLayerManager == null) ? Era.Pioneers : AMCore.Instance.gameLayerManager.CurrentEra;

        float[] classValues = new float[] { 30f, 60f, 90f, 120f };
        float max = 4f;

        // The happiness buff is divided by the era threshold and floored into 0..4. For example,
        // 45 / 60 * 4 = 3.
        return (LuxuryClassification)Mathf.Clamp((int)Mathf.Floor(airport.GetHappinessPercentageInc() / classValues[(int)currentClass] * max), 0, 4);
    }

    /// <summary>
    /// Returns a HappinessClassification for a given AirportWO object.
    /// </summary>
    /// <param name="firstPercentageOfPeople">Percentage of people to evaluate (by principle of first come first serve).</param>
    public static HappinessClassification GetCurrent_AirportHappinessClass(AirportWO airport, float firstPercentageOfPeople = 100f)
    {
        int TotalHappiness, TotalQueues;

        GetCurrent_AirportHappiness(airport, firstPercentageOfPeople, out TotalHappiness, out TotalQueues);

        // avoid div by 0
        if (TotalQueues == 0)
            return HappinessClassification.normal;

        // return mapped values
        return CalcHappinessClassification((float)TotalHappiness / (float)TotalQueues);
    }

    /// <summary>
    /// Returns a calculated HappinessPercentage for a given airport object.
    /// </summary>
    /// <param name="firstPercentageOfPeople">Percentage of people to evaluate(by principle of first come first serve).</param>
    public static float GetCurrent_AirportHappinessPercentage(AirportWO airport, float firstPercentageOfPeople = 100f)
    {
        int TotalHappiness, TotalQueues;

        GetCurrent_AirportHappiness(airport, firstPercentageOfPeople, out TotalHappiness, out TotalQueues);

        // avoid div by 0
        if (TotalQueues == 0)
            return 100f;

        // return mapped values
        return ((float)TotalHappiness / (float)TotalQueues);
    }

    private static void GetCurrent_AirportHappiness(AirportWO airport, float firstPercentageOfPeople, out int TotalHappiness, out int TotalQueues)
    {
        TotalHappiness = 0;
        TotalQueues = 0;

        foreach (TerminalWO terminal in airport.Terminals)
        {
            foreach (GateWO gate in terminal.Gates)
            {
                int passengerCount = gate.gatePassengers.Count;

                if (passengerCount > 0)
                {
                    // endIndex is at least 1 and at most count - 1. A gate holding a single
                    // passenger gets the range (0, 1) even though it is above the upper bound;
                    // Mathf.Clamp applies the minimum last.
                    int endIndex = Mathf.Clamp((int)(passengerCount * (firstPercentageOfPeople / 100f)), 1, (passengerCount - 1));

                    // Each non-empty gate adds its own truncated average once. The caller then
                    // averages per gate, not per passenger.
                    TotalHappiness += (int)gate.gatePassengers.GetAverageHappiness(0, endIndex, true);

                    TotalQueues++;
                }
            }
        }
    }

    /// <summary>
    /// Returns the TotalPassengerUnits for a given AirportWO object.
    /// </summary>
    public static int GetCurrent_AirportTotalPassengerUnits(AirportWO airport)
    {
        int units = 0;
        units += airport.airportPassengers.GetPassengerUnits();

        foreach (TerminalWO terminal in airport.Terminals)
        {
            units += terminal.terminalPassengers.GetPassengerUnits();

            foreach (GateWO gate in terminal.Gates)
            {
                units += gate.gatePassengers.GetPassengerUnits();
            }
        }

        return units;
    }

    public static void GetCurrent_AirportAvailableGates(AirportWO airport,out int usedGates, out int totalGates)
    {
        usedGates = 0;
        totalGates = 0;

        foreach (TerminalWO terminal in airport.Terminals)
        {
            foreach (GateWO gate in terminal.Gates)
            {
                // A gate counts as used when it has a destination key that is neither null nor
                // empty.
                if (gate.DestinationKey != null && gate.DestinationKey != String.Empty)
                    usedGates++;

                totalGates++;
            }
        }
    }

    /// <summary>
    /// Returns all airports, matching the required minimum Happiness for a given AirportWO object.
    /// </summary>
    public static AirportWO[] GetCurrent_AirportByHappiness(HappinessClassification minimum, float passengerPercentage = 33f)
    {
        List<AirportWO> result = new List<AirportWO>();
        int min = (int)minimum;

        // go through all owned airports and check their happiness
        foreach (AirportWO airport in AMCore.Instance.worldData.airports)
        {
            // The Owned check runs first, so happiness is only evaluated for owned airports.
            if (airport.Owned && (int)GetCurrent_AirportHappinessClass(airport, passengerPercentage) >= min)
                result.Add(airport);
        }

        return result.ToArray();
    }

    /// <summary>
    /// Returns all airports, matching the required minimum LuxuryBuff for a given AirportWO object.
    /// </summary>
    public static AirportWO[] GetCurrent_AirportsByHappinessBuff(float minimumHappinessBuff = 50f)
    {
        List<AirportWO> result = new List<AirportWO>();

        // go through all owned airports and check their happiness
        foreach (AirportWO airport in AMCore.Instance.worldData.airports)
        {
            float happinessbuff = airport.GetHappinessPercentageInc();
            if (airport.Owned && happinessbuff >= minimumHappinessBuff)
                result.Add(airport);
        }

        return result.ToArray();
    }

    /// <summary>
    /// Returns the accumulated PopularityPoints for a given AirportWO object.
    /// </summary>
    public static int GetCurrent_AirportCumulativePopularityPoints(AirportWO airport)
    {
        int popularityPoints = 0;

        foreach (ConnectionData connection in airport.Connections)
        {
            popularityPoints += connection.PopularityPoints;
        }

        return popularityPoints;
    }
    #endregion

    #region AirportBuilding

    /// <summary>
    /// Check all buildings, if happiness methods are available and return a classification and its availability.
    /// </summary>
    /// <param name="airportBuilding">Gate and Terminal WO only.</param>
    /// <param name="result">HappinessClassification</param>
    /// <returns>True if available</returns>
    public static bool GetCurrent_BuildingHappiness(AirportEntityWO airportBuilding, out HappinessClassification result)
    {
        result = HappinessClassification.normal;
        if (airportBuilding is GateWO)
        {
            result = CalcHappinessClassification((airportBuilding as GateWO).gatePassengers.GetAverageHappiness(true));
            return true;
        }
        else if (airportBuilding is TerminalWO)
        {
            result = CalcHappinessClassification((airportBuilding as TerminalWO).terminalPassengers.GetAverageHappiness(true));
            return true;
        }

        return false;
    }

    /// <summary>
    /// Return a class of activity for the given gate.
    /// </summary>
    public static GateActivityClassification GetCurrent_GateActivity(GateWO gate)
    {
        if (gate == null)
            return GateActivityClassification.empty;

        int numUnits = gate.gatePassengers.GetPassengerUnits();
        if (numUnits == 0)
            return GateActivityClassification.empty;

        // comparison temp maximum value
        List<AirplaneWO> planes = AMCore.Instance.worldData.airplanes;
        WaveGeneratorSettings settings = AMCore.Instance.settings.waveGenerator;

        // The reference size is the larger of the modern unit size and the biggest plane capacity
        // in the world. The few and crowded factors are applied to it.
        int maxPassengers = settings.UnitSizeModern;
        int planeI = planes.Count;

        // get the biggest passenger count
        while (--planeI > -1)
            maxPassengers = Mathf.Max(maxPassengers, planes[planeI].mySharedInfo.Capacity);

        // classify result between from "fewPassengersFactor" to "crowdedPassengersFactor"
        if (numUnits < maxPassengers * settings.GateActivityClass_FewFactor)
            return GateActivityClassification.few;

        // classify result between from "normalPassengersFactor" to "crowdedPassengersFactor"
        if (numUnits < maxPassengers * settings.GateActivityClass_CrowdedFactor)
            return GateActivityClassification.normal;

        return GateActivityClassification.crowded;
    }

    /// <summary>
    /// Return a happiness class of activity for the given gate.
    /// </summary>
    public static GateHappinessClassification GetCurrent_GateHappiness(GateWO gate)
    {
        if (gate == null)
            return GateHappinessClassification.normal;

        int numUnits = gate.gatePassengers.Count;
        if (numUnits == 0)
            return GateHappinessClassification.normal;

        int passengersMad = 0, passengersUnhappy = 0;

        // Locking on the collection keeps the count consistent while other code changes the queue.
        lock (gate.gatePassengers)
        {
            foreach (PassengerWO passenger in gate.gatePassengers) // loop through each passenger
            {
                if (passenger == null || passenger.isDisposed) // protect from non existing passengers (after they died and got removed from the game)
                    continue;

                // to not clog the switch
                int passengerCount = passenger.UnitSize;

                if (passenger.Happiness < 15f)
                    passengersMad += passengerCount;

                else if (passenger.Happiness < 50f)
                    passengersUnhappy += passengerCount;
            }
        }

        int total = gate.gatePassengers.GetPassengerUnits();
        // Integer division applies: with 39 units the mad border is 1 and the unhappy border is 3.
        // A queue can be angry when more than 5% of units are mad.
        int madCalareBorder = total / 20; // percentage of angry in whole queue
        int unhappyCalareBorder = total / 10; // percentage of unhappy in whole queue

        if (passengersMad > madCalareBorder)
            return GateHappinessClassification.angry;

        if (passengersUnhappy > unhappyCalareBorder)
            return GateHappinessClassification.unhappy;

        return GateHappinessClassification.normal;
    }

    /// <summary>
    /// Return a class of landing slot upgrade buff for the given AirportEntityType. Class count from 0 (none) to 3 (big).
    /// </summary>
    public static UpgradeClassification GetBuff_LandingSlots(AirportEntityType buildingType)
    {
        // Find returns null when no shared info matches, and the overload then returns none.
        return GetBuff_LandingSlots(AMCore.Instance.libraries.sharedInfo.AirportEntitySharedInfo.Find(item => item.EntityType == buildingType));
    }

    /// <summary>
    /// Return a class of landing slot upgrade buff for the given AirportEntitySharedInfo. Class count from 0 (none) to 3 (big).
    /// </summary>
    public static UpgradeClassification GetBuff_LandingSlots(AirportEntitySharedInfo info)
    {
        if (info == null || info.LandingSlotsInc == 0)
            return UpgradeClassification.none;

        if (info.LandingSlotsInc <= 10)
            return UpgradeClassification.small;

        if (info.LandingSlotsInc >= 30)
            return UpgradeClassification.big;

        return UpgradeClassification.medium;
    }

    /// <summary>
    /// Return a class of popularity upgrade buff for the given AirportEntityType. Class count from 0 (none) to 3 (big).
    /// </summary>
    public static UpgradeClassification GetBuff_PopularitySlots(AirportEntityType buildingType)
    {
        return GetBuff_PopularitySlots(AMCore.Instance.libraries.sharedInfo.AirportEntitySharedInfo.Find(item => item.EntityType == buildingType));
    }

    /// <summary>
    /// Return a class of popularity upgrade buff for the given AirportEntitySharedInfo. Class count from 0 (none) to 3 (big).
    /// </summary>
    public static UpgradeClassification GetBuff_PopularitySlots(AirportEntitySharedInfo info)
    {
        if (info == null || info.PopularitySlotsInc == 0)
            return UpgradeClassification.none;

        if (info.PopularitySlotsInc <= 2)
            return UpgradeClassification.small;

        if (info.PopularitySlotsInc >= 6)
            return UpgradeClassification.big;

        return UpgradeClassification.medium;
    }

    /// <summary>
    /// Return a class of happiness upgrade buff for the given AirportEntityType. Class count from 0 (none) to 3 (big).
    /// </summary>
    public static UpgradeClassification GetBuff_HappinessIncrement(AirportEntityType buildingType)
    {
        return GetBuff_HappinessIncrement(AMCore.Instance.libraries.sharedInfo.AirportEntitySharedInfo.Find(item => item.EntityType == buildingType));
    }

    /// <summary>
    /// Return a class of happiness upgrade buff for the given AirportEntitySharedInfo. Class count from 0 (none) to 3 (big).
    /// </summary>
    public static UpgradeClassification GetBuff_HappinessIncrement(AirportEntitySharedInfo info)
    {
        if (info == null || info.HappinessPercentageInc == 0f)
            return UpgradeClassification.none;

        if (info.HappinessPercentageInc <= 5f)
            return UpgradeClassification.small;

        if (info.HappinessPercentageInc >= 15f)
            return UpgradeClassification.big;

        return UpgradeClassification.medium;
    }

    /// <summary>
    /// Return a class of maintenance upgrade buff for the given AirportEntityType. Class count from 0 (none) to 3 (big).
    /// </summary>
    public static UpgradeClassification GetBuff_MaintenanceIncrement(AirportEntityType buildingType)
    {
        return GetBuff_MaintenanceIncrement(AMCore.Instance.libraries.sharedInfo.AirportEntitySharedInfo.Find(item => item.EntityType == buildingType));
    }

    /// <summary>
    /// Return a class of maintenance upgrade buff for the given AirportEntitySharedInfo. Class count from 0 (none) to 3 (big).
    /// </summary>
    public static UpgradeClassification GetBuff_MaintenanceIncrement(AirportEntitySharedInfo info)
    {
        if (info == null || info.MaintenancePercentageInc == 0f)
            return UpgradeClassification.none;

        if (info.MaintenancePercentageInc <= 10f)
            return UpgradeClassification.small;

        if (info.MaintenancePercentageInc >= 30f)
            return UpgradeClassification.big;

        return UpgradeClassification.medium;
    }
    #endregion

    #region Misc
    public static bool GetShield_IsHistorical(string airplaneKey)
    {
        AirplaneSharedInfo airplaneInfo = AMCore.Instance.libraries.sharedInfo.AirplanesSharedInfo.Find(item => item.Key == airplaneKey);

        // A plane is historical when the current era is at least two eras past the plane's own
        // era.
        return airplaneInfo != null && (int)AMCore.Instance.gameLayerManager.CurrentEra - (int)airplaneInfo.EraClass >= 2;
    }


    /// <summary>
    /// Calculates the happiness classification from 0 to 4 of a given 0 - 100 (or -1 for normal) happiness value.
    /// </summary>
    /// <param name="happiness">0 - 100 (or -1 for normal)</param>
    public static HappinessClassification CalcHappinessClassification(float happiness)
    {
        // The -1 sentinel is checked before the negative check, otherwise it would classify as
        // angry.
        if (happiness == -1f) // happiness is not set
            return HappinessClassification.normal;

        if (happiness <= 0f)
            return HappinessClassification.angry;

        if (float.IsNaN(happiness))
            return HappinessClassification.angry;

        if (happiness >= 100f)
            return HappinessClassification.ecstasy;

        happiness = Mathf.Clamp(happiness, 0, 100f);

        // get the max value inside HappinessClassification enum
        HappinessClassification[] allHappinessTypes = (HappinessClassification[])Enum.GetValues(typeof(HappinessClassification));

        // get the returning class index
        int classIndex = Mathf.CeilToInt(((float)happiness / 100f) * (allHappinessTypes.Length - 1));

        // return classIndex class
        return allHappinessTypes[classIndex];
    }
    #endregion

    public static bool DoesAirportRequireMaintenanceBuilding(AirportWO airport)
    {
        bool maintenanceBuildingExist = airport.Entities.Exists(item => item.mySharedInfo.EntityFunction == AirportEntityFunction.maintenance);
        // A plane counts if it is at the airport or heading to it and needs maintenance. A
        // requirement is only reported when no maintenance building exists.
        bool servicedPlaneRceentlyExist = AMCore.Instance.worldData.airplanes.Exists(a => (a.CurrentAirportKey == airport.Key || a.CurrentDestinationKey == airport.Key) && AirplanesStateHelper.CheckNeedsMaintenance(a));

        return (servicedPlaneRceentlyExist && !maintenanceBuildingExist);
    }

    public static bool DoesAirportRequireDeicingBuilding(AirportWO airport)
    {
        bool deicingBuildingExist = airport.Entities.Exists(item => item.mySharedInfo.EntityType == AirportEntityType.hangarModernDeicingStation);
        bool servicedPlaneRceentlyExist = AMCore.Instance.worldData.airplanes.Exists(a => (a.CurrentAirportKey == airport.Key || a.CurrentDestinationKey == airport.Key) && AirplanesStateHelper.CheckNeedsDeicing(a));

        return (servicedPlaneRceentlyExist && !deicingBuildingExist);
    }

    public static bool DoesAirportHasAirqueues(AirportWO airport)
    {
        return AMCore.Instance.worldData.airplanes.Exists(a => a.CurrentDestinationKey == airport.Key && a.State == AirplaneState.inAirQueue);
    }
}
