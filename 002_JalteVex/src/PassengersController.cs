/*
 * Simulates airport passengers in two stages driven by the game clock. A wave generator
 * accumulates fractional spawn counts per airport connection and creates passenger objects once
 * whole units are reached. A per-passenger state machine moves each passenger through terminal,
 * gate, boarding, flight, drop-off and leaving states. Both stages run together from
 * UpdateGameTime every UpdateInterval ticks, using the game time accumulated since the previous
 * run. Passengers sit both in the world data's passengers list and in the PassengersQueue of their
 * current parent; CreateNewPassengerWO, Clone, ChangeState and RemovePassengerWO keep these two
 * memberships in step, while a per-frame idle monitor scales spawning and happiness loss.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[Serializable]
public class PassengersController : BaseController, IGameTimeListener
{
    public bool isEnabled = false;
    /// <summary>
    /// Real time in milliseconds spent by the most recent combined wave-generator and state-machine
    /// run, measured in UpdateGameTime.
    /// </summary>
    public float StateUpdateMS;
    public PassengerStatemachineThreading ThreadBehaviour = PassengerStatemachineThreading.singleThread;
    /// <summary>
    /// Number of game-time ticks between runs of the wave generator and state machine; the tick
    /// counter below is compared against it.
    /// </summary>
    public int UpdateInterval = 15;
    /// <summary>
    /// Starts at 1, so the first run happens after 14 ticks; after each run it is reset to 0,
    /// giving a run every 15 ticks from then on.
    /// </summary>
    public int CurrentFrame = 1;
    /// <summary>
    /// Game time summed over the ticks since the last run, so the simulation advances by the full
    /// elapsed time even though it only runs every few ticks.
    /// </summary>
    private float deltaGameTime = 0;
    private PassengerStateSettings passengerStateSettings;
    private WaveGeneratorSettings waveGeneratorSettings;
    private FinancialSettings financialSettings;

    public WorldObjectEvent OnPassengerCreated;
    public WorldObjectEvent BeforePassengerRemoved;
    public WorldObjectEvent AfterPassengerRemoved;
    public PassengerStateEvent OnPassengerStateDone;
    public PassengerStateEvent OnPassengerStateChanged;

    void Start()
    {
        // Registers for game-time ticks at the passengers controller's priority; the settings
        // cached below are read on every tick, so they are filled in before any tick can arrive.
        GameTime.AddListener(GameTimePriority.passengersController, this);
        passengerStateSettings = AMCore.Instance.settings.passengerState;
        waveGeneratorSettings = AMCore.Instance.settings.waveGenerator;
        financialSettings = AMCore.Instance.settings.financial;

        // Creates the random generator and the shared update-info object that the state machine
        // reads on every run.
        InitStateMachine();
    }

    void OnDestroy()
    {
        // Unregisters from the clock before the random generator is released, so no further tick
        // reaches the state machine.
        GameTime.RemoveListener(GameTimePriority.passengersController, this);
        DisposeStateMachine();
    }

    public void UpdateGameTime(float globalGameTime, float deltaGameTime)
    {
        // Accumulates every tick, even those that do not run the simulation, so skipped ticks are
        // caught up in the next run.
        this.deltaGameTime += deltaGameTime;
        CurrentFrame++;
        if (CurrentFrame >= UpdateInterval)
        {
            // If a state update is still flagged as running, this tick is skipped; the counter and
            // accumulated time are kept, so the run happens on a later tick with the larger delta.
            if (!UpdatePassengerRoutineRunning)
            {
                float timeStart = Time.realtimeSinceStartup;
                // Spawning runs before the state update, so new passengers are created in
                // enteringAirport and are already stepped in this same run.
                UpdateWaveGenerator(this.deltaGameTime);
                UpdatePassengersState(this.deltaGameTime);
                StateUpdateMS = (Time.realtimeSinceStartup - timeStart) * 1000;
                // Counter and accumulator are reset only after a run actually happened.
                CurrentFrame = 0;
                this.deltaGameTime = 0;
            }
        }
    }

    #region Passenger Helpers

    /// <summary>
    /// Creates a passenger, registers it in the world passengers list and raises
    /// OnPassengerCreated. An ID of -1 keeps whatever ID the object was given; otherwise the ID is
    /// set before Init runs. The list is modified without taking its lock here, so bulk callers
    /// such as SpawnPassengersAtAirport hold that lock around the call.
    /// </summary>
    public PassengerWO CreateNewPassengerWO(int ID = -1)
    {
        PassengerWO passenger = new PassengerWO();
        if (ID != -1) { passenger.SetID(ID); }
        passenger.Init();
        // Records the global game time of creation; Clone copies this stamp rather than taking a
        // new one.
        passenger.InitGameTimeStamp = GameTime.GlobalGameTime;

        AMCore.Instance.worldData.passengers.Add(passenger);
        if (OnPassengerCreated != null) { OnPassengerCreated(passenger); }
        return passenger;
    }

    /// <summary>
    /// Detaches a passenger from the queue it sits in, removes it from the world list and disposes
    /// it. The bypass flags skip the queue detach and the before/after events. A null passenger is
    /// ignored.
    /// </summary>
    public void RemovePassengerWO(PassengerWO passenger, bool bypassPassengerQueues = false, bool bypassFireDelegates = false)
    {
        if (passenger == null) { return; }
        if (!bypassFireDelegates && BeforePassengerRemoved != null) { BeforePassengerRemoved(passenger); }

        WorldData worldData = AMCore.Instance.worldData;
        // With a parent that owns a passenger queue, only that queue is touched; otherwise every
        // passenger queue in the world is searched.
        if (!bypassPassengerQueues)
        {
            //Removing WO from queue list from parent object:
            if (passenger.Parent != null && passenger.Parent is IPassengersQueueWO)
            {
                PassengersQueue _parentsPassengerQueue = ((IPassengersQueueWO)passenger.Parent).GetPassengersQueue();
                lock (_parentsPassengerQueue)
                {
                    _parentsPassengerQueue.Remove(passenger);
                }
            }
            else
            {
                BRAROZA.Log.DoError(BRAROZA.DebugPriority.High, "Passenger removal failed! Trying bruteforce approach! " + passenger.ID + ", disposed: " + passenger.isDisposed);
                //Brutforce approach!
                IPassengersQueueWO[] queues = worldData.GetAllPassengersQueueWorldObjects();
                // Scans the queues in order and stops at the first one that actually held the
                // passenger; queues that return null are skipped.
                for (int i = 0; i < queues.Length; i++)
                {
                    PassengersQueue queue = queues[i].GetPassengersQueue();
                    if (queue == null) { continue; }
                    lock (queue)
                    {
                        if (queue != null && queue.Remove(passenger))
                        {
                            BRAROZA.Log.Do(BRAROZA.DebugPriority.Low, "Parent found: " + queues[i].GetType() + ", " + passenger.State + ", " + passenger.StatePosition);
                            // When the passenger was found in an airplane's queue, extra airplane
                            // state is logged.
                            if (queues[i] is AirplaneWO)
                            {
                                AirplaneWO a = (AirplaneWO)queues[i];
                                BRAROZA.Log.Do(BRAROZA.DebugPriority.Low, "     Parent == Airplane! : " + a.Key + ", state: " + a.State + ", statePos: " + a.StatePosition + ", needsDropoff: " + a.AirplanesNeedsDropoff);
                            }
                            break;
                        }
                    }
                }
            }
        }

        //Removing passenger WO from worldData:
        lock (worldData.passengers)
        {
            // Removal and disposal share the list lock, so other code holding that lock never sees
            // a passenger that is in the list but already disposed.
            worldData.passengers.Remove(passenger);
            passenger.Dispose();
        }

        // This event fires after Dispose, so listeners receive an already disposed passenger.
        if (!bypassFireDelegates && AfterPassengerRemoved != null) { AfterPassengerRemoved(passenger); }
    }

    /// <summary>
    /// Splits off a copy of a passenger, used when only part of a passenger group can board. The
    /// copy shares state, position, duration, happiness, keys and timestamps, and gets its own
    /// VisitedAirports list so later changes to one do not affect the other. It is added to the
    /// world list without raising OnPassengerCreated.
    /// </summary>
    public PassengerWO Clone(PassengerWO passenger, bool addToParentQueue = true)
    {
        PassengerWO clone = new PassengerWO();
        clone.Init();

        clone.State = passenger.State;
        // Because StatePosition and StateDuration are copied, a clone made at the end of a state
        // has a completed state and is re-evaluated on its next update.
        clone.StatePosition = passenger.StatePosition;
        clone.StateDuration = passenger.StateDuration;
        clone.Happiness = passenger.Happiness;
        clone.HappinessDecrementFactor = passenger.HappinessDecrementFactor;
        clone.UnitSize = passenger.UnitSize;
        clone.IsTransfer = passenger.IsTransfer;
        clone.IsTransfering = passenger.IsTransfering;
        clone.VisitedAirports = new List<string>(passenger.VisitedAirports);
        clone.HasArrived = passenger.HasArrived;
        clone.InitGameTimeStamp = passenger.InitGameTimeStamp;
        clone.CurrentAirportKey = passenger.CurrentAirportKey;
        clone.DestinationKey = passenger.DestinationKey;
        clone.isClone = true;

        // When requested, the clone is placed into the same parent queue as the original;
        // otherwise it has no parent and lives only in the world list.
        if (addToParentQueue)
        {
            clone.Parent = passenger.Parent;
            if (passenger.Parent != null && passenger.Parent is IPassengersQueueWO)
            {
                PassengersQueue pq = ((IPassengersQueueWO)passenger.Parent).GetPassengersQueue();
                if (pq != null) { pq.Add(clone); }
                else { BRAROZA.Log.Do(BRAROZA.DebugPriority.Low, "CLONE - Passenger Orphaned! Queue NULL!"); }
            }
            else
            {
                BRAROZA.Log.Do(BRAROZA.DebugPriority.Low, "CLONE - Passenger Orphaned! Parent NULL!");
            }
        }
        AMCore.Instance.worldData.passengers.Add(clone);
        return clone;
    }

    #endregion

    #region WaveGeneratorUpdate

    [HideInInspector]
    public int spawnDebug_Destinations = 0;
    [HideInInspector]
    public int spawnDebug_PassengersNormal = 0;
    [HideInInspector]
    public int spawnDebug_PassengersTransfer = 0;
    [HideInInspector]
    public int spawnDebug_PP = 0;
    /// <summary>
    /// For each connection of each airport, computes how many passenger units to spawn for this
    /// time increment and spawns normal and transfer groups. Rates come from the current era's
    /// speed and unit size, the connection's popularity, ticket price and distance class, and for
    /// transfers the onward connections of the destination. Fractional results are carried between
    /// runs in the origin airport's waveData.
    /// </summary>
    private void UpdateWaveGenerator(float timeIncrement)
    {
        float WaveGenerationSpeed = 0;
        int unitSize = 0;
        // Without a game layer manager the era falls back to Pioneers.
        Era currentEra = AMCore.Instance.gameLayerManager != null ? AMCore.Instance.gameLayerManager.CurrentEra : Era.Pioneers;
        switch (currentEra)
        {
            case Era.Pioneers: WaveGenerationSpeed = waveGeneratorSettings.GlobalWaveSpeedPioneers; unitSize = waveGeneratorSettings.UnitSizePioneers; break;
            case Era.Global: WaveGenerationSpeed = waveGeneratorSettings.GlobalWaveSpeedGlobal; unitSize = waveGeneratorSettings.UnitSizeGlobal; break;
            case Era.Jet: WaveGenerationSpeed = waveGeneratorSettings.GlobalWaveSpeedJet; unitSize = waveGeneratorSettings.UnitSizeJet; break;
            case Era.Modern: WaveGenerationSpeed = waveGeneratorSettings.GlobalWaveSpeedModern; unitSize = waveGeneratorSettings.UnitSizeModern; break;
        }
        //Grep Variable:
        int[] maxCapacityDestination = waveGeneratorSettings.SpawnMaxCapacity_Pioneers;
        switch (currentEra)
        {
            case Era.Pioneers: maxCapacityDestination = waveGeneratorSettings.SpawnMaxCapacity_Pioneers; break;
            case Era.Global: maxCapacityDestination = waveGeneratorSettings.SpawnMaxCapacity_Global; break;
            case Era.Jet: maxCapacityDestination = waveGeneratorSettings.SpawnMaxCapacity_Jet; break;
            case Era.Modern: maxCapacityDestination = waveGeneratorSettings.SpawnMaxCapacity_Modern; break;
        }

        // Debug counters describe only this run: connections that spawned, normal and transfer
        // units spawned, and summed popularity.
        spawnDebug_Destinations = 0;
        spawnDebug_PassengersNormal = 0;
        spawnDebug_PassengersTransfer = 0;
        spawnDebug_PP = 0;
        //Run for each airport:
        List<AirportWO> worldAirports = AMCore.Instance.worldData.airports;
        foreach (AirportWO originAirport in worldAirports)
        {
            float originAirportHappyness = originAirport.GetHappinessPercentageInc();
            foreach (ConnectionData connection in originAirport.Connections)
            {
                //Find Destination for the connection:
                string destinationKey = connection.DestinationKey;
                // The distance class is computed for every connection and also chooses the
                // crowding limit and spawn boosts below.
                AirportWO destinationAirport = connection.DestinationAirport;
                float priceMultiplier = 1;
                DistanceClassification distanceClass = GlobeHelper.CalcDistanceClassification(originAirport, destinationAirport);
                if (connection.activityLocked) { continue; }
                // Skips connections whose gate already holds at least the era's capacity for this
                // distance class times the crowded factor. The array is indexed by the enum's
                // integer value, so it needs one entry per distance class.
                if (connection.Gate.gatePassengers.GetPassengerUnits() >= maxCapacityDestination[(int)distanceClass] * waveGeneratorSettings.GateActivityClass_CrowdedFactor) { continue; }
                //Calculate PriceMultiplier:
                switch (connection.priceIndicator)
                {
                    // Each case inverts the price multiplier around 1: a setting of 0.8 gives 1.2
                    // and a setting of 1.3 gives 0.7, so a case whose setting is below 1 spawns
                    // more passengers.
                    case TicketPriceIndicator.cheap: priceMultiplier = 2 - financialSettings.TicketPriceIndicatorMultiplierCheap; break;
                    case TicketPriceIndicator.discount: priceMultiplier = 2 - financialSettings.TicketPriceIndicatorMultiplierDiscount; break;
                    case TicketPriceIndicator.normal: priceMultiplier = 2 - financialSettings.TicketPriceIndicatorMultiplierNormal; break;
                    case TicketPriceIndicator.expensive: priceMultiplier = 2 - financialSettings.TicketPriceIndicatorMultiplierExpensive; break;
                    case TicketPriceIndicator.vip: priceMultiplier = 2 - financialSettings.TicketPriceIndicatorMultiplierVIP; break;
                }

                //Connection popularity is limited by the destination's popularity slots:
                connection.PopularityPoints = UnityEngine.Mathf.Clamp(connection.PopularityPoints, 1, destinationAirport.GetPopularitySlots());
                spawnDebug_PP += connection.PopularityPoints;
                //Calculate Ratio of Distance: MAJOR factor
                float networkDistribution = 1;
                switch (distanceClass)
                {
                    case DistanceClassification.longHaul: networkDistribution *= waveGeneratorSettings.LongHaulSpawnBoost; break;
                    case DistanceClassification.mediumHaul: networkDistribution *= waveGeneratorSettings.MediumHaulSpawnBoost; break;
                    case DistanceClassification.shortHaul: networkDistribution *= waveGeneratorSettings.ShortHaulSpawnBoost; break;
                }
                //Multiply All:
                float multNormal = timeIncrement * WaveGenerationSpeed * connection.PopularityPoints * priceMultiplier * networkDistribution;

                //Calculate transfer multiplier:
                float transferPointsOutgoing = waveGeneratorSettings.OutgoingConnMultiplier * CalcOutgoingConnectionPoints(originAirport, destinationAirport) * priceMultiplier;

                switch (distanceClass)
                {
                    case DistanceClassification.longHaul: transferPointsOutgoing *= waveGeneratorSettings.TransferHubChoiceLonghaulFactor; break;
                    case DistanceClassification.mediumHaul: transferPointsOutgoing *= waveGeneratorSettings.TransferHubChoiceMediumhaulFactor; break;
                    case DistanceClassification.shortHaul: transferPointsOutgoing *= waveGeneratorSettings.TransferHubChoiceShorthaulFactor; break;
                }
                // The price multiplier enters the transfer rate twice, once in
                // transferPointsOutgoing and once here, so a multiplier of 1.2 scales transfers by
                // 1.44.
                float multTransfer = timeIncrement * WaveGenerationSpeed * transferPointsOutgoing * priceMultiplier;


                //Spawn a number of passengers:
                //Normal pax:

                spawnDebug_Destinations++;

                // Converts the rate into groups of unitSize and scales it by the idle penalty. The
                // accumulator belongs to the origin airport and is shared by all of its
                // connections; each connection's spawns go to that connection's destination key.
                originAirport.waveData.normalFloatCount += (multNormal / unitSize) * humanActivityWaveGeneratorMultiplier;
                // Whole groups are spawned only when the floor of the running total changes.
                // Example: a previous floor of 2 and a total moving from 2.7 to 3.3 gives a floor
                // of 3, so one group is spawned and the stored floor becomes 3.
                float _floorCount = Mathf.Floor(originAirport.waveData.normalFloatCount);
                if (originAirport.waveData.normalFloorCount != _floorCount)
                {
                    int spawnpax = Mathf.RoundToInt(_floorCount - originAirport.waveData.normalFloorCount);
                    spawnDebug_PassengersNormal += spawnpax;
                    SpawnPassengersAtAirport(spawnpax, destinationKey, originAirport, originAirportHappyness, false, unitSize);
                }
                // The floor is stored even when nothing was spawned, so the next comparison is
                // against the current whole part.
                originAirport.waveData.normalFloorCount = _floorCount;

                //Transfer pax:
                originAirport.waveData.transferFloatCount += (multTransfer / unitSize) * humanActivityWaveGeneratorMultiplier;
                _floorCount = Mathf.Floor(originAirport.waveData.transferFloatCount);
                if (originAirport.waveData.transferFloorCount != _floorCount)
                {
                    int spawnpax = Mathf.RoundToInt(_floorCount - originAirport.waveData.transferFloorCount);
                    spawnDebug_PassengersTransfer += spawnpax;
                    SpawnPassengersAtAirport(spawnpax, destinationKey, originAirport, originAirportHappyness, true, unitSize);
                }
                originAirport.waveData.transferFloorCount = _floorCount;
            }
        }
    }

    /// <summary>
    /// Sums the popularity of all connections leaving the destination airport, except those leading
    /// back to the current airport, each weighted by its distance-class factor. The destination
    /// having no other connections gives 0, so no transfer passengers accrue.
    /// </summary>
    private float CalcOutgoingConnectionPoints(AirportWO currentAirport, AirportWO destinationAirport)
    {
        float points = 0;
        int i = destinationAirport.Connections.Count;
        // Walks the connection list from last to first.
        while (--i > -1)
        {
            ConnectionData conn = destinationAirport.Connections[i];
            if (conn.DestinationKey != currentAirport.Key)
            {
                switch (conn.DistanceClass)
                {
                    case DistanceClassification.shortHaul: points += conn.PopularityPoints * waveGeneratorSettings.OutgoingConnShorthaulFactor; break;
                    case DistanceClassification.mediumHaul: points += conn.PopularityPoints * waveGeneratorSettings.OutgoingConnMediumhaulFactor; break;
                    case DistanceClassification.longHaul: points += conn.PopularityPoints * waveGeneratorSettings.OutgoingConnLonghaulFactor; break;
                }
            }
        }
        return points;
    }

    /// <summary>
    /// This is called when passengers are spawned at the airport
    /// </summary>
    public PassengerWO[] SpawnPassengersAtAirport(int addWorldObjects, string DestinationKey, AirportWO airport, float happinessBuff, bool IsTransfer, int unitSize, bool addToParentAirportQueue = true)
    {
        PassengerWO[] wos = new PassengerWO[addWorldObjects];
        List<PassengerWO> passengersList = AMCore.Instance.worldData.passengers;
        lock (passengersList)
        {
            int i = addWorldObjects;
            while (--i > -1)
            {
                PassengerWO passenger = CreateNewPassengerWO();
                passenger.State = PassengerState.enteringAirport;
                passenger.DestinationKey = DestinationKey;
                passenger.CurrentAirportKey = airport.Key;
                passenger.ParentID = airport.ID;
                // Unity's integer Random.Range excludes its upper bound, so a unit size of 10
                // yields sizes from 6 to 14.
                passenger.UnitSize = UnityEngine.Random.Range((int)(unitSize / 1.5f), (int)(unitSize * 1.5f));
                // The airport's happiness percentage is added on top of the starting happiness set
                // by Init.
                passenger.Happiness += happinessBuff;
                passenger.IsTransfer = IsTransfer;
                // Runs after DestinationKey is assigned, because it looks up the connection by
                // that key.
                UpdateHappinessDecrementFactor(passenger);
                // SpawnPassengersAtGate passes false here so that the passengers can go straight
                // into a gate queue instead of the airport queue.
                if (addToParentAirportQueue)
                {
                    PassengersQueue pq = airport.airportPassengers;
                    lock (pq)
                    {
                        airport.airportPassengers.Add(passenger);
                    }
                }
                wos[i] = passenger;
            }
        }
        return wos;
    }

    /// <summary>
    /// This is another way to spawn passengers at the airport level. Instead of using the mass spawner which
    /// only depends on stats and such like the popularity levels, you can also decide to send new passengers
    /// directly to a gate. Used for the stations sandbox
    /// </summary>
    public PassengerWO[] SpawnPassengersAtGate(GateWO gate, int addWorldObjects, float happinessBuff, bool IsTransfer, int unitSize, bool overTime = true)
    {
        // A missing gate, or a gate with no destination, returns null and creates nothing.
        if (gate == null) { return null; }
        if (gate.DestinationKey == null) { return null; }
        if (gate.DestinationKey == string.Empty) { return null; }

        //Create the right amount of new travelers:
        PassengerWO[] passengers = SpawnPassengersAtAirport(addWorldObjects, gate.DestinationKey, gate.ParentAirport, happinessBuff, IsTransfer, unitSize, false);

        StartCoroutine(RelocatePassengersToGateOverTime(passengers, gate, overTime));

        return passengers;
    }

    /// <summary>
    /// Moves spawned passengers into the gate's queue, one per frame when overTime is set, or all
    /// in one frame otherwise. It walks the array from last to first.
    /// </summary>
    IEnumerator RelocatePassengersToGateOverTime(PassengerWO[] passengers, GateWO gate, bool overTime)
    {
        for (int i = passengers.Length; i-- > 0;)
        {
            PassengerWO passenger = passengers[i];

            //Relocate to gate:
            passenger.ParentID = gate.ID;
            passenger.State = PassengerState.atGate;
            // Setting the position to 1 makes atGate count as finished, so on its next state
            // update the passenger moves on to inGateQueue.
            passenger.StatePosition = 1f;
            passenger.CurrentAirportKey = gate.ParentAirportKey;


            PassengersQueue pq = gate.gatePassengers;
            lock (pq)
            {
                gate.gatePassengers.Add(passenger);
            }

            if (overTime)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    private void UpdateHappinessDecrementFactor(PassengerWO passenger)
    {
        if (passenger == null) { return; }
        if (AMCore.Instance.worldData != null)
        {
            if (passenger.CurrentAirport != null && passenger.Destination != null)
            {
                DistanceClassification distanceClass = GlobeHelper.CalcDistanceClassification(passenger.CurrentAirport, passenger.Destination);
                switch (distanceClass)
                {
                    case DistanceClassification.shortHaul: passenger.HappinessDecrementFactor = passengerStateSettings.happinessDecreaseShortHaul; break;
                    case DistanceClassification.mediumHaul: passenger.HappinessDecrementFactor = passengerStateSettings.happinessDecreaseMediumHaul; break;
                    case DistanceClassification.longHaul: passenger.HappinessDecrementFactor = passengerStateSettings.happinessDecreaseLongHaul; break;
                }

                if (passenger.CurrentAirport != null)
                {
                    ConnectionData conn = passenger.CurrentAirport.Connections.Find(item => item.DestinationKey == passenger.DestinationKey);
                    if (conn != null)
                    {
                        FinancialSettings _fs = AMCore.Instance.settings.financial;
                        switch (conn.priceIndicator)
                        {
                            case TicketPriceIndicator.cheap: passenger.HappinessDecrementFactor *= _fs.TicketPriceIndicatorMultiplierCheap; break;
                            case TicketPriceIndicator.discount: passenger.HappinessDecrementFactor *= _fs.TicketPriceIndicatorMultiplierDiscount; break;
                            case TicketPriceIndicator.normal: passenger.HappinessDecrementFactor *= _fs.TicketPriceIndicatorMultiplierNormal; break;
                        }
                    }
                }
            }
            else
            {
                passenger.HappinessDecrementFactor = 1;
            }
        }
    }

    #endregion

    #region UserHumanActivityMonitor

    float humanActivityLerp = 0;
    float humanStartTime = 0;
    float humanActivityHappynessDecreaseMultiplier = 1;
    float humanActivityWaveGeneratorMultiplier = 1;

    /// <summary>
    /// Runs every frame, separately from the game-time ticks that drive the simulation.
    /// </summary>
    void Update()
    {
        UpdateHumanActivityPenalties(GameTime.deltaTime);
    }

    /// <summary>
    /// Tracks how long the player has been idle in real time and turns that into penalties. Mouse
    /// button 0, any touch, soft currency at or below zero, or being on the airport layer resets
    /// the idle start.
    /// </summary>
    private void UpdateHumanActivityPenalties(float deltaTime)
    {
        //Check Player Activity:
        if (Input.GetMouseButton(0) || Input.touchCount > 0 || AMCore.Instance.inventoryData.SoftCurrency <= 0 || AMCore.Instance.gameLayerManager.currentGameLayer == GameLayerType.airport)
        {
            humanStartTime = Time.realtimeSinceStartup;
        }
        //Calculate Penalties:
        float min = AMCore.Instance.settings.humanActivity.ActivityDurationMin;
        float max = AMCore.Instance.settings.humanActivity.ActivityDurationMax;
        // Idle time is mapped to 0..1 between the minimum and maximum durations. Example: min 30,
        // max 90 and 60 seconds idle give 0.5, so each multiplier sits halfway between 1 and its
        // penalty value.
        humanActivityLerp = Mathf.Clamp01((Time.realtimeSinceStartup - humanStartTime - min) / (max - min));
        humanActivityHappynessDecreaseMultiplier = Mathf.Lerp(1, AMCore.Instance.settings.humanActivity.HappynessDecreasePenalty, humanActivityLerp);
        // This multiplier scales the wave generator's spawn rate; the one above scales
        // DecrementHappiness.
        humanActivityWaveGeneratorMultiplier = Mathf.Lerp(1, AMCore.Instance.settings.humanActivity.SpawnMultiplierPenalty, humanActivityLerp);
    }

    #endregion

    #region PassengerStateMachine
    /// <summary>
    /// Per-run data shared by the state-machine steps: the era happiness rate, the accumulated
    /// delta time, and the list of passengers that finished leaving in this run.
    /// </summary>
    private class PassengerUpdateInfo
    {
        public float eraHappinessDecrease;
        public List<PassengerWO> donePassengers;
        public WorldData worldData;
        public float deltaTime;
        public bool isComplete = false;
        public bool lockPassengerObject = false;
    }

    private PassengerUpdateInfo statemachineUpdateInfo;
    private System.Random randomEngine;

    private void InitStateMachine()
    {
        randomEngine = new System.Random();
        statemachineUpdateInfo = new PassengerUpdateInfo();
        statemachineUpdateInfo.donePassengers = new List<PassengerWO>();
        statemachineUpdateInfo.worldData = AMCore.Instance.worldData;
    }

    private void DisposeStateMachine()
    {
        randomEngine = null;
    }

    private float RandomRange(float min, float max)
    {
        float value = (float)randomEngine.NextDouble();
        return min + value * (max - min);
    }
    private bool UpdatePassengerRoutineRunning = false;

    /// <summary>
    /// Cache rebuilt each state run, mapping an airport ID to gate IDs and the airplane parked at
    /// that gate; the gate-queue step uses it to find a plane to board.
    /// </summary>
    private Dictionary<int, Dictionary<int, AirplaneWO>> airportID_gateID_AtGate_Airplanes = new Dictionary<int, Dictionary<int, AirplaneWO>>();

    /// <summary>
    /// Runs one state-machine pass over all passengers with the accumulated delta time. It then
    /// removes the passengers that finished leaving and charges the penalty for those who left
    /// unhappy. The running flag is set for the duration so that UpdateGameTime does not start
    /// another run.
    /// </summary>
    private void UpdatePassengersState(float deltaTime)
    {
        UpdatePassengerRoutineRunning = true;
        float eraHappinessDecrease = 1;
        switch (AMCore.Instance.gameLayerManager.CurrentEra)
        {
            case Era.Pioneers: eraHappinessDecrease = passengerStateSettings.happinessDecreasePioneers; break;
            case Era.Global: eraHappinessDecrease = passengerStateSettings.happinessDecreaseGlobal; break;
            case Era.Jet: eraHappinessDecrease = passengerStateSettings.happinessDecreaseJet; break;
            case Era.Modern: eraHappinessDecrease = passengerStateSettings.happinessDecreaseModern; break;
        }

        //Pre cache support data:
        List<AirportWO> worldData_AirportsList = AMCore.Instance.worldData.airports;
        List<AirplaneWO> worldData_airplanesList = AMCore.Instance.worldData.airplanes;
        airportID_gateID_AtGate_Airplanes.Clear();//Reset cache each time.
        // Every airport gets an entry, even one without parked planes, so the lookup below only
        // needs to check the gate level.
        for (int i = worldData_AirportsList.Count; i-- > 0;)
        {
            airportID_gateID_AtGate_Airplanes.Add(worldData_AirportsList[i].ID, new Dictionary<int, AirplaneWO>());
        }
        for (int i = worldData_airplanesList.Count; i-- > 0;)
        {
            AirplaneWO airplane = worldData_airplanesList[i];
            // Only planes parked at a gate with a valid gate ID are cached.
            if (airplane.CurrentAirport != null && airplane.State == AirplaneState.atGate && airplane.CurrentGateID != -1)
            {
                int airportID = airplane.CurrentAirport.ID;
                if (airportID_gateID_AtGate_Airplanes.ContainsKey(airportID))
                {
                    // When two planes report the same gate, the first one found in this reverse
                    // walk is kept and a warning is logged.
                    if (!airportID_gateID_AtGate_Airplanes[airportID].ContainsKey(airplane.CurrentGateID))
                    {
                        airportID_gateID_AtGate_Airplanes[airportID].Add(airplane.CurrentGateID, airplane);
                    }
                    else
                    {
                        BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.Medium, "WARNING: There are multiple planes");
                    }
                }
            }
        }



        if (AMCore.Instance.worldData.passengers.Count > 0)
        {
            //Setup static data:
            statemachineUpdateInfo.eraHappinessDecrease = eraHappinessDecrease;
            // Resets the shared run data before the pass; donePassengers is filled by the
            // isLeaving step.
            statemachineUpdateInfo.donePassengers.Clear();
            statemachineUpdateInfo.deltaTime = deltaTime;
            statemachineUpdateInfo.isComplete = false;
            statemachineUpdateInfo.lockPassengerObject = false;

            UpdatePassengersStateSingleThread();

            //Filter DONE passengers:
            int missedDepartureCoins = 0;
            HistoryManager _hm = AMCore.Instance.historyManager;
            // Done passengers are collected during the pass and removed only here, after the walk
            // over the world list by index.
            for (int i = 0; i < statemachineUpdateInfo.donePassengers.Count; i++)
            {
                PassengerWO passenger = statemachineUpdateInfo.donePassengers[i];
                if (passenger != null)
                {
                    // A passenger that never arrived and whose happiness hit zero costs a penalty
                    // per unit; for example, 0.4 per unit and 5 units give 2 coins. Passengers who
                    // arrived, or left with happiness above zero, are removed with no charge.
                    if (!passenger.HasArrived && passenger.Happiness <= 0)
                    {
                        //Happiness dropped to zero - passenger left the airport enraged:
                        int subtractSoftCurrency = Mathf.RoundToInt(financialSettings.IsLeavingPerUnitPanalty * passenger.UnitSize);
                        missedDepartureCoins += subtractSoftCurrency;
                        _hm.PassengerLeaving(passenger.CurrentAirportKey, passenger.DestinationKey, subtractSoftCurrency, passenger.UnitSize);
                    }
                    RemovePassengerWO(passenger);
                }
            }
            statemachineUpdateInfo.donePassengers.Clear();

            //Subtract Missed passengers penalty:
            if (missedDepartureCoins > 0)
            {
                // All penalties from this run are subtracted in one currency change.
                AMCore.Instance.inventoryData.ChangeSoftCurrency(-missedDepartureCoins, true, ChangeSoftCurrencyType.happinessPenalty);
            }
        }
        UpdatePassengerRoutineRunning = false;
    }

    /// <summary>
    /// Steps each passenger once, walking the world list from last to first. The count is taken at
    /// the start, so clones appended during the pass are not stepped until the next run.
    /// PreValidatePassenger decides which passengers are stepped and counts critical and expired
    /// ones, which are logged if any.
    /// </summary>
    public void UpdatePassengersStateSingleThread()
    {
        List<PassengerWO> worldData_Passengers = statemachineUpdateInfo.worldData.passengers;
        int max = worldData_Passengers.Count;
        int criticalCount = 0;
        int expiredCount = 0;
        // When set, each passenger object is locked while it is validated and stepped.
        if (statemachineUpdateInfo.lockPassengerObject)
        {
            while (--max > -1)
            {
                lock (AMCore.Instance.worldData.passengers[max])
                {
                    if (PassengersStateHelper.PreValidatePassenger(worldData_Passengers[max], ref criticalCount, ref expiredCount))
                    {
                        UpdatePassengerStateExecutor(worldData_Passengers[max], max);
                    }
                }
            }
        }
        else
        {
            while (--max > -1)
            {
                if (PassengersStateHelper.PreValidatePassenger(worldData_Passengers[max], ref criticalCount, ref expiredCount))
                {
                    UpdatePassengerStateExecutor(worldData_Passengers[max], max);
                }
            }
        }
        if (criticalCount + expiredCount > 0)
        {
            BRAROZA.Log.Do(BRAROZA.DebugPriority.Low, "PreValidatePassenger: critical: " + criticalCount + ", expired: " + expiredCount);
        }
    }

    /// <summary>
    /// Simple programmed state machine. The longer it lasts, the closer to done.
    /// </summary>
    public void UpdatePassengerStateExecutor(PassengerWO passenger, int index)
    {
        switch (passenger.State)
        {
            #region First stops
            case PassengerState.enteringAirport:

                // On completion the passenger tries to find a terminal; until one is found it
                // loses happiness on each update and leaves only when happiness reaches zero.
                if (IncrementState(passenger, statemachineUpdateInfo.deltaTime))
                {
                    if (passenger.IsTransfer) { passenger.VisitedAirports.Add(passenger.CurrentAirportKey); }

                    //Check if we can move toward the gate
                    TerminalWO dstTerminalKey = PassengersStateHelper.FindDestinationTerminal(passenger);
                    if (dstTerminalKey != null)
                    {
                        //Pax has found a terminal with associated gate
                        ChangeState(passenger, PassengerState.atTerminal, dstTerminalKey);
                    }
                    else if (DecrementHappiness(passenger, statemachineUpdateInfo.eraHappinessDecrease, statemachineUpdateInfo.deltaTime))
                    {
                        //Pax got bored and is leaving
                        ChangeState(passenger, PassengerState.isLeaving, passenger.CurrentAirport);
                    }
                }
                break;
            case PassengerState.atTerminal:

                // A missing gate sends the passenger out at once, without checking happiness.
                if (IncrementState(passenger, statemachineUpdateInfo.deltaTime))
                {
                    //Check if we can move toward the gate
                    GateWO gateKey = PassengersStateHelper.FindDestinationGate(passenger);
                    if (gateKey != null)
                    {
                        //Pax arrived at a gate
                        ChangeState(passenger, PassengerState.atGate, gateKey);
                    }
                    else
                    {
                        //Gate has been removed from the terminal
                        ChangeState(passenger, PassengerState.isLeaving, passenger.CurrentAirport);
                    }
                }
                break;
            case PassengerState.atGate:

                // The target parent is the current parent, so ChangeState only resets the state
                // timing and leaves the queue membership alone.
                if (IncrementState(passenger, statemachineUpdateInfo.deltaTime))
                {
                    //Pax is trying to enter gate queue
                    ChangeState(passenger, PassengerState.inGateQueue, passenger.Parent);
                }
                break;
            case PassengerState.inGateQueue:

                if (IncrementState(passenger, statemachineUpdateInfo.deltaTime))
                {
                    //Pax finished standing in the gate queue
                    AirplaneWO plane = null;
                    // The passenger's ParentID is the gate's ID here, which is the key of the
                    // inner cache dictionary.
                    if (airportID_gateID_AtGate_Airplanes.ContainsKey(passenger.CurrentAirport.ID))
                    {
                        Dictionary<int, AirplaneWO> possibleAirplanes = airportID_gateID_AtGate_Airplanes[passenger.CurrentAirport.ID];
                        if (possibleAirplanes.ContainsKey(passenger.ParentID))
                        {
                            plane = possibleAirplanes[passenger.ParentID];
                        }
                    }
                    if (plane != null)
                    {
                        // Planes flagged always-happy raise happiness to at least 100 before
                        // boarding.
                        if (plane.mySharedInfo.Special_AlwaysHappy) { passenger.Happiness = UnityEngine.Mathf.Max(passenger.Happiness, 100f); } //Boarding is safe / Easy
                        lock (plane)
                        {
                            int currentCapacity = plane.airplanePassengers.GetPassengerUnits();
                            // A full plane leaves the passenger waiting in the queue with no
                            // happiness loss; it retries on the next update.
                            if (currentCapacity < plane.mySharedInfo.Capacity)
                            {
                                // Example: 8 units, capacity 20 and 15 already aboard give 5
                                // boarding units, while a clone with the remaining 3 units stays
                                // in the gate queue.
                                int newPaxInPlane = Mathf.Min(passenger.UnitSize, plane.mySharedInfo.Capacity - currentCapacity);
                                if (newPaxInPlane != passenger.UnitSize)
                                {
                                    PassengerWO rest = Clone(passenger);
                                    rest.UnitSize = passenger.UnitSize - newPaxInPlane;
                                    passenger.UnitSize = newPaxInPlane;
                                }
                                ChangeState(passenger, PassengerState.isBoarding, plane);
                            }
                        }
                    }
                    else
                    {
                        //Pax got bored and is leaving
                        if (DecrementHappiness(passenger, statemachineUpdateInfo.eraHappinessDecrease, statemachineUpdateInfo.deltaTime))
                        {
                            ChangeState(passenger, PassengerState.isLeaving, passenger.CurrentAirport);
                        }
                    }
                }
                break;
            case PassengerState.isBoarding:

                // Once boarding has run its duration, happiness drops at twice the era rate on
                // each update; this method never moves a passenger out of isBoarding.
                if (IncrementState(passenger, statemachineUpdateInfo.deltaTime))
                {
                    DecrementHappiness(passenger, statemachineUpdateInfo.eraHappinessDecrease * 2, statemachineUpdateInfo.deltaTime);
                }
                break;
            #endregion
            #region First Stops
            case PassengerState.isDeparting:
            case PassengerState.isFlying:

                // While departing or flying, the passenger's state is copied from its airplane
                // instead of being timed here.
                PassengersStateHelper.CopyStateFromParentAirplane(passenger);
                break;
            case PassengerState.inAirQueue:

                // Only the air-queue state costs happiness while airborne, and reaching zero here
                // does not send the passenger away.
                DecrementHappiness(passenger, statemachineUpdateInfo.eraHappinessDecrease, statemachineUpdateInfo.deltaTime);
                PassengersStateHelper.CopyStateFromParentAirplane(passenger);
                break;
            case PassengerState.isDescending:
            case PassengerState.isLanding:
            case PassengerState.taxiToDropOff:

                PassengersStateHelper.CopyStateFromParentAirplane(passenger);
                break;
            #endregion
            #region Isn't Transfer
            case PassengerState.atDropOff:

                if (IncrementState(passenger, statemachineUpdateInfo.deltaTime))
                {
                    // On arrival the reached destination becomes the current airport and the
                    // destination is cleared, unless a transfer destination is found below.
                    passenger.CurrentAirportKey = passenger.DestinationKey;
                    passenger.DestinationKey = null;
                    if (passenger.IsTransfer && passenger.IsTransfering)
                    {
                        //Check if new destination available:
                        passenger.DestinationKey = PassengersStateHelper.GetTransferDestination(passenger);
                        if (passenger.DestinationKey != null)
                        {
                            UpdateHappinessDecrementFactor(passenger);
                            // A random fraction of continuing transfer passengers stop
                            // transferring. They still take the new leg, but at the next drop-off
                            // they go to the baggage belts instead of looking for another leg.
                            if ((float)randomEngine.NextDouble() < passengerStateSettings.TransferPassengerDropoutRate)
                            {
                                //Transfer passenger has canceled his transfer and is going home.
                                passenger.IsTransfering = false;
                            }
                            ChangeState(passenger, PassengerState.enteringAirport, passenger.CurrentAirport);
                        }
                        else
                        {
                            ChangeState(passenger, PassengerState.atBagageBelts, passenger.CurrentAirport);
                        }
                    }
                    else
                    {
                        ChangeState(passenger, PassengerState.atBagageBelts, passenger.CurrentAirport);
                    }
                }
                break;
            case PassengerState.atBagageBelts:

                if (IncrementState(passenger, statemachineUpdateInfo.deltaTime))
                {
                    // Marking the passenger as arrived exempts it from the leaving penalty even if
                    // its happiness is zero.
                    passenger.HasArrived = true;
                    ChangeState(passenger, PassengerState.isLeaving, passenger.CurrentAirport);
                }
                break;
            #endregion
            #region Leaving
            case PassengerState.isLeaving:

                if (IncrementState(passenger, statemachineUpdateInfo.deltaTime))
                {
                    // Finished passengers are only queued here; removal happens after the whole
                    // pass.
                    statemachineUpdateInfo.donePassengers.Add(passenger);
                }
                break;
                #endregion
        }
    }

    /// <summary>
    /// Advances StatePosition by deltaTime divided by the state's duration and returns true once it
    /// reaches 1, clamping it there. A duration at or below zero, including the -1 set by
    /// ChangeState, is replaced by a uniform sample from duration ± random in the settings.
    /// Example: duration 4, random 1, a sample of 3.5 and a delta of 0.5 add about 0.143 per call,
    /// finishing on the seventh call.
    /// </summary>
    public bool IncrementState(PassengerWO passenger, float deltaTime)
    {
        if (passenger.StateDuration <= 0)
        {
            StateProgressionSetting currentState = passengerStateSettings.stateProgressions[passenger.State];
            passenger.StateDuration = RandomRange(currentState.duration - currentState.random, currentState.duration + currentState.random);
        }
        passenger.StatePosition += deltaTime / passenger.StateDuration;
        if (passenger.StatePosition >= 1)
        {
            passenger.StatePosition = 1f;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Lowers happiness by era rate × delta time × idle penalty × passenger factor and returns true
    /// once it reaches zero, clamping it at 0. Example: 2 × 0.5 × 1.5 × 0.8 takes 1.2 points.
    /// </summary>
    public bool DecrementHappiness(PassengerWO passenger, float eraHappinessDecrease, float deltaTime)
    {
        passenger.Happiness -= eraHappinessDecrease * deltaTime * humanActivityHappynessDecreaseMultiplier * passenger.HappinessDecrementFactor;
        if (passenger.Happiness <= 0)
        {
            passenger.Happiness = 0;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Moves a passenger to a new state and, when the target has a different ID, from the old
    /// parent's queue to the new parent's queue. The state timing is reset so that the next
    /// IncrementState samples a fresh duration. The done event fires before any change, with the
    /// old state.
    /// </summary>
    public void ChangeState(PassengerWO passenger, PassengerState targetState, WorldObject targetParent)
    {
        if (OnPassengerStateDone != null) { OnPassengerStateDone(passenger, passenger.State, targetState); }

        // A null target, or one with the same ID as the current parent, keeps the passenger in its
        // current queue.
        bool changeParent = (targetParent != null && targetParent.ID != passenger.ParentID);

        if (changeParent)
        {
            if (passenger.Parent is IPassengersQueueWO)
            {
                PassengersQueue pq = ((IPassengersQueueWO)passenger.Parent).GetPassengersQueue();
                if (pq != null)
                {
                    lock (pq)
                    {
                        //Old Parent:
                        pq.Remove(passenger);
                    }
                }
                else
                {
                    BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.Medium, "Parent has no PassengersQueue: Is it disposed? " + passenger.Parent.isDisposed);
                    //Possible Fix for StateMachine ERROR!
                    if (!passenger.Parent.isDisposed)
                    {
                        RemovePassengerWO(passenger);
                        return; //Skip this ChangeState.
                    }
                }
            }
        }

        // The state is assigned before the new queue's Add, and a failed Add is logged as the
        // parent having no list for that state.
        passenger.State = targetState;
        passenger.StatePosition = 0;
        // A duration of -1 makes IncrementState sample a new duration for the new state.
        passenger.StateDuration = -1;

        if (changeParent)
        {
            passenger.Parent = targetParent;
            if (targetParent is IPassengersQueueWO)
            {
                //New parent:
                PassengersQueue pq = ((IPassengersQueueWO)targetParent).GetPassengersQueue();
                if (pq != null)
                {
                    lock (pq)
                    {
                        if (!pq.Add(passenger))
                        {
                            BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.High, "CHANGE STATE ERROR: passenger " + passenger.ID + " parent: " + targetParent.GetType().Name + "has no list for " + passenger.State);
                        }
                    }
                }
            }
        }

        // By this point passenger.State already equals targetState, so both state arguments carry
        // the new state.
        if (OnPassengerStateChanged != null) { OnPassengerStateChanged(passenger, passenger.State, targetState); }
    }

    #endregion
}
