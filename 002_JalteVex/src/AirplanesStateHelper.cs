using UnityEngine;
using System.Collections.Generic;
using BRAROZA;

/// <summary>
/// The rules behind the airplane state machine in AirplanesController: state durations, the route,
/// gates and runways, landing and takeoff clearance, ticket income and fuel, maintenance and
/// de-icing. Gates and runways are held through the airplanes' CurrentGateID and CurrentRunwayID.
/// </summary>
public static class AirplanesStateHelper
{
    #region Durations
    /// <summary>
    /// The duration of a state from AirplaneStateSettings: duration ± random. States without a
    /// progression setting (flying, diversion, at maintenance, at de-icing) return -1: their
    /// progress comes from CalcAirplaneStateDuration or from health and ice.
    /// </summary>
    public static float GetStateDuration(AirplaneState state)
    {
        StateProgressionSetting progression;
        if (!AMCore.Instance.settings.airplaneState.stateProgressions.TryGetValue(state, out progression))
            return -1f;

        return Random.Range(progression.duration - progression.random, progression.duration + progression.random);
    }

    /// <summary>
    /// The flight time: the base duration plus the distance on the game globe divided by the
    /// airplane's cruising speed. A diverted plane flies from where its route was interrupted.
    /// </summary>
    public static void CalcAirplaneStateDuration(AirplaneWO airplane)
    {
        AirplaneStateSettings settings = AMCore.Instance.settings.airplaneState;
        AirportWO destination = airplane.CurrentDestination;

        float distance;
        if (airplane.State == AirplaneState.gotoDiversionAirport && airplane.RouteInterruptedStartPos != Vector3.zero)
            distance = GlobeHelper.CalcGameGlobeDistance(airplane.RouteInterruptedStartPos, destination.WorldPosition);
        else
            distance = GlobeHelper.CalcGameGlobeDistance(airplane.CurrentAirport, destination);

        float speed = settings.GetCruisingSpeed(airplane.mySharedInfo.SpeedClassification) * settings.cruisingSpeedMultiplier;
        airplane.StateDuration = settings.stateIsFlyingBaseDuration + distance / speed;
    }
    #endregion

    #region Money
    /// <summary>
    /// Sets the trip's ticket income and fuel cost at takeoff. A ticket costs the base price plus
    /// the real distance times the era's rate; the connection's price indicator scales it and each
    /// passenger unit pays it in proportion to its happiness. Fuel costs as much as the tickets of
    /// the era's break-even share of the seats, lowered for longer hauls.
    /// </summary>
    public static void CalcPassengerTicketsAndFuel(AirplaneWO airplane)
    {
        FinancialSettings financial = AMCore.Instance.settings.financial;
        AirportWO from = airplane.CurrentAirport;
        AirportWO to = airplane.CurrentDestination;
        AirplaneSharedInfo info = airplane.mySharedInfo;

        Era era = AMCore.Instance.gameLayerManager != null ? AMCore.Instance.gameLayerManager.CurrentEra : Era.Pioneers;
        float distanceMultiplier = financial.TicketDistanceMultiplierPioneers;
        float breakEvenPoint = financial.BreakEvenPointPioneers;
        switch (era)
        {
            case Era.Global: distanceMultiplier = financial.TicketDistanceMultiplierGlobal; breakEvenPoint = financial.BreakEvenPointGlobal; break;
            case Era.Jet: distanceMultiplier = financial.TicketDistanceMultiplierJet; breakEvenPoint = financial.BreakEvenPointJet; break;
            case Era.Modern: distanceMultiplier = financial.TicketDistanceMultiplierModern; breakEvenPoint = financial.BreakEvenPointModern; break;
        }

        float breakEvenMultiplier = financial.BreakEvenMultiplierShortHaul;
        switch (GlobeHelper.CalcDistanceClassification(from, to))
        {
            case DistanceClassification.mediumHaul: breakEvenMultiplier = financial.BreakEvenMultiplierMediumHaul; break;
            case DistanceClassification.longHaul: breakEvenMultiplier = financial.BreakEvenMultiplierLongHaul; break;
        }

        float ticketPrice = financial.TicketBasePrice + GlobeHelper.CalcRealGlobeDistance(from, to) * distanceMultiplier;

        float priceMultiplier = financial.TicketPriceIndicatorMultiplierNormal;
        ConnectionData connection = airplane.CurrentConnection;
        if (connection != null)
        {
            switch (connection.priceIndicator)
            {
                case TicketPriceIndicator.cheap: priceMultiplier = financial.TicketPriceIndicatorMultiplierCheap; break;
                case TicketPriceIndicator.discount: priceMultiplier = financial.TicketPriceIndicatorMultiplierDiscount; break;
                case TicketPriceIndicator.expensive: priceMultiplier = financial.TicketPriceIndicatorMultiplierExpensive; break;
                case TicketPriceIndicator.vip: priceMultiplier = financial.TicketPriceIndicatorMultiplierVIP; break;
            }
        }

        float income = 0f;
        foreach (PassengerWO passenger in airplane.airplanePassengers)
        {
            income += passenger.UnitSize * ticketPrice * priceMultiplier * Mathf.Clamp01(passenger.Happiness / 100f) * financial.TicketFullHappyFactor;
        }
        income *= info.Special_MoneyPerPessengerMultiplier;

        float fuel = info.Capacity * ticketPrice * breakEvenPoint * breakEvenMultiplier * info.Special_ExpensePerTripMultiplier;

        airplane.CurrentTripIncome = Mathf.RoundToInt(income);
        airplane.CurrentTripExpense = Mathf.RoundToInt(fuel);
    }
    #endregion

