/*
 * Manages the airports in the world data and the two-way connections between them, and lifts timed
 * airport lockdowns as game time advances. Airports are added to and removed from the shared world
 * list, with events fired before and after each change. Scene pins are attached and detached
 * separately. A connection is always a pair of ConnectionData records, one on each airport, each
 * tied to a gate whose DestinationKey points at the other airport, so creation and removal touch
 * both sides together. Selling or stripping an airport removes its connections first, then clears
 * passengers down to gate level.
 */
using System.Collections.Generic;
using JalteVex.Garvavik;
using UnityEngine;

[System.Serializable()]
[ExecuteInEditMode]
public class AirportsController : BaseController, IGameTimeListener
{
    #region EVENTS

    public WorldObjectEvent OnAirportCreated;
    public WorldObjectEvent BeforeAirportRemoved;
    public WorldObjectEvent AfterAirportRemoved;

    public WorldObjectEvent BeforeAirportComponentAttached;
    public WorldObjectEvent BeforeAirportComponentDettached;
    public WorldObjectEvent AfterAirportComponentAttached;
    public WorldObjectEvent AfterAirportComponentDettached;

    public ConnectionEvent OnConnectionsCreated;
    public ConnectionEvent BeforeConnectionsRemoved;
    public ConnectionEvent AfterConnectionsRemoved;

    #endregion //EVENTS

    #region VARIABLES

    /// <summary>
    /// Parent transform for instantiated airport pins, resolved in Awake.
    /// </summary>
    UnityEngine.Transform spawnGOParent;
    /// <summary>
    /// Game-time span an airport stays disabled after its DisabledTimeStamp; UpdateGameTime and
    /// GetResumingDisableTime both measure against it.
    /// </summary>
    float lockDownTime = 250.0f;

    #endregion //VARIABLES

    #region INHERITANCE METHODS

    public void Awake()
    {
        // Pins go under the scene object named "WorldLayer" when one exists, otherwise under this
        // controller's own transform.
        GameObject layer = GameObject.Find("WorldLayer");
        spawnGOParent = (layer != null) ? layer.transform : this.transform;
    }

    void Start()
    {
        // Registering here makes the game clock call UpdateGameTime; OnDestroy unregisters with
        // the same priority so the listener is not left registered.
        GameTime.AddListener(GameTimePriority.passengersController, this);
    }

    void OnDestroy()
    {
        GameTime.RemoveListener(GameTimePriority.passengersController, this);
    }

    #endregion //INHERITANCE METHODS

    #region METHODS

    /// <summary>
    /// Passing -1 (the default) keeps the ID the new object assigns itself; any other value is
    /// forced onto it before Init.
    /// </summary>
    public AirportWO CreateNewAirportWO(int ID = -1)
    {
        AirportWO airportWO = new AirportWO();

        //ENFORCE GIVEN ID IF THE CALLER GIVES AN ID
        if (ID != -1)
        {
            airportWO.SetID(ID);
        }

        //INIT
        airportWO.Init();

        //ADD TO WORLD DATA
        AMCore.Instance.worldData.airports.Add(airportWO);

        //FIRE EVENT
        if (OnAirportCreated != null)
        {
            OnAirportCreated(airportWO);
        }

        return airportWO;
    }

    /// <summary>
    /// The Before event fires while the airport is still in the world list, so listeners can still
    /// reach it; Dispose runs last, after the After event. Connections and entities are not touched
    /// here.
    /// </summary>
    public void RemoveAirportWO(AirportWO airport)
    {
        //FIRE EVENT
        if (BeforeAirportRemoved != null)
        {
            BeforeAirportRemoved(airport);
        }

        //CLEAR PASSENGERS
        if (airport.airportPassengers != null)
        {
            airport.airportPassengers.Clear(true);
        }

        //CLEAR AIRPLANES AT THE AIRPORT
        if (airport.airportAirplanes != null)
        {
            airport.airportAirplanes.Clear();
        }

        //REMOVE FROM WORLD DATA
        AMCore.Instance.worldData.airports.Remove(airport);

        //FIRE EVENT
        if (AfterAirportRemoved != null)
        {
            AfterAirportRemoved(airport);
        }

        //DISPOSE
        airport.Dispose();
    }

