/*
 * Holds the game world's airplanes, airports and passengers and answers lookups over the tree
 * below them: each airport owns terminals, each terminal owns gates, and each airport also owns
 * entities and connections. InitAllWorldObjects is the start-up path. It first checks and repairs
 * object IDs, which resets the shared ID counter and recycle queue on WorldObject. It then
 * initializes airports with their terminals, gates and entities, then airplanes and passengers,
 * and finally runs the state-machine helpers. Lookups by ID or key are linear scans over these
 * lists, and the context-menu methods are editor tools that print or bulk-edit the same data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using Newtonsoft.Json;
using System.Text;
using BRAROZA;
using JalteVex.Garvavik;

/// <summary>
/// Being a MonoBehaviour, every ContextMenu method below can be run from this component's inspector
/// menu in the Unity editor.
/// </summary>
[Serializable]
public class WorldData : MonoBehaviour
{
    /// <summary>
    /// The three top-level collections; terminals, gates, entities and connections are reached only
    /// through airports. Dispose sets all three to null, after which every method that iterates
    /// them throws.
    /// </summary>
    [Savable]
    public List<AirplaneWO> airplanes;
    [Savable]
    public List<AirportWO> airports;
    [Savable]
    public List<PassengerWO> passengers;

    #region constructor + init methods

    public WorldData()
    {
    }

    /// <summary>
    /// The integrity check must come first so duplicate IDs are renumbered and the ID counter and
    /// recycle queue are rebuilt before any Init call runs. Terminals are initialized before their
    /// gates, and the state-machine maintenance runs only after every object has had Init.
    /// </summary>
    public void InitAllWorldObjects()
    {
        this.CheckWorldObjectIntegrity(true);

        foreach (AirportWO a in this.airports)
        {
            a.Init();

            foreach (TerminalWO t in a.Terminals)
            {
                t.Init();
                foreach (GateWO g in t.Gates)
                {
                    g.Init();
                }
            }

            foreach (AirportEntityWO ae in a.Entities)
            {
                ae.Init();
            }
        }

        foreach (AirplaneWO wo in this.airplanes)
        {
            wo.Init();
        }

        foreach (PassengerWO wo in this.passengers)
        {
            wo.Init();
        }
        this.PerformAllStatemachineMaintenance();
    }

    public void PerformAllStatemachineMaintenance()
    {
        // One try covers all five calls, so an exception in any helper skips the helpers after it;
        // the error is logged with its stack trace and not rethrown.
        try
        {
            AirplanesStateHelper.PerformStatemachineMaintenance(false);
            AirportsStateHelper.PerformStatemachineMaintenance();
            AirportEntitiesStateHelper.PerformStatemachineMaintenance();
            PassengersStateHelper.PerformStatemachineMaintenance();
            PassengersStateHelper.CollapsePassengerQueues(this);
        }
        catch (Exception ex)
        {
            BRAROZA.Log.DoError(DebugPriority.HIGH, ex.Message + ex.StackTrace, null);
        }
    }

    #endregion

    public void SetSaveData( WorldData savedWorldData )
    {
        // The saved data is passed as the first argument and this instance as the second; how the
        // two are combined is decided by WorldObjectHelper.
        WorldObjectHelper.MergeWorldData(savedWorldData, this);
    }

    #region getters

    public AirportWO GetAirportByKey(string Key)
    {
        // List.Find returns the first airport with the key, or null when none matches.
        return this.airports.Find(item => item.Key == Key);
    }

    /// <summary>
    /// Searches airplanes, then each airport, its terminals and their gates, walking each list from
    /// its end; the first object whose ID matches is returned, or null. Airport entities and
    /// passengers are not searched.
    /// </summary>
    public IPassengersQueueWO GetPassengersQueueByID(int ID)
    {
        int counter = airplanes.Count;
        while (--counter > -1)
        {
            if (airplanes[counter].ID == ID)
            {
                return airplanes[counter];
            }
        }

        counter = airports.Count;
        while (--counter > -1)
        {
            AirportWO curAirportWO = airports[counter];
            if (curAirportWO.ID == ID)
            {
                return curAirportWO;
            }
            int counter2 = curAirportWO.Terminals.Count;
            while (--counter2 > -1)
            {
                TerminalWO terminalWO = curAirportWO.Terminals[counter2];
                if (terminalWO.ID == ID)
                {
                    return terminalWO;
                }
                int counter3 = terminalWO.Gates.Count;
                while (--counter3 > -1)
                {
                    if (terminalWO.Gates[counter3].ID == ID)
                    {
                        return terminalWO.Gates[counter3];
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Same walk as GetPassengersQueueByID, with each airport's entities also checked after its
    /// terminals and gates. Passengers are scanned last and only when searchPassengers is true, so
    /// a passenger ID returns null by default.
    /// </summary>
    public WorldObject GetWorldObjectByID(int ID, bool searchPassengers = false)
    {
        int counter = airplanes.Count;
        while (--counter > -1)
        {
            if (airplanes[counter].ID == ID)
            {
                return airplanes[counter];
            }
        }

        counter = airports.Count;
        while (--counter > -1)
        {
            AirportWO curAirportWO = airports[counter];
            if (curAirportWO.ID == ID)
            {
                return curAirportWO;
            }

            int counter2 = curAirportWO.Terminals.Count;
            while (--counter2 > -1)
            {
                TerminalWO terminalWO = curAirportWO.Terminals[counter2];
                if (terminalWO.ID == ID)
                {
                    return terminalWO;
                }
                int counter3 = terminalWO.Gates.Count;
                while (--counter3 > -1)
                {
                    if (terminalWO.Gates[counter3].ID == ID)
                    {
                        return terminalWO.Gates[counter3];
                    }
                }
            }

            counter2 = curAirportWO.Entities.Count;
            while (--counter2 > -1)
            {
                if (curAirportWO.Entities[counter2].ID == ID)
                {
                    return curAirportWO.Entities[counter2];
                }
            }
        }
        if (searchPassengers)
        {
            return this.passengers.Find( item => item.ID == ID );
        }

        return null;
    }

    public List<WorldObject> GetAllWorldObjects()
    {
        // The capacity covers only the three top-level lists; the list grows as entities,
        // terminals and gates are appended.
        List<WorldObject> result = new List<WorldObject>(this.airports.Count + this.airplanes.Count + this.passengers.Count);
        // Resulting order is all airports, all airplanes, all passengers, then per airport its
        // entities, its terminals and their gates; CheckWorldObjectIntegrity relies on this list
        // containing every object that carries an ID.
        result.AddRange(this.airports.ToArray());
        result.AddRange(this.airplanes.ToArray());
        result.AddRange(this.passengers.ToArray());
        foreach (AirportWO wo in this.airports)
        {
            // buildings are added in 2 steps 
            result.AddRange(wo.Entities.ToArray());
            result.AddRange(wo.Terminals.ToArray());
            
            // then added newly appointed Gates.
            foreach (TerminalWO terminalWO in wo.Terminals)
            {
                result.AddRange(terminalWO.Gates.ToArray());
            }
        }
        return result;
    }

    public IPassengersQueueWO[] GetAllPassengersQueueWorldObjects()
    {
        // Only airplanes, airports, terminals and gates are collected; entities and passengers are
        // left out, matching the types GetPassengersQueueByID can return.
        List<IPassengersQueueWO> result = new List<IPassengersQueueWO>(this.airports.Count + this.airplanes.Count);
        foreach (AirplaneWO awo in this.airplanes)
        {
            result.Add(awo);
        }
        foreach (AirportWO wo in this.airports)
        {
            result.Add(wo);
            foreach (TerminalWO terminalWO in wo.Terminals)
            {
                result.Add(terminalWO);
                foreach (GateWO gateWO in terminalWO.Gates)
                {
                    result.Add(gateWO);
                }
            }
        }
        return result.ToArray();
    }

    public GateWO GetGateByID(int gateID)
    {
        // We don't save this reference, it's okay to find it.
        // Keep in mind that this is callend very often (also when things are neither initialized nor loaded!)
        foreach (var airport in airports)
        {
            foreach (var terminal in airport.Terminals)
            {
                // Returns the first gate with the ID across all airports and terminals, or null
                // when no gate matches.
                var gateWO = terminal.Gates.Find(item => item.ID == gateID);
                if (gateWO != null)
                {
                    return gateWO;
                }
            }
        }
        return null;
    }



    public List<ConnectionData> GetAllConnections()
    {
        // Concatenates each airport's Connections in airport order into a new list, so clearing or
        // adding to the result leaves the airports' lists unchanged.
        List<ConnectionData> result = new List<ConnectionData>();
        foreach (AirportWO curAirportWO in this.airports)
        {
            result.AddRange(curAirportWO.Connections);
        }
        return result;
    }

    public void GetConnectionsByKeys(string airportKeyA, string airportKeyB, out ConnectionData connectionAB, out ConnectionData connectionBA)
    {
        var airportAWO = this.airports.Find(item => item.Key == airportKeyA);
        var airportBWO = this.airports.Find(item => item.Key == airportKeyB);
        // If either key has no airport, both outputs are null; otherwise each direction is looked
        // up on its own and may still be null, so callers must test both.
        if (airportAWO == null || airportBWO == null)
        {
            connectionAB = null;
            connectionBA = null;
        }
        else
        {
            connectionAB = airportAWO.Connections.Find(item => item.DestinationKey == airportKeyB);
            connectionBA = airportBWO.Connections.Find(item => item.DestinationKey == airportKeyA);
        }
    }

    public AirportWO[] GetAirportsFromKeys(string[] Keys)
    {
        List<AirportWO> result = new List<AirportWO>();
        foreach (string key in Keys)
        {
            // Null entries in the airport list are skipped. Keys with no airport are dropped, so
            // the result can be shorter than Keys; it keeps the order of Keys, and a key given
            // twice yields the airport twice.
            AirportWO curWo = this.airports.Find(item => item != null && item.Key == key);
            if (curWo != null)
            {
                result.Add(curWo);
            }
        }
        return result.ToArray();
    }

    #endregion

    #region internal methods

    /// <summary>
    /// Returns the first item whose component transform is lookFor or has lookFor among its
    /// children, or null. Items without a component are skipped, and each element must be a
    /// WorldObject because foreach casts it.
    /// </summary>
    private WorldObject findWOByTransformInList(IEnumerable list, Transform lookFor)
    {
        foreach (WorldObject item in list)
        {
            var item_WOC = item.GetMyComponent();
            if (item_WOC == null)
            {
                continue;
            }
            if (item_WOC.GetTransform() == lookFor)
            {
                return item as WorldObject;
            }

            Transform[] allChildren = GameObjectHelper.GetAllChildren(item_WOC.GetTransform());
            foreach (Transform t in allChildren)
            {
                if (t == lookFor)
                {
                    return item as WorldObject;
                }
            }
        }
        return null;
    }

    #endregion

    #region WorldObject ID handling

    [ContextMenu("Check WorldObject Integrity")]
    public bool CheckWorldObjectIntegrity(bool printLogs = true)
    {
        // Elapsed time is measured only for the log line, converted to milliseconds further down.
        float time = Time.realtimeSinceStartup;
        // This is the shared recycle queue on WorldObject itself, so clearing and refilling it
        // here replaces the pool used elsewhere.
        Queue<int> recycledIds = WorldObject.IDRecycle;
        recycledIds.Clear();
        List<int> errorIDs = new List<int>();
        bool integrityIntact = true;

        int maxID = 0;
        int errorCount = 0;
        int fixedCount = 0;

        List<WorldObject> objects = this.GetAllWorldObjects();
        // A null entry is counted as an error but leaves its slot at the default 0, so 0 takes
        // part in the sort and the gap scan below.
        int[] idsSorted = new int[objects.Count];
        int i = objects.Count;
        while (--i > -1)
        {
            if (objects[i] == null)
            {
                errorCount++;
            }
            else
            {
                idsSorted[i] = objects[i].ID;
            }
        }

        // Ascending sort puts equal IDs next to each other, which both the duplicate scan and the
        // gap scan depend on.
        Array.Sort<int>(idsSorted, (ID1, ID2) => ID1.CompareTo(ID2));

        int length = idsSorted.Length;
        int j = length;
        while (--j > -1)
        {
            //current id
            int currID = idsSorted[j];

			maxID = Math.Max(currID, maxID);

            // k runs from the last index down to j and skips j, so each position is compared with
            // every later one. With IDs 5 at positions 2, 3 and 4, j=3 finds one match and j=2
            // finds two, so errorCount rises by 3 while errorIDs holds 5 once.
            int jj = j - 1;
            int k = length;
            while (--k > jj)
            {
                if (j == k)
                {
                    continue;
                }

                int nextID = idsSorted[k];

                if (currID == nextID)
                {
                    if (!errorIDs.Contains(currID))
                    {
                        errorIDs.Add(currID);
                    }

                    errorCount++;
                    integrityIntact = false;

                    if (printLogs)
                    {
                        // j and k index the sorted ID array, and the same numbers are used to pick
                        // entries from objects for the log text.
                        Log.DoWarning(DebugPriority.CRITICAL, "Error " + currID + " : " + 
                            objects[j].GetType().Name + " - " + 
                            objects[k].GetType().Name, null);
                    }
                }
            }
        }

        // fix errors (leave clean IDs intact)
        if (errorIDs.Count > 0)
        {
            // Fill error array with new ID's
            j = errorIDs.Count;
            // For each duplicated ID only the first object GetWorldObjectByID finds, passengers
            // included, gets a new ID above maxID. For example, with maxID 40 and errorIDs [12,
            // 7], ID 7 becomes 41 and ID 12 becomes 42. maxID already counts these, so the counter
            // set after this starts above them.
            while (--j > -1)
            {
                // look for match
                WorldObject wo = this.GetWorldObjectByID(errorIDs[j], true);
                if (wo != null)
                {
                    // set new id and increment
					wo.SetID(++maxID);
                    // log
                    fixedCount++;
                }
            }
        }

        // Fill ID recycling pool with missing ID's
        length = idsSorted.Length - 1;
        // The gaps come from the IDs as they were before renumbering. New IDs lie above the old
        // maximum, so they never fall inside a gap.
        j = 0;
        for (; j < length; j++)
        {
            int curr = idsSorted[j];
            int next = idsSorted[j + 1];
            // Equal neighbours give a difference of 0 and adjacent ones a difference of 1, so
            // neither adds anything. Sorted IDs [1, 2, 5, 6] enqueue 3 and 4 in rising order.
            if (next - curr > 1)
            {
                // Found divider!
                for (int m = curr + 1; m < next; m++)
                {
                    recycledIds.Enqueue(m);
                }
            }
        }

        time = (Time.realtimeSinceStartup - time) * 1000;

        if (printLogs)
        {
            if (integrityIntact)
            {
                // Logged as a warning on success and as an error on failure, each with the
                // recycle-pool size, object count and elapsed milliseconds.
                Log.DoWarning(DebugPriority.CRITICAL, "Check WorldObject Integrity SUCCES! ID's scheduled for recycling: "
                    + recycledIds.Count + " ( checked:" + objects.Count + " items in  " + time + " ms!)", null);
            }
            else
            {
                Log.DoError(DebugPriority.HIGH, "Check WorldObject Integrity FAILED! Errors: "
                    + errorCount + ", fixed: " + fixedCount + ", ID's scheduled for recycling: " + recycledIds.Count + " ( checked:" + objects.Count + " items in  " + time + " ms!)", null);
            }
        }

        // Always set incrementor to max + 1
        WorldObject.IDinc = (maxID + 1);

        // True only when no duplicate ID was found; nulls raise errorCount but do not make this
        // false.
        return integrityIntact;
    }

    /// <summary>
    /// Each list is disposed from its end, then the field is set to null; a second call skips the
    /// null lists. Terminals, gates and entities are not disposed here directly.
    /// </summary>
    public void Dispose()
    {
        if (this.airplanes != null)
        {
            int index = this.airplanes.Count;
            while (--index > -1)
            {
                this.airplanes[index].Dispose();
            }
            this.airplanes = null;
        }

        if (this.airports != null)
        {
            int index = this.airports.Count;
            while (--index > -1)
            {
                this.airports[index].Dispose();
            }
            this.airports = null;
        }

        if (this.passengers != null)
        {
            int index = this.passengers.Count;
            while (--index > -1)
            {
                this.passengers[index].Dispose();
            }
            this.passengers = null;
        }
    }

    [ContextMenu("Show Current WorldObject Index-Incrementor")]
    void ShowWOIdInc()
    {
        // Prints the counter that CheckWorldObjectIntegrity last set to the highest ID plus one.
        Log.DoWarning(DebugPriority.CRITICAL, "WorldObject.IDinc: " + WorldObject.IDinc, null);
    }

    #endregion

    #region Debugging methods


    [ContextMenu("Clear All Connections + Gate-Destinations")]
    void ClearAllDestinations()
    {
        // cGates counts only gates that had a non-empty destination key; gates already null or
        // empty are skipped and left as they are.
        int cGates = 0;
        int cConn = 0;

        foreach (AirportWO airportWO in this.airports)
        {
            foreach (TerminalWO terminalWO in airportWO.Terminals)
            {
                foreach (GateWO gateWO in terminalWO.Gates)
                {
                    if (gateWO.DestinationKey == null || gateWO.DestinationKey == string.Empty)
                    {
                        continue;
                    }
                    cGates++;
                    gateWO.DestinationKey = null;
                }
            }
            // The connection count is taken before the list is cleared so the log reports how many
            // were removed.
            cConn += airportWO.Connections.Count;
            airportWO.Connections.Clear();
        }
        Log.DoWarning(DebugPriority.CRITICAL, "Cleared " + cConn + " connections and " + cGates + " gate-destination keys...", null);
    }

	[ContextMenu("Set all Connection Popularity Points to Minimum of  One!")]
    void SetAllConnectionPPsToOne()
    {
        foreach (AirportWO airportWO in this.airports)
        {

            foreach (ConnectionData connectionWO in airportWO.Connections)
            {
                // Raises values below 1 to 1 and leaves the rest: 0 becomes 1 and 3 stays 3.
                connectionWO.PopularityPoints = Mathf.Max(connectionWO.PopularityPoints, 1);
			}
		}
	}

    [ContextMenu("Randomize Airport prefab rotation")]
    void RandomizeAirportRotations()
    {
        // Each airport gets a random X in [-45, 45] and Y in [-180, 180]; the float overload of
        // Random.Range includes both ends.
        float xRange = 45.00f;
        float yRange = 180.00f;
        foreach (AirportWO airportWO in this.airports)
        {
            airportWO.ScenePrefabRotation = new Vector2(UnityEngine.Random.Range(-xRange, xRange), UnityEngine.Random.Range(-yRange, yRange));
        }
        Log.DoWarning(DebugPriority.CRITICAL, "Randomize airport rotations done!", null);
    }

    [ContextMenu("Remove all Buildings + Terminals + Connections")]
    public void ClearAllBuildingsAndConnections()
    {
        foreach (AirportWO airportWO in this.airports)
        {
            // Clearing Terminals also drops their gates, so the ClearAllDestinations call below
            // finds no gates and logs a gate count of 0, but it still clears every airport's
            // connections.
            airportWO.Terminals.Clear();
            airportWO.Entities.Clear();
            // Marks each airport's entity data as no longer current after its entities are
            // removed.
            airportWO.entitiesUpToDate = false;
        }
        this.ClearAllDestinations();
        Log.DoWarning(DebugPriority.CRITICAL, "All Buildings/Terminals/Connections cleared!", null);
    }

    [ContextMenu("Debug selected Airplanes")]
    void ShowSelectedPlanes()
    {
        int count = 0;
        foreach (AirplaneWO planeWO in this.airplanes)
        {
            // Reads myComponent.isSelected on every airplane, so each plane needs a component here
            // or this throws.
            if (planeWO.myComponent.isSelected)
            {
                count++;
            }
        }
        Log.Do(DebugPriority.MEDIUM, "Selected planes: " + count, null);
    }

    [ContextMenu("Debug selected Airports")]
    void ShowSelectedAirports()
    {
        int count = 0;
        foreach (AirportWO airportWO in this.airports)
        {
            if (airportWO.myComponent.isSelected)
            {
                count++;
            }
        }
        Log.Do(DebugPriority.MEDIUM, "Selected airports: " + count, null);
    }

    [ContextMenu("Set all Airports to OWNED")]
    void OwnAllAirports()
    {
        foreach (AirportWO airportWO in this.airports)
        {
            airportWO.Owned = true;
        }
        Log.DoWarning(DebugPriority.CRITICAL, "Done: you now own all airports", null);
    }

    [ContextMenu("Fix orphaned upgrades")]
    public void FixOrphanedUpgrades()
    {
        AirportEntitiesStateHelper.FixOrphanedUpgrades();
    }

    [ContextMenu("Set All Gate-ParentTerminal to correct Terminals")]
    public void FixGateParentTerminals()
    {
        AirportEntitiesStateHelper.FixGateParentTerminals();
    }

    [ContextMenu("Set All Entity-ParentAirportKeys to the correct AirportKey")]
    public void FixAirportEntityParentKeys()
    {
        AirportEntitiesStateHelper.FixAirportEntityParentKeys();
    }

    [ContextMenu("Remove all Modern buildings")]
    void RemoveAllModernBuildings()
    {
        int countErasRemoved = 0;
        int countRunwaysReset = 0;
        // SetDirty is called before the sharedInfo check, so it also runs when the method returns
        // early.
        AMCore.SetDirty();
        if (AMCore.Instance.libraries.sharedInfo == null)
        {
            Log.DoWarning(DebugPriority.CRITICAL, "No shared info found!", null);
            return;
        }

        foreach (AirportWO airport in this.airports)
        {
            // remove entities
            int counter3 = airport.Entities.Count;
            // Entities are walked from the end so RemoveAt does not shift items that are still
            // unvisited.
            while (--counter3 > -1)
            {
                // Runways are kept whatever their era: they are set to the sand runway type and
                // counted, and the era test is skipped for them.
                if (airport.Entities[counter3].mySharedInfo.EntityFunction == AirportEntityFunction.runway)
                {
                    airport.Entities[counter3].myData.airportEntityType = AirportEntityType.runwaySand;
                    countRunwaysReset++;
                    continue;
                }

                // This relies on Era ordering, so only eras strictly later than Global
                // are removed.
                if (airport.Entities[counter3].mySharedInfo.EraClass > Era.Global)
                {
                    airport.Entities.RemoveAt(counter3);
                    countErasRemoved++;
                }
            }

            // remove terminals + gates
            counter3 = airport.Terminals.Count;
            while (--counter3 > -1)
            {
                TerminalWO terminal = airport.Terminals[counter3];
                int counter2 = terminal.Gates.Count;
                while (--counter2 > -1)
                {
                    // A terminal's gates are checked before the terminal itself; when the terminal
                    // is then removed, its remaining gates go with it and are not counted.
                    if (terminal.Gates[counter2].mySharedInfo.EraClass > Era.Global)
                    {
                        terminal.Gates.RemoveAt(counter2);
                        countErasRemoved++;
                    }
                }
                if (airport.Terminals[counter3].mySharedInfo.EraClass > Era.Global)
                {
                    airport.Terminals.RemoveAt(counter3);
                    countErasRemoved++;
                }
            }
        }
        Log.DoWarning(DebugPriority.CRITICAL, "Done: removed " + countErasRemoved + " buildings, runways reset: " + countRunwaysReset, null);
        // Runs after all removals so the helper sees the reduced entity lists.
        this.FixOrphanedUpgrades();
    }

    [ContextMenu("AUTO calc airport popularity")]
    public void AutoCalcAirportPopularity()
    {
        // separate scores and differentiate poorly based on price
        int minPopularity = 8;
        // Popularity slots are clamped to the range 8 to 35.
        int maxPopularity = 35;
        int maxPrice = 300000;
        foreach (AirportWO airport in this.airports)
        {

            // The ratio is clamped to 0..1, so prices at or above 300000 all give a scalar of 1.
            float scalar = Mathf.Clamp01(airport.Price / maxPrice);  // linear scalar
            // For a scalar of 0.5, expScalar is 1 - 0.5 * 0.5 = 0.75, and 0.75 * 35 = 26.25
            // truncates to 26 slots. A scalar of 0 gives 0 slots, which the clamp raises to 8.
            float expScalar = 1f - (1f - scalar) * (1f - scalar);   // inverted exponential growth. starts of as linear, but flattens of quickly
            airport.BasePopularitySlots = Mathf.Clamp( (int)(expScalar *maxPopularity), minPopularity,maxPopularity);


            Log.Do(DebugPriority.MEDIUM, airport.Key + ": " + airport.BasePopularitySlots + "  [ price: " + airport.Price + ", scalar: " + scalar + ", invExpoScalar: " + expScalar + "]", null);
        }
    }

    [ContextMenu("Print all airport prices")]
    public void PrintAirportPrices()
    {
        string minKey = string.Empty;
        string maxKey = string.Empty;
        // The sentinels start at the int extremes so the first airport replaces both. With no
        // airports the log shows empty keys next to these sentinel values.
        float minPrice = int.MaxValue;
        float maxPrice = int.MinValue;

        foreach (AirportWO airport in this.airports)
        {
            Log.Do(DebugPriority.MEDIUM, airport.Key + ": " + airport.Price, null);
            // Strict comparisons keep the first airport met when several share the lowest or
            // highest price.
            if (airport.Price < minPrice)
            {
                minKey = airport.Key;
                minPrice = airport.Price;
            }
            if (airport.Price > maxPrice)
            {
                maxKey = airport.Key;
                maxPrice = airport.Price;
            }
        }
        Log.Do(DebugPriority.MEDIUM, "Min: " + minKey + "-> " + minPrice + ", Max: " + maxKey + "-> " + maxPrice, null);
    }
    
    [ContextMenu("Print all airport popularity")]
    public void PrintAirportPopularity()
    {
        foreach (AirportWO airport in this.airports)
        {
			int counter = 0;
			// Adds PopularitySlotsInc over the entities GetAllAirportEntities(false) returns, and
			// prints that sum beside the base value and the airport's own total.
			foreach (AirportEntityWO entity in airport.GetAllAirportEntities (false)) {
				counter += entity.mySharedInfo.PopularitySlotsInc;
			}
            
            Log.Do(DebugPriority.MEDIUM, airport.Key + " base: " + airport.BasePopularitySlots + ", extra: " + counter + ", total: " + (airport.GetPopularitySlots()), null);
        }
    }
    
    [ContextMenu("Print all airport luxury")]
    public void PrintAirportLuxury()
    {
        foreach (AirportWO airport in this.airports)
        {
            Log.Do(DebugPriority.MEDIUM, airport.Key + " happyness buff: " + (airport.GetHappinessPercentageInc()), null);
        }
    }

    [ContextMenu("Print Gate PassengerQueue")]
    void CheckGatePassengerQueue()
    {
        Log.Do(DebugPriority.MEDIUM, "Start CheckGatePassengerQueue", null);
        foreach (AirportWO airport in this.airports)
        {
            foreach (TerminalWO terminal in airport.Terminals)
            {
                foreach (GateWO gateWO in terminal.Gates)
                {
                    // Only gates with a null gatePassengers are reported; gates that have one
                    // produce no output.
                    if (gateWO.gatePassengers == null)
                    {
                        Log.Do(DebugPriority.MEDIUM, gateWO.ID + " has no gatePassengers! parentAirport: " + gateWO.ParentAirportKey + ", parentTerminal: " + gateWO.ParentTerminalID, null);
                    }
                }
            }
        }
    }
                	
    [ContextMenu("Print PassengerStates")]
    void DebugPassengerStates()
    {
        string result = "Start Passengers Debugging!\n\n";

        // The whole report is built in one StringBuilder and logged once, one line per passenger.
        StringBuilder builder = new StringBuilder(result); 
        foreach (PassengerWO passenger in passengers)
        {
            builder.Append("ID: "); builder.Append(passenger.ID);
            builder.Append(", isDisposed: "); builder.Append(passenger.isDisposed);
            builder.Append(", parent: "); builder.Append(passenger.ParentID);
            
            builder.Append(", state: ");  builder.Append(passenger.State.ToString());
            builder.Append(", statePosition: "); builder.Append(passenger.StatePosition);
            builder.Append(", stateDuration: "); builder.Append(passenger.StateDuration);
            
            builder.Append(", destination: "); builder.Append(passenger.DestinationKey);
            builder.Append(", currentAirport: "); builder.Append(passenger.CurrentAirportKey);
            builder.Append(", unitSize: "); builder.Append(passenger.UnitSize);
            builder.Append(", isTransfer: "); builder.Append(passenger.IsTransfer);
            // Visited airports are listed only for transfer passengers whose list is not null;
            // each key is followed by a dash, including the last.
            if (passenger.IsTransfer && passenger.VisitedAirports != null)
            {
                builder.Append(", visitedAirports: ");
                foreach (string airportKey in passenger.VisitedAirports)
                {
                    builder.Append(airportKey + "-");
                }
            }
            builder.Append("\n");
        }

        builder.Append("\nEnd Debugging Passengers!");
        Log.Do(DebugPriority.MEDIUM, builder.ToString(), null);
    }

    [ContextMenu ("Print all Airport data")]
    void PrintAirportData ()
    {
        string airportFullNames = string.Empty;
        foreach (AirportWO airport in airports) 
        {
            // Writes two lines per airport, each a prefixed key and a value separated by a
            // semicolon, and logs them all as one message.
            airportFullNames += "AirportFullName_" + airport.Key + ";" + airport.FullName + "\n";
            airportFullNames += "AirportCityName_" + airport.Key + ";" + airport.CityName + "\n";
        }
        Log.Do (DebugPriority.MEDIUM, airportFullNames, null);
    }

    #endregion
}