    #region Route
    /// <summary>
    /// Appends a stop to the airplane's route. A plane that stands at this stop takes its place on
    /// that airport's ground.
    /// </summary>
    public static void AddAirplaneDestination(AirplaneWO airplane, string destinationKey)
    {
        if (airplane.DestinationKeys == null)
            airplane.DestinationKeys = new List<string>();

        // The same airport twice in a row would be a leg to itself.
        int count = airplane.DestinationKeys.Count;
        if (count > 0 && airplane.DestinationKeys[count - 1] == destinationKey)
            return;

        airplane.DestinationKeys.Add(destinationKey);

        if (destinationKey == airplane.CurrentAirportKey && airplane.CurrentAirport != null)
            airplane.CurrentAirport.airportAirplanes.Add(airplane);
    }

    /// <summary>
    /// The next stop from the current airport: the route is flown to its end and back again.
    /// Turning around at an end of the route flips isFlyingRetour.
    /// </summary>
    public static string GetNextDestinationKey(AirplaneWO airplane)
    {
        bool retour;
        string nextKey = PeekNextDestinationKey(airplane, out retour);

        if (nextKey != null && retour != airplane.isFlyingRetour)
        {
            airplane.isFlyingRetour = retour;
            if (airplane.OnRouteInverted != null)
                airplane.OnRouteInverted(airplane);
        }

        return nextKey;
    }

    private static string PeekNextDestinationKey(AirplaneWO airplane, out bool retour)
    {
        retour = airplane.isFlyingRetour;
        List<string> keys = airplane.DestinationKeys;
        if (keys == null || keys.Count < 2)
            return null;

        // A plane that is off its route starts again at the first stop.
        int index = keys.IndexOf(airplane.CurrentAirportKey);
        if (index == -1)
        {
            retour = false;
            return keys[0];
        }

        if (!retour)
        {
            if (index + 1 < keys.Count)
                return keys[index + 1];

            retour = true;
            return keys[index - 1];
        }

        if (index - 1 >= 0)
            return keys[index - 1];

        retour = false;
        return keys[index + 1];
    }

    /// <summary>
    /// Puts a diverted airplane back on the route it flew before the diversion. Returns false
    /// when that route can no longer be flown: one of its airports or connections is gone.
    /// </summary>
    public static bool RestoreAirplaneDiversionRouteIfNeeded(AirplaneWO airplane)
    {
        if (!airplane.DiversionRestoreRequired)
            return true;

        List<string> route = airplane.DiversionRestoreDestinations;
        if (route == null || route.Count < 2)
            return false;

        WorldData worldData = AMCore.Instance.worldData;
        for (int i = 1; i < route.Count; i++)
        {
            AirportWO from = worldData.GetAirportByKey(route[i - 1]);
            if (from == null || from.GetConnectionByDestinationKey(route[i]) == null || worldData.GetAirportByKey(route[i]) == null)
                return false;
        }

        airplane.DestinationKeys = new List<string>(route);
        airplane.DiversionRestoreDestinations = null;
        airplane.DiversionRestoreRequired = false;

        // The plane goes on toward its original destination; the direction along the route
        // follows from that leg.
        if (airplane.isBeingDiverted && !string.IsNullOrEmpty(airplane.DiversionOrigionalDestination))
        {
            int fromIndex = route.IndexOf(airplane.CurrentAirportKey);
            int toIndex = route.IndexOf(airplane.DiversionOrigionalDestination);
            if (fromIndex != -1 && toIndex != -1 && fromIndex != toIndex)
                airplane.isFlyingRetour = toIndex < fromIndex;
        }

        return true;
    }
    #endregion