    /// <summary>
    /// INSTANTIATES THE WORLD AIRPORT PIN AS A GO AND LINKS IT TO THE GIVEN AirportWO
    /// </summary>
    /// <param name="airport"></param>
    /// <param name="customAirportGO"></param>
    /// <returns></returns>
    public AirportComponent AttachAirportComponent(AirportWO airport, GameObject customAirportGO = null)
    {
        if (BeforeAirportComponentAttached != null)
        {
            BeforeAirportComponentAttached(airport);
        }

        // Each call instantiates a new pin from the FX library, named after the airport key so it
        // can be found by key in the hierarchy.
        GameObject go = GameObject.Instantiate(AMCore.Instance.libraries.fx.WorldAirportPin);

        go.name = airport.Key;

        AirportComponent airportComponent = WorldObjectHelper.FromObject<AirportComponent>(go, spawnGOParent, true);

        // The link is set both ways: the component knows its airport, and the airport holds the
        // component as myComponent, which DetachAirportComponent later reads.
        airportComponent.SetWorldObject(airport);
        airport.SetComponent(airportComponent);
        
        if (AfterAirportComponentAttached != null)
        {
            AfterAirportComponentAttached(airport);
        }

        return airportComponent;
    }

    public bool DetachAirportComponent(AirportWO airport)
    {
        // Returns false without firing any event when no pin is attached.
        if (airport.myComponent == null)
            return false;

        //FIRE EVENT
        if (BeforeAirportComponentDettached != null)
        {
            BeforeAirportComponentDettached(airport);
        }

        // Destroy is only valid in play mode; with ExecuteInEditMode this can also run in the
        // editor, where DestroyImmediate is needed.
        if (Application.isPlaying)
        {
            GameObject.Destroy(airport.myComponent.gameObject);
        }
        else
        {
            GameObject.DestroyImmediate(airport.myComponent.gameObject);
        }
        airport.myComponent = null;

        //FIRE EVENT
        if (AfterAirportComponentDettached != null)
        {
            AfterAirportComponentDettached(airport);
        }

        return true;
    }

