using System.Collections.Generic;
using BRAROZA;

/// <summary>
/// Repairs the links between airports, their buildings, terminals and gates, and answers whether
/// the routes of a gate or terminal can move to other gates when it is removed. The Fix methods
/// work on the given airports, or on all airports of the world.
/// </summary>
public static class AirportEntitiesStateHelper
{
    /// <summary>
    /// The routes of the removed gate (or of all gates of the removed terminal) can move when the
    /// airport has at least as many free gates left as there are routes to move.
    /// </summary>
    public static bool CheckIfGateMigrationIsPossible(AirportEntityWO airportEntity)
    {
        AirportWO airport = airportEntity.ParentAirport;
        if (airport == null)
            return false;

        List<GateWO> removedGates = new List<GateWO>();
        if (airportEntity is TerminalWO)
            removedGates.AddRange(((TerminalWO)airportEntity).Gates);
        else if (airportEntity is GateWO)
            removedGates.Add((GateWO)airportEntity);

        int routes = removedGates.FindAll(gate => !string.IsNullOrEmpty(gate.DestinationKey)).Count;

        int freeGates = 0;
        foreach (TerminalWO terminal in airport.Terminals)
        {
            foreach (GateWO gate in terminal.Gates)
            {
                if (!removedGates.Contains(gate) && string.IsNullOrEmpty(gate.DestinationKey))
                    freeGates++;
            }
        }

        return routes <= freeGates;
    }

    /// <summary>
    /// Every building, terminal and gate names the airport it belongs to.
    /// </summary>
    public static void FixAirportEntityParentKeys(List<AirportWO> airports = null)
    {
        if (airports == null)
            airports = AMCore.Instance.worldData.airports;

        int fixedCount = 0;
        foreach (AirportWO airport in airports)
        {
            foreach (AirportEntityWO entity in airport.Entities)
            {
                if (entity.ParentAirportKey != airport.Key) { entity.ParentAirportKey = airport.Key; fixedCount++; }
            }
            foreach (TerminalWO terminal in airport.Terminals)
            {
                if (terminal.ParentAirportKey != airport.Key) { terminal.ParentAirportKey = airport.Key; fixedCount++; }
                foreach (GateWO gate in terminal.Gates)
                {
                    if (gate.ParentAirportKey != airport.Key) { gate.ParentAirportKey = airport.Key; fixedCount++; }
                }
            }
        }

        if (fixedCount > 0)
            Log.Do(DebugPriority.Medium, "FixAirportEntityParentKeys: fixed " + fixedCount + " entities");
    }

    /// <summary>
    /// Every gate names the terminal that holds it.
    /// </summary>
    public static void FixGateParentTerminals(List<AirportWO> airports = null)
    {
        if (airports == null)
            airports = AMCore.Instance.worldData.airports;

        int fixedCount = 0;
        foreach (AirportWO airport in airports)
        {
            foreach (TerminalWO terminal in airport.Terminals)
            {
                foreach (GateWO gate in terminal.Gates)
                {
                    if (gate.ParentTerminalID != terminal.ID) { gate.ParentTerminalID = terminal.ID; fixedCount++; }
                }
            }
        }

        if (fixedCount > 0)
            Log.Do(DebugPriority.Medium, "FixGateParentTerminals: fixed " + fixedCount + " gates");
    }

    /// <summary>
    /// Removes upgrades whose main building is gone: a building that is not a main building sits
    /// in an upgrade slot of an area, and needs a main building (or terminal) in that area.
    /// </summary>
    public static void FixOrphanedUpgrades(List<AirportWO> airports = null)
    {
        if (airports == null)
            airports = AMCore.Instance.worldData.airports;

        int removedCount = 0;
        foreach (AirportWO airport in airports)
        {
            HashSet<string> mainAreas = new HashSet<string>();
            foreach (AirportEntityWO entity in airport.Entities)
            {
                if (entity.mySharedInfo != null && entity.mySharedInfo.isMainBuilding && entity.myData.areaName != null)
                    mainAreas.Add(entity.myData.areaName);
            }
            foreach (TerminalWO terminal in airport.Terminals)
            {
                if (terminal.myData.areaName != null)
                    mainAreas.Add(terminal.myData.areaName);
            }

            for (int i = airport.Entities.Count; --i > -1; )
            {
                AirportEntityWO entity = airport.Entities[i];
                if (entity.mySharedInfo == null || entity.mySharedInfo.isMainBuilding || string.IsNullOrEmpty(entity.myData.areaName))
                    continue;

                if (!mainAreas.Contains(entity.myData.areaName))
                {
                    airport.Entities.RemoveAt(i);
                    entity.Dispose();
                    airport.entitiesUpToDate = false;
                    removedCount++;
                }
            }
        }

        if (removedCount > 0)
            Log.Do(DebugPriority.Medium, "FixOrphanedUpgrades: removed " + removedCount + " upgrades");
    }

    /// <summary>
    /// Repairs parent links, and keeps gates and connections paired: a gate whose connection is
    /// gone is free again, and a connection without a gate takes a free gate of its airport.
    /// </summary>
    public static void PerformStatemachineMaintenance()
    {
        List<AirportWO> airports = AMCore.Instance.worldData.airports;
        FixAirportEntityParentKeys(airports);
        FixGateParentTerminals(airports);

        int fixedCount = 0;
        foreach (AirportWO airport in airports)
        {
            foreach (TerminalWO terminal in airport.Terminals)
            {
                foreach (GateWO gate in terminal.Gates)
                {
                    if (!string.IsNullOrEmpty(gate.DestinationKey) && airport.GetConnectionByDestinationKey(gate.DestinationKey) == null)
                    {
                        gate.DestinationKey = null;
                        fixedCount++;
                    }
                }
            }

            foreach (ConnectionData connection in airport.Connections)
            {
                if (airport.GetGateByDestinationKey(connection.DestinationKey) != null)
                    continue;

                GateWO[] freeGates = airport.GetAvailableGates();
                if (freeGates.Length > 0)
                {
                    freeGates[0].DestinationKey = connection.DestinationKey;
                    connection.ClearRelations();
                    fixedCount++;
                }
            }
        }

        if (fixedCount > 0)
            Log.Do(DebugPriority.Medium, "AirportEntitiesStateHelper.PerformStatemachineMaintenance: fixed " + fixedCount + " gates");
    }
}