    #region Gates
    /// <summary>
    /// The gate of the connection to the airplane's current destination. departConfirmed is false
    /// when the flight can't be made at all (no airport, destination, connection or gate); a null
    /// gate with departConfirmed true means the plane waits: the gate is taken or the route is
    /// locked.
    /// </summary>
    public static GateWO GetBestDepartureGate(AirplaneWO airplane, out bool departConfirmed, out string failString)
    {
        departConfirmed = false;
        failString = null;

        AirportWO airport = airplane.CurrentAirport;
        if (airport == null)
        {
            failString = "Current airport not found: " + airplane.CurrentAirportKey;
            return null;
        }

        string destinationKey = airplane.CurrentDestinationKey;
        if (string.IsNullOrEmpty(destinationKey) || destinationKey == airplane.CurrentAirportKey)
        {
            failString = "No destination from " + airplane.CurrentAirportKey;
            return null;
        }

        ConnectionData connection = airplane.CurrentConnection;
        if (connection == null)
        {
            failString = "No connection " + airplane.CurrentAirportKey + " -> " + destinationKey;
            return null;
        }

        GateWO gate = airport.GetGateByDestinationKey(destinationKey);
        if (gate == null)
        {
            failString = "No gate at " + airplane.CurrentAirportKey + " for " + destinationKey;
            return null;
        }

        departConfirmed = true;

        if (connection.activityLocked || IsGateOccupied(gate, airplane))
            return null;

        return gate;
    }

    /// <summary>
    /// A free gate at the airport where the plane landed: the gate of its next leg if that one is
    /// free, else a free gate without a route, else any free gate.
    /// </summary>
    public static GateWO GetBestDropoffGate(AirplaneWO airplane)
    {
        AirportWO airport = airplane.CurrentAirport;
        if (airport == null)
            return null;

        bool retour;
        string nextKey = PeekNextDestinationKey(airplane, out retour);

        GateWO best = null;
        foreach (TerminalWO terminal in airport.Terminals)
        {
            foreach (GateWO gate in terminal.Gates)
            {
                if (IsGateOccupied(gate, airplane))
                    continue;

                if (nextKey != null && gate.DestinationKey == nextKey)
                    return gate;

                if (best == null || (string.IsNullOrEmpty(gate.DestinationKey) && !string.IsNullOrEmpty(best.DestinationKey)))
                    best = gate;
            }
        }
        return best;
    }

    private static bool IsGateOccupied(GateWO gate, AirplaneWO except)
    {
        List<AirplaneWO> airplanes = AMCore.Instance.worldData.airplanes;
        for (int i = airplanes.Count; --i > -1; )
        {
            if (airplanes[i] != except && airplanes[i].CurrentGateID == gate.ID)
                return true;
        }
        return false;
    }
    #endregion

    #region Runways
    /// <summary>
    /// A runway of the airport that no airplane holds (taxiing to it for takeoff, or descending
    /// and landing on it), or null.
    /// </summary>
    public static AirportEntityWO GetAvailableRunway(AirportWO airport)
    {
        return GetAvailableRunway(airport, null);
    }

    private static AirportEntityWO GetAvailableRunway(AirportWO airport, AirportEntityType[] runwayTypes)
    {
        foreach (AirportEntityWO entity in airport.Entities)
        {
            if (entity.mySharedInfo == null || entity.mySharedInfo.EntityFunction != AirportEntityFunction.runway)
                continue;
            if (runwayTypes != null && System.Array.IndexOf(runwayTypes, entity.myData.airportEntityType) == -1)
                continue;
            if (!IsRunwayHeld(entity))
                return entity;
        }
        return null;
    }

    private static bool IsRunwayHeld(AirportEntityWO runway)
    {
        List<AirplaneWO> airplanes = AMCore.Instance.worldData.airplanes;
        for (int i = airplanes.Count; --i > -1; )
        {
            if (airplanes[i].CurrentRunwayID == runway.ID)
                return true;
        }
        return false;
    }