    /// <summary>
    /// Returns false and changes nothing on empty keys, unknown airports, an existing A-to-B
    /// record, or when either airport has no free gate; both gates are fetched before either is
    /// assigned, so a failure never leaves one side half connected.
    /// </summary>
    public bool CreateConnections(string airportKeyA, string airportKeyB, int startPopularityPoints = 1)
    {
        if (airportKeyA == null || airportKeyB == null || airportKeyA == string.Empty || airportKeyB == string.Empty)
        {
            return false;
        }

        AirportWO airportA = AMCore.Instance.worldData.airports.Find(item => item.Key == airportKeyA);
        
        if (airportA == null)
        {
            return false;
        }

        AirportWO airportB = AMCore.Instance.worldData.airports.Find(item => item.Key == airportKeyB);

        if (airportB == null)
        {
            return false;
        }

        //CHECK IF CONNECTION ALREADY EXISTS
        if(airportA.GetConnectionByDestinationKey(airportKeyB) != null)
        {
            return false;
        }

        //GET A GATE FROM AIRPORT A AND B, IF THERE ARE ENOUGH AVAILABLE
        GateWO gateA = airportA.GetAvailableGate();

        if (gateA == null)
        {
            return false; //THIS AIRPORT IS FULLY CONNECTED!
        }

        GateWO gateB = airportB.GetAvailableGate();

        if (gateB == null)
        {
            return false; //THIS AIRPORT IS FULLY CONNECTED!
        }

        //FINE, SET CONNECTION FROM GATE A TO AIRPORT B
        gateA.DestinationKey = airportKeyB;
        ConnectionData connectionDataA = new ConnectionData(airportKeyA, airportKeyB);

        //MAKE SURE CANDY POPULARITY IS SAME OR HIGHER THAN POPULARITY SLOTS
        connectionDataA.PopularityPoints = Mathf.Max(startPopularityPoints, (int)(airportB.GetPopularitySlots() / 0.8f));
		
		// Only A's record is marked primary; B's opposite record gets false below.
		connectionDataA.isPrimairy = true;
		
        //ADD CONNECTION TO AIRPORT A
        airportA.Connections.Add(connectionDataA);
		
        //FINE, SET CONNECTION FROM GATE B TO AIRPORT A
        gateB.DestinationKey = airportKeyA;
        ConnectionData connectionDataB = new ConnectionData(airportKeyB, airportKeyA);

        //MAKE SURE CANDY POPULARITY IS SAME OR HIGHER THAN POPULARITY SLOTS
        connectionDataB.PopularityPoints = Mathf.Max(startPopularityPoints, (int)(airportA.GetPopularitySlots() / 0.8f));

		connectionDataB.isPrimairy = false;
		
        //ADD CONNECTION TO AIRPORT B
        airportB.Connections.Add(connectionDataB);

		// Each new connection is seeded with passengers at both gates, using the era's unit size
		// and inject total from the wave generator settings.
		if (AMCore.Instance.controllers.passengers != null && AMCore.Instance.gameLayerManager != null)
		{
            int awakeConnectionUnitsInject = 0;
            int unitSize = 0;

            switch (AMCore.Instance.gameLayerManager.CurrentEra)
            {
                case Era.Pioneers:
                    unitSize = AMCore.Instance.settings.waveGenerator.UnitSizePioneers;
                    awakeConnectionUnitsInject = AMCore.Instance.settings.waveGenerator.AwakeConnectionUnitsInjectPioneers;
                    break;
                case Era.Global:
                    unitSize = AMCore.Instance.settings.waveGenerator.UnitSizeGlobal;
                    awakeConnectionUnitsInject = AMCore.Instance.settings.waveGenerator.AwakeConnectionUnitsInjectGlobal;
                    break;
                case Era.Jet:
                    unitSize = AMCore.Instance.settings.waveGenerator.UnitSizeJet;
                    awakeConnectionUnitsInject = AMCore.Instance.settings.waveGenerator.AwakeConnectionUnitsInjectJet;
                    break;
                case Era.Modern:
                    unitSize = AMCore.Instance.settings.waveGenerator.UnitSizeModern;
                    awakeConnectionUnitsInject = AMCore.Instance.settings.waveGenerator.AwakeConnectionUnitsInjectModern;
                    break;
            }

            // Groups per gate are the inject total divided by the unit size, then a random count
            // from half of that (at least 1) up to but excluding the total, since integer
            // Random.Range excludes its maximum. With an inject of 20 and a unit size of 5,
            // rndCount is 4 and each gate gets 2 or 3 groups.
            int rndCount = awakeConnectionUnitsInject / unitSize;
			AMCore.Instance.controllers.passengers.SpawnPassengersAtGate(gateA, Random.Range(Mathf.Max(1, rndCount/2), rndCount), 0.0f, false, unitSize, true);
            AMCore.Instance.controllers.passengers.SpawnPassengersAtGate(gateB, Random.Range(Mathf.Max(1, rndCount / 2), rndCount), 0.0f, false, unitSize, true);
		}

        //FIRE EVENT
        if (OnConnectionsCreated != null)
        {
            OnConnectionsCreated(connectionDataA, connectionDataB);
        }

        //SUCCEED
        return true;
    }

    /// <summary>
    /// Walks the list from the end because each removal drops a record from its airport's
    /// Connections, which may be the very list passed in; counting down keeps the remaining indices
    /// valid.
    /// </summary>
    public void RemoveConnections(List<ConnectionData> connections, bool removeCurrentDependingAirplanes = true)
    {
        if (connections == null || connections.Count == 0)
        {
            return;
        }

        int i = connections.Count;

        while (--i > -1)
        {
            RemoveConnections(connections[i].StartKey, connections[i].DestinationKey, removeCurrentDependingAirplanes);
        }
    }

