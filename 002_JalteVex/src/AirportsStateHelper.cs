using BRAROZA;

/// <summary>
/// Keeps the airports' own state consistent with the rest of the world (after loading, before
/// saving).
/// </summary>
public static class AirportsStateHelper
{
    /// <summary>
    /// Drops connections to airports that no longer exist, gives every airport its passenger wave
    /// counters, and rebuilds each airport's airplane list from the airplanes: a plane counts at
    /// the airport it stands at, and at its destination once it has landing clearance (descending
    /// or landing). Planes in the air, or waiting in the air queue, count nowhere.
    /// </summary>
    public static void PerformStatemachineMaintenance()
    {
        WorldData worldData = AMCore.Instance.worldData;
        int removedConnections = 0;

        foreach (AirportWO airport in worldData.airports)
        {
            if (airport.waveData == null)
                airport.waveData = new PassengersWaveData();

            for (int i = airport.Connections.Count; --i > -1; )
            {
                if (worldData.GetAirportByKey(airport.Connections[i].DestinationKey) == null)
                {
                    airport.Connections[i].Dispose();
                    airport.Connections.RemoveAt(i);
                    removedConnections++;
                }
            }

            airport.airportAirplanes.Clear();
            airport.entitiesUpToDate = false;
        }

        foreach (AirplaneWO airplane in worldData.airplanes)
        {
            AirportWO airport = null;
            switch (airplane.State)
            {
                case AirplaneState.isFlying:
                case AirplaneState.inAirQueue:
                case AirplaneState.gotoDiversionAirport:
                    break;
                case AirplaneState.isDescending:
                case AirplaneState.isLanding:
                    airport = airplane.CurrentDestination;
                    break;
                default:
                    airport = airplane.CurrentAirport;
                    break;
            }

            if (airport != null)
                airport.airportAirplanes.Add(airplane);
        }

        if (removedConnections > 0)
            Log.DoWarning(DebugPriority.Medium, "AirportsStateHelper.PerformStatemachineMaintenance: removed connections to missing airports: " + removedConnections);
    }
}