    /// <summary>
    /// The runway types the airplane may land on, or null for any runway. As AirplaneSharedInfo
    /// says, a plane that needs a (long) reinforced runway may use any runway while none of the
    /// player's airports has such a runway.
    /// </summary>
    private static AirportEntityType[] GetRequiredRunwayTypes(AirplaneWO airplane, out AirplaneInAirQueueReason reason)
    {
        AirportEntityType[] types = null;
        reason = AirplaneInAirQueueReason.none;

        if (airplane.mySharedInfo.requiresReinforcedRunwayLong)
        {
            types = new AirportEntityType[] { AirportEntityType.runwayReinforcedLong };
            reason = AirplaneInAirQueueReason.needsReinforcedRunwayLong;
        }
        else if (airplane.mySharedInfo.requiresReinforcedRunway)
        {
            types = new AirportEntityType[] { AirportEntityType.runwayReinforced, AirportEntityType.runwayReinforcedLong };
            reason = AirplaneInAirQueueReason.needsReinforcedRunway;
        }

        if (types != null && !AMCore.Instance.worldData.airports.Exists(a => a.Owned && HasEntityOfType(a, types)))
        {
            types = null;
            reason = AirplaneInAirQueueReason.none;
        }
        return types;
    }

    private static bool HasEntityOfType(AirportWO airport, AirportEntityType[] types)
    {
        return airport.Entities.Exists(e => e.myData != null && System.Array.IndexOf(types, e.myData.airportEntityType) != -1);
    }

    /// <summary>
    /// Landing clearance at the destination: a runway the plane may use (reinforced when it needs
    /// one), free, and room in the airport's landing slots. On clearance the plane is counted at
    /// the destination; otherwise reason tells why it has to wait in the air.
    /// </summary>
    public static bool CheckReadyForLanding(AirplaneWO airplane, out AirportEntityWO runway, out AirplaneInAirQueueReason reason)
    {
        runway = null;
        reason = AirplaneInAirQueueReason.none;

        AirportWO destination = airplane.CurrentDestination;
        if (destination == null)
            return false;

        AirportEntityType[] runwayTypes = null;
        if (!destination.isDiversionAirport)
        {
            AirplaneInAirQueueReason requirement;
            runwayTypes = GetRequiredRunwayTypes(airplane, out requirement);
            if (runwayTypes != null && !HasEntityOfType(destination, runwayTypes))
            {
                reason = requirement;
                return false;
            }
        }

        AirportEntityWO freeRunway = GetAvailableRunway(destination, runwayTypes);
        if (freeRunway == null)
        {
            reason = AirplaneInAirQueueReason.ranwaysOccupied;
            return false;
        }

        if (!destination.AddAirplane(airplane))
        {
            reason = AirplaneInAirQueueReason.notEnoughCapacity;
            return false;
        }

        runway = freeRunway;
        return true;
    }

    /// <summary>
    /// Takeoff clearance on the runway the plane taxied to: its destination must still exist, and
    /// no other plane may be using the runway. Landing traffic goes first; of two planes taxiing
    /// to the same runway the one with the lower ID goes first.
    /// </summary>
    public static bool CheckTakeoffClearance(AirplaneWO airplane)
    {
        if (airplane.CurrentDestination == null)
            return false;

        List<AirplaneWO> airplanes = AMCore.Instance.worldData.airplanes;
        for (int i = airplanes.Count; --i > -1; )
        {
            AirplaneWO other = airplanes[i];
            if (other == airplane || other.CurrentRunwayID != airplane.CurrentRunwayID)
                continue;

            if (other.State == AirplaneState.isDescending || other.State == AirplaneState.isLanding)
                return false;
            if (other.State == AirplaneState.taxiToRunway && other.ID < airplane.ID)
                return false;
        }
        return true;
    }
    #endregion

    #region Maintenance and de-icing
    /// <summary>
    /// Health below the settings' share of the airplane's maximum health.
    /// </summary>
    public static bool CheckNeedsMaintenance(AirplaneWO airplane)
    {
        return airplane.Health < airplane.mySharedInfo.MaxHealth * AMCore.Instance.settings.airplaneState.maintenanceHealthThreshold;
    }

    /// <summary>
    /// Ice at or above the settings' threshold.
    /// </summary>
    public static bool CheckNeedsDeicing(AirplaneWO airplane)
    {
        return airplane.AmountOfIce >= AMCore.Instance.settings.airplaneState.deicingAmountThreshold;
    }

    /// <summary>
    /// The airport's maintenance building (a hangar) with the highest maintenance bonus, or null.
    /// </summary>
    public static AirportEntityWO GetPrimairyMaintenanceBuilding(AirportWO airport)
    {
        AirportEntityWO best = null;
        foreach (AirportEntityWO entity in airport.Entities)
        {
            AirportEntitySharedInfo info = entity.mySharedInfo;
            if (info == null || info.EntityFunction != AirportEntityFunction.maintenance)
                continue;

            if (best == null || info.MaintenancePercentageInc > best.mySharedInfo.MaintenancePercentageInc)
                best = entity;
        }
        return best;
    }