    /// <summary>
    /// Removes the pair of records between A and B; key order does not matter because both
    /// directions are looked up.
    /// </summary>
    public void RemoveConnections(string airportKeyA, string airportKeyB, bool removeCurrentDependingAirplanes = true)
    {
        if (airportKeyA == null || airportKeyB == null || airportKeyA == string.Empty || airportKeyB == string.Empty)
        {
            return;
        }

        AirportWO airportA = AMCore.Instance.worldData.airports.Find(item => item.Key == airportKeyA);
       
        if (airportA == null)
        {
            return;
        }

        AirportWO airportB = AMCore.Instance.worldData.airports.Find(item => item.Key == airportKeyB);

        if (airportB == null)
        {
            return;
        }

        //CONNECTIONS BETWEEN A AND B
        ConnectionData connectionA = airportA.Connections.Find(item => item.DestinationKey == airportKeyB);
        ConnectionData connectionB = airportB.Connections.Find(item => item.DestinationKey == airportKeyA);

        // If either direction is missing, the error is logged and nothing is removed, so a
        // one-sided record is left as it is.
        if (connectionA == null || connectionB == null)
        {
            BRAROZA.Log.DoError(BRAROZA.DebugPriority.High, "SOMETHING WENT REMOVING CONNECTIONS " + airportKeyA + " <-> " + airportKeyB, null);
            return;
        }

        //FIRE EVENT
        if (BeforeConnectionsRemoved != null)
        {
            BeforeConnectionsRemoved(connectionA, connectionB);
        }

        //REMOVE CONNECTION FROM A
        connectionA.Dispose();
        airportA.Connections.Remove(connectionA);

        //REMOVE CONNECTION FROM B
        connectionB.Dispose();
        airportB.Connections.Remove(connectionB);

        //REMOVE CONNECTIONS AT GATES FROM A -> B
        GateWO gateFromA = airportA.GetGateByDestinationKey(airportKeyB);
        if (gateFromA != null)
        {
            gateFromA.DestinationKey = null;
            lock (gateFromA.gatePassengers)
            {
                gateFromA.gatePassengers.Clear(true);
            }
        }

        //REMOVE CONNECTIONS AT GATES FROM B -> A
        GateWO gateFromB = airportB.GetGateByDestinationKey(airportKeyA);
        if (gateFromB != null)
        {
            lock (gateFromB)
            {
                gateFromB.DestinationKey = null;
                gateFromB.gatePassengers.Clear(true);
            }
        }

        //REMOVE PLANES FROM BOTH AIRPORTS?
        if (removeCurrentDependingAirplanes)
        {
            //CHECK ALL AIRPLANES IF THEY SHOULD BE REMOVED
            var dependingAirplanesInFlight = GameStatsHelper.GetCurrent_ConnectionAirplaneDependencies(connectionA);

            // Only airplanes flying between these two airports, in either direction, are sent to
            // the inventory; any other airplane returned by the lookup is left in place.
            foreach (AirplaneWO wo in dependingAirplanesInFlight)
            {
                if ((wo.CurrentAirportKey == airportKeyA && wo.CurrentDestinationKey == airportKeyB)
                    || (wo.CurrentAirportKey == airportKeyB && wo.CurrentDestinationKey == airportKeyA))
                {
                    AMCore.Instance.controllers.airplanes.SendAirplaneToInventory(wo, false, true);
                }
            }
        }

        //FIRE EVENT
        if (AfterConnectionsRemoved != null)
        {
            AfterConnectionsRemoved(connectionA, connectionB);
        }
    }

    /// <summary>
    /// Treats the keys as a route and checks each consecutive pair: for A, B, C it checks A-B and
    /// then B-C. A pair is removed only when neither direction has airplane dependencies, which is
    /// why airplane removal is switched off in the call below.
    /// </summary>
    public void RemoveConnectionsIfUnused(string[] airportKeys)
    {
        for (int i = 0; i < airportKeys.Length - 1; i++)
        {
            string startKey = airportKeys[i];
            string endKey = airportKeys[i + 1];

            //get connection a + b
            ConnectionData connectionA;
            ConnectionData connectionB;
            AMCore.Instance.worldData.GetConnectionsByKeys(startKey, endKey, out connectionA, out connectionB);

            //CHECK IF THERE ARE NO DEPENDENCIES
            bool aConnection = GameStatsHelper.GetCurrent_ConnectionAirplaneDependencies(connectionA).Length > 0;
            bool bConnection = GameStatsHelper.GetCurrent_ConnectionAirplaneDependencies(connectionB).Length > 0;
            if (aConnection == false && bConnection == false)
            {
                RemoveConnections(startKey, endKey, false);
            }
        }
    }

    /// <summary>
    /// SELLAIRPORT
    /// </summary>
    public void SellAirport(AirportWO airport)
    {
        // The airport keeps its terminals, gates and entities; only its ownership, connections and
        // passengers change, and the view returns to the world layer if the airport layer is
        // showing.
        if (airport == null)
            return; 

        //mark as not owned (still playing critical animation)
        airport.Owned = false;

        //REMOVE ALL CONNECTIONS FIRST
        int i = airport.Connections.Count;

        // Counting down is needed because each RemoveConnections call deletes from
        // airport.Connections while it is being walked.
        while (--i > -1)
        {
            RemoveConnections(airport.Connections[i].StartKey, airport.Connections[i].DestinationKey, true);
        }

        //REMOVE ALL PASSENGERS
        airport.airportPassengers.Clear(true);
        // Passengers are cleared at every level: the airport, each terminal, and each gate of each
        // terminal.
        foreach (TerminalWO terminal in airport.Terminals)
        {
            terminal.terminalPassengers.Clear(true);
            foreach (GateWO gate in terminal.Gates)
            {
                gate.gatePassengers.Clear(true);
            }
        }

        //goto world
        if (AMCore.Instance.gameLayerManager.currentGameLayer == GameLayerType.airport)
            AMCore.Instance.gameLayerManager.GotoWorldLayer();
    }
    