    /// <summary>
    /// The airport's first de-icing station, or null.
    /// </summary>
    public static AirportEntityWO GetPrimairyDeicingBuilding(AirportWO airport)
    {
        return airport.Entities.Find(e => e.myData != null && e.myData.airportEntityType == AirportEntityType.hangarModernDeicingStation);
    }

    /// <summary>
    /// Ice removed per unit of game time: the base speed, plus the extra speed for every de-icing
    /// station beyond the first.
    /// </summary>
    public static float GetDeiceSpeed(AirportWO airport)
    {
        AirplaneStateSettings settings = AMCore.Instance.settings.airplaneState;
        int stations = airport.Entities.FindAll(e => e.myData != null && e.myData.airportEntityType == AirportEntityType.hangarModernDeicingStation).Count;
        return settings.deicingBaseRepairSpeed + settings.deicingExtraRepairSpeed * Mathf.Max(0, stations - 1);
    }

    /// <summary>
    /// The maintenance bonus (percent) of all the airport's buildings, at most
    /// AirportEntitySharedInfo.MAINTENANCE_PERCENTAGE_MAX.
    /// </summary>
    public static float GetMaintenancePercentageInc(AirportWO airport)
    {
        float percentage = 0f;
        foreach (AirportEntityWO entity in airport.GetAllAirportEntities())
        {
            percentage += entity.mySharedInfo.MaintenancePercentageInc;
        }
        return Mathf.Min(percentage, AirportEntitySharedInfo.MAINTENANCE_PERCENTAGE_MAX);
    }
    #endregion

    #region Visuals
    public static void HideAllPlanes()
    {
        foreach (AirplaneWO airplane in AMCore.Instance.worldData.airplanes)
        {
            if (airplane.myComponent != null)
                airplane.myComponent.Visualize = false;
        }
    }

    /// <summary>
    /// Each plane shows again as its state asks (only airborne planes are visible on the globe).
    /// </summary>
    public static void ShowAllPlanes()
    {
        foreach (AirplaneWO airplane in AMCore.Instance.worldData.airplanes)
        {
            if (airplane.myComponent != null)
                airplane.myComponent.UpdateVisibility();
        }
    }
    #endregion

    #region Statemachine maintenance
    /// <summary>
    /// Repairs airplane states that point at things that are gone (after loading, before saving):
    /// a plane whose airport, gate, runway or destination no longer exists starts over, idle, at
    /// an airport of its route.
    /// </summary>
    public static void PerformStatemachineMaintenance(bool printLogs)
    {
        WorldData worldData = AMCore.Instance.worldData;
        AirplanesController controller = AMCore.Instance.controllers.airplanes;
        int fixedCount = 0;

        foreach (AirplaneWO airplane in worldData.airplanes)
        {
            if (airplane.DestinationKeys == null)
                airplane.DestinationKeys = new List<string>();

            if (airplane.DiversionRestoreRequired && (airplane.DiversionRestoreDestinations == null || airplane.DiversionRestoreDestinations.Count == 0))
                airplane.DiversionRestoreRequired = false;

            string resetAirportKey = null;
            AirportWO airport = airplane.CurrentAirport;
            if (airport == null)
            {
                resetAirportKey = airplane.DestinationKeys.Find(key => worldData.GetAirportByKey(key) != null);
                if (resetAirportKey == null)
                    continue;
            }
            else
            {
                switch (airplane.State)
                {
                    case AirplaneState.taxiToGate:
                    case AirplaneState.atGate:
                    case AirplaneState.taxiToDropOff:
                    case AirplaneState.atDropOff:
                        if (airport.GetGateByID(airplane.CurrentGateID) == null)
                            resetAirportKey = airport.Key;
                        break;
                    case AirplaneState.taxiToRunway:
                        if (!(worldData.GetWorldObjectByID(airplane.CurrentRunwayID) is AirportEntityWO))
                            resetAirportKey = airport.Key;
                        break;
                    case AirplaneState.isDeparting:
                    case AirplaneState.isFlying:
                    case AirplaneState.inAirQueue:
                    case AirplaneState.isDescending:
                    case AirplaneState.isLanding:
                    case AirplaneState.gotoDiversionAirport:
                        if (airplane.CurrentDestination == null)
                            resetAirportKey = airport.Key;
                        break;
                }
            }

            if (resetAirportKey != null)
            {
                controller.ResetAirplaneState(airplane, resetAirportKey);
                fixedCount++;
            }
        }

        if (printLogs || fixedCount > 0)
            Log.Do(DebugPriority.Low, "AirplanesStateHelper.PerformStatemachineMaintenance: airplanes reset: " + fixedCount);
    }
    #endregion
}