    /// <summary>
    /// DESTROY ALL AIRPORT COMPONENTS! NO EVENTS
    /// </summary>
    public void DestroyAllAirportComponents()
    {
        // Finds every AirportComponent in the loaded scene rather than walking the world data, so
        // pins with no linked airport are removed too.
        AirportComponent[] components = GameObject.FindObjectsOfType(typeof(AirportComponent)) as AirportComponent[];
        foreach (AirportComponent airportComponent in components)
        {
            BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.Medium, "Destroy: " + airportComponent.gameObject.name, airportComponent.gameObject);

            // Detaching destroys the pin's GameObject and clears the airport's myComponent; the
            // component itself is then destroyed as well, with DestroyImmediate outside play mode.
            if (airportComponent.myAirportWO != null)
            {
                //detach from wo
                AMCore.Instance.controllers.airports.DetachAirportComponent(airportComponent.myAirportWO);
            }

            if (Application.isPlaying)
            {
                Destroy(airportComponent);
            }
            else
            {
                DestroyImmediate(airportComponent);
            }
        }
    }

    /// <summary>
    /// ONLY USE FOR DEBUG! THIS METHOD DOES NOT FIRE EVENTS! OTHERWISE IT WILL BREAK THE SAVE FILE
    /// </summary>
    /// <param name="airport"></param>
    /// <returns></returns>
    public AirportEntityWO[] RemoveAllBuildingsWithoutDisposing(AirportWO airport)
    {
        if (airport == null)
            return null;

        //REMOVE ALL CONNECTIONS FIRST
        int i = airport.Connections.Count;

        while (--i > -1)
        {
            RemoveConnections(airport.Connections[i].StartKey, airport.Connections[i].DestinationKey, true);
        }

        //REMOVE ALL PASSENGERS
        airport.airportPassengers.Clear(true);
        foreach (TerminalWO terminal in airport.Terminals)
        {
            terminal.terminalPassengers.Clear(true);
            foreach (GateWO gate in terminal.Gates)
            {
                gate.gatePassengers.Clear(true);
            }
        }

        // Entities must be gathered before the lists are cleared below; they are returned
        // undisposed, so the caller still holds them.
        List<AirportEntityWO> entities = airport.GetAllAirportEntities(true);

        //CLEAR THE ENTITY LISTS!
        airport.Terminals.Clear();
        airport.Entities.Clear();
        // Flags the airport's entity list as no longer up to date, as every terminal or entity add
        // and remove does, now that both source lists are empty.
        airport.entitiesUpToDate = false;

        return entities.ToArray();
    }

    #endregion //METHODS

    #region EVENT CALLERS

    /// <summary>
    /// Walks every airport counting down; a DisabledTimeStamp of 0 means no lockdown is running.
    /// Once more than lockDownTime has passed since the stamp, the airport is enabled again and the
    /// stamp reset: stamped at 100, it clears on the first tick past 350.
    /// </summary>
    public void UpdateGameTime(float globalGameTime, float deltaGameTime)
    {
        List<AirportWO> airports = AMCore.Instance.worldData.airports;
        
        int i = airports.Count;

        while (--i > -1)
        {
            AirportWO airportWO = airports[i];

            if (airportWO.DisabledTimeStamp == 0)
            {
            }
            else if (GameTime.GlobalGameTime - airportWO.DisabledTimeStamp > lockDownTime)
            {
                airportWO.IsDisabled = false; 
                airportWO.DisabledTimeStamp = 0;     
            }
        }
    }
    #endregion

    #region FACTORY METHODS

    /// <summary>
    /// Remaining lockdown time: stamped at 100 with global time now at 300 gives 250 - 200 = 50.
    /// The value is not clamped, so it goes negative once the span has passed but UpdateGameTime
    /// has not yet cleared the airport.
    /// </summary>
    public float GetResumingDisableTime(AirportWO airport)
    {
        float t = lockDownTime - (GameTime.GlobalGameTime - airport.DisabledTimeStamp);
        return t;
    }

    #endregion
}
