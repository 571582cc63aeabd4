/*
 * Runs every airplane in the world through a timed state machine: idle, taxi to gate, boarding,
 * taxi to runway, departure, flight, holding in the air queue, descent, landing, drop-off, and
 * optional maintenance and deicing. Each game-time tick, UpdateGameTime stores the delta and
 * UpdateAirplanesState sends each airplane to the handler for its current state. Most handlers
 * advance a 0-to-1 progress value through IncrementState and then pick the next state with
 * ChangeState, which also raises events. Money moves at fixed points: tickets are credited before
 * departure, fuel is charged on landing, queue penalties are charged per holding cycle, and
 * repairs are charged once health is full. The class also creates and removes airplane world
 * objects, attaches and detaches their scene objects, and sends airplanes back to the inventory,
 * deferring those removals until the state loop has finished.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using AssetManagerPackage;
using BRAROZA;

/// <summary>
/// Serializable MonoBehaviour-based controller; it must be in the scene so Awake, Start, Update and
/// OnDestroy run and the game-time registration happens.
/// </summary>
[Serializable]
public class AirplanesController : BaseController, IGameTimeListener
{
    /// <summary>
    /// Wall-clock milliseconds spent in the last UpdateAirplanesState call, rewritten on every
    /// game-time tick; hidden from the inspector but readable by other code.
    /// </summary>
    [HideInInspector]
    public float StateUpdateMS;

    #region Variables
    /// <summary>
    /// Game-time delta of the current tick, copied in UpdateGameTime and used by every health, ice
    /// and progress calculation during that tick.
    /// </summary>
    private float deltaGameTime = 0f;
    /// <summary>
    /// 0 to 1 blend factor for the idle-player penalties, recomputed each frame in
    /// UpdateHumanActivityPenalties.
    /// </summary>
    private float humanActivityLerp = 0f;
    /// <summary>
    /// Multiplier applied to health loss in DecrementHealth; 1 while the player is active, moving
    /// toward the configured penalty as inactivity grows.
    /// </summary>
    private float humanActivityDecreaseHealthMultiplier = 1f;
    /// <summary>
    /// Multiplier applied to state progress in IncrementState; blends the same way as the health
    /// multiplier.
    /// </summary>
    private float humanActivityStateSpeedMultiplier = 1f;

    /// <summary>
    /// Real time of the last detected player activity; the initial -1 means the idle timer counts
    /// from one second before startup until the first input.
    /// </summary>
    private float humanStartTime = -1f;

    /// <summary>
    /// Cached in Start from the game settings; IncrementState, DecrementHealth, DoState_atGate and
    /// ChangeStateToMaintenance read it, so ticks must not be processed before Start.
    /// </summary>
    private AirplaneStateSettings airplaneStateSettings;

    /// <summary>
    /// Scene parent for spawned airplane objects, chosen in Awake.
    /// </summary>
    private Transform spawnGOParent;
    #endregion

    #region Events
    /// <summary>
    /// Fired by ChangeState before the airplane's state is overwritten, with the old and new state.
    /// </summary>
    public AirplaneStateEvent OnAirplaneStateDone;
    /// <summary>
    /// Fired by ChangeState after the new state, position and duration are written.
    /// </summary>
    public AirplaneStateEvent OnAirplaneStateChanged;

    /// <summary>
    /// Fired after a new airplane has been added to the world list, before any scene object exists
    /// for it.
    /// </summary>
    public WorldObjectEvent OnAirplaneCreated;
    /// <summary>
    /// Fired while the airplane is still in the world and airport lists.
    /// </summary>
    public WorldObjectEvent BeforeAirplaneRemoved;
    /// <summary>
    /// Fired after the airplane has been removed and disposed.
    /// </summary>
    public WorldObjectEvent AfterAirplaneRemoved;

    /// <summary>
    /// Attachment events fire around AttachAirplaneComponent and DetachAirplaneComponent.
    /// </summary>
    public WorldObjectEvent BeforeAirplaneComponentAttached;
    public WorldObjectEvent BeforeAirplaneComponentDettached;
    public WorldObjectEvent AfterAirplaneComponentAttached;
    public WorldObjectEvent AfterAirplaneComponentDettached;

    /// <summary>
    /// Carries the signed amount moved: positive for ticket income, negative for fuel, maintenance
    /// and queue penalties.
    /// </summary>
    public GenericAirplaneEvent OnAirplaneMoneyTransfer;
    /// <summary>
    /// Carries the popularity points (-2 to 2) a landing added to the connection.
    /// </summary>
    public GenericAirplaneEvent OnConnectionRated;

    /// <summary>
    /// Fired when the airplane reaches the maintenance building or the deicing building.
    /// </summary>
    public WorldObjectEvent OnAirplaneEnterMaintenance;
    public WorldObjectEvent OnAirplaneEnterDeicing;

    /// <summary>
    /// Carries the repair cost that was charged.
    /// </summary>
    public GenericAirplaneEvent OnAirplaneRepaired;
    public WorldObjectEvent OnAirplaneDeiced;
    /// <summary>
    /// Fired at the end of ResetAirplaneState; no state-change events are raised by a reset.
    /// </summary>
    public WorldObjectEvent OnAirplaneStateReset;
    #endregion

    /// <summary>
    /// Runs before Start, so spawnGOParent is set before any component can be attached.
    /// </summary>
    public void Awake()
    {
        //Store a reference to the Misc folder object.
        GameObject miscGO = GameObject.Find("Misc");
        // Without an object named Misc, spawned airplanes are parented under this controller's own
        // transform.
        spawnGOParent = miscGO == null ? base.transform : miscGO.transform;
    }

    #region Creation, Removal, Attachment, Detachment
    /// <summary>
    /// Creates the data object only; the scene object is attached separately through
    /// AttachAirplaneComponent.
    /// </summary>
    public AirplaneWO CreateNewAirplaneWO(string airplaneType, int ID = -1)
    {
        AirplaneWO airplane = new AirplaneWO();
        // -1 leaves whatever ID the new AirplaneWO assigned itself; any other value overrides it,
        // for example when rebuilding a saved world.
        if (ID != -1)
            airplane.SetID(ID);

        // Key is assigned before Health so the airplane starts at the MaxHealth read from
        // mySharedInfo.
        airplane.Key = airplaneType;
        airplane.Health = airplane.mySharedInfo.MaxHealth;

        //Extra initialization steps.
        airplane.Init();

        // From here the airplane is part of the world list that UpdateAirplanesState walks on
        // every tick.
        AMCore.Instance.worldData.airplanes.Add(airplane);

        // Listeners see the airplane after it is already in the world list.
        if (OnAirplaneCreated != null)
            OnAirplaneCreated(airplane);

        return airplane;
    }

    /// <summary>
    /// Unlinks the airplane from every airport and from the world, clears its passengers and
    /// disposes it; the scene object is not touched here.
    /// </summary>
    public void RemoveAirplaneWO(AirplaneWO airplane)
    {
        // Fired first, so listeners can still find the airplane in the world and airport lists.
        if (BeforeAirplaneRemoved != null)
            BeforeAirplaneRemoved(airplane);

        // Every airport is scanned, because the airplane may be listed at any of them; Remove on
        // an airport that lacks it changes nothing.
        WorldData worldData = AMCore.Instance.worldData;

        //Remove the airplane from each airport.
        foreach (AirportWO airport in worldData.airports)
            airport.airportAirplanes.Remove(airplane);

        //Remove passengers from this plane.
        if (airplane.airplanePassengers != null)
            airplane.airplanePassengers.Clear(true);

        // Removing from this list while UpdateAirplanesState is looping is tolerated because that
        // loop runs from the end of the list toward the start.
        worldData.airplanes.Remove(airplane);

        //Removes the event listeners.
        airplane.Dispose();

        // The disposed airplane object is still passed to listeners.
        if (AfterAirplaneRemoved != null)
            AfterAirplaneRemoved(airplane);
    }

    /// <summary>
    /// Returns the airplane's type to the inventory and erases the world instance. By default, the
    /// trip income of the passengers on board is charged back as a penalty. When asked, it also
    /// clears connections that no remaining airplane uses.
    /// </summary>
    public void SendAirplaneToInventory(AirplaneWO airplane, bool removeConnectionsIfNotUsed = false, 
        bool penaltyDisposedPassenger = true)
    {
        // A null airplane is ignored, so repeated calls for the same entry in a batch don't throw
        // at this point.
        if (airplane == null)
            return;

        //Copy so it can be used after the original is destroyed/changed
        string[] destinationKeys = new string[airplane.DestinationKeys.Count];
        // The route is captured before removal, because RemoveConnectionsIfUnused at the end needs
        // it after the airplane has been disposed.
        airplane.DestinationKeys.CopyTo(destinationKeys);

        // Logs whether the airplane was already disposed, which shows when one airplane is sent to
        // the inventory twice.
        Log.DoWarning(DebugPriority.Low, "SendAirplaneToInventory: " + airplane.Key + ", disposed? " + airplane.isDisposed);

        //Store necessary data. We need to penalize the user if passengers will be disposed.
        int disposedPassengerPenalty = airplane.CurrentTripIncome;

        //Add the airplane to the Inventory.
        AMCore.Instance.inventoryData.AddAirplane(airplane.Key);

        //If the camera is following the airplane, stop the follow.
        if (AMCore.Instance.controllers.worldCamera != null && AMCore.Instance.controllers.worldCamera.camState == WorldCameraController.CameraState.followTransform)
            AMCore.Instance.controllers.worldCamera.StopFollowingTransform();

        // The scene object is destroyed before the data object is removed, so Detach listeners
        // still see a live airplane.
        DetachAirplaneComponent(airplane);

        // Clears passengers and disposes the airplane; the penalty below therefore uses the income
        // read earlier.
        RemoveAirplaneWO(airplane);

        // Example: CurrentTripIncome 250 deducts 250 soft currency, tagged as a happiness penalty.
        if (penaltyDisposedPassenger)
            AMCore.Instance.inventoryData.ChangeSoftCurrency(-disposedPassengerPenalty, true, ChangeSoftCurrencyType.happinessPenalty);

        //Send all unusued connections into the inventory.
        if (removeConnectionsIfNotUsed)
            AMCore.Instance.controllers.airports.RemoveConnectionsIfUnused(destinationKeys);
    }

    /// <summary>
    /// Builds or reuses the scene object for an airplane and links both directions: component to
    /// world object and world object to component.
    /// </summary>
    public AirplaneComponent AttachAirplaneComponent(AirplaneWO airplane, GameObject customPlaneGO = null)
    {
        //Determine which GO to use.
        GameObject airplaneGO = (customPlaneGO != null) ? customPlaneGO :
            AMCore.Instance.libraries.prefabs.worldAirplanePool.Fetch(airplane.Key.ToString());
        // Reached when no custom object was given and the pool has nothing for this key; the
        // exception stops the attach before any event fires.
        if (airplaneGO == null)
            throw new MissingReferenceException("AirplanesController.CreateNewAirplaneWO ERROR: Could instantiate this type of Airplane: " + airplane.Key.ToString());

        // Fires only after a game object is known to exist.
        if (BeforeAirplaneComponentAttached != null)
            BeforeAirplaneComponentAttached(airplane);

        // Places the object under spawnGOParent, which Awake must already have set.
        AirplaneComponent airplaneComponent = WorldObjectHelper.FromObject<AirplaneComponent>(airplaneGO, spawnGOParent);
        airplaneComponent.SetWorldObject(airplane);
        // The back-reference is what DetachAirplaneComponent and GotoDiversionAirport later read
        // through myComponent.
        airplane.SetComponent((IWorldObjectComponent)airplaneComponent);

        if (AfterAirplaneComponentAttached != null)
            AfterAirplaneComponentAttached(airplane);

        return airplaneComponent;
    }

    /// <summary>
    /// Returns false when there is no scene object, so it can be called on airplanes that were
    /// never attached.
    /// </summary>
    public bool DetachAirplaneComponent(AirplaneWO airplane)
    {
        if (airplane.myComponent == null)
            return false;

        // Listeners run while myComponent is still set.
        if (BeforeAirplaneComponentDettached != null)
            BeforeAirplaneComponentDettached(airplane);

        // In play mode Destroy is deferred until the end of the frame; outside play mode only
        // DestroyImmediate works.
        if (Application.isPlaying)
            GameObject.Destroy(airplane.myComponent.gameObject);
        else
            //When we're not playing, we can't use the cleanup-system. Destroy it instantly.
            GameObject.DestroyImmediate(airplane.myComponent.gameObject);

        // myComponent is cleared only after the After event, so listeners can still read the
        // reference that is being destroyed.
        if (AfterAirplaneComponentDettached != null)
            AfterAirplaneComponentDettached(airplane);

        airplane.myComponent = null;
        return true;
    }
    #endregion

    #region State machine
    /// <summary>
    /// Settings are cached before registering, because the first game-time tick already reads
    /// airplaneStateSettings.
    /// </summary>
    void Start()
    {
        airplaneStateSettings = AMCore.Instance.settings.airplaneState;
        // Registers for game-time ticks, which arrive through UpdateGameTime; the same priority
        // key is used to unregister in OnDestroy.
        GameTime.AddListener(GameTimePriority.passengersController, this);
    }

    void OnDestroy()
    {
        // Must match the priority used in Start, so the listener is removed from the same slot.
        GameTime.RemoveListener(GameTimePriority.passengersController, this);
    }

    /// <summary>
    /// Called once per game-time tick; globalGameTime is not used here.
    /// </summary>
    public void UpdateGameTime(float globalGameTime, float deltaGameTime)
    {
        //The global time and its delta variable are updated earlier.
        //We don't need to get them again, but we do need to get the deltaGameTime constantly.
        this.deltaGameTime = deltaGameTime;

        // realtimeSinceStartup is wall-clock time, so StateUpdateMS measures real cost regardless
        // of game speed.
        float startTime = Time.realtimeSinceStartup;
        UpdateAirplanesState(); //Frame Update.
        // Example: a start of 12.0040 s and an end of 12.0055 s give 1.5 ms.
        StateUpdateMS = (Time.realtimeSinceStartup - startTime) * 1000.0f;
    }

    /// <summary>
    /// Runs every rendered frame, independent of game-time ticks, so the idle penalties follow real
    /// time.
    /// </summary>
    void Update()
    {
        // Time.deltaTime is passed but not read by the method, which uses realtimeSinceStartup
        // instead.
        UpdateHumanActivityPenalties(Time.deltaTime);

        //@TMP DEBUG
        if (Input.GetKeyUp("h"))
        {
            // Debug key h toggles every airplane between broken (0 health) and repaired, based on
            // whether health is above half of MaxHealth.
            foreach (AirplaneWO airplane in AMCore.Instance.worldData.airplanes)
            {
                // Example: MaxHealth 100 and Health 60 becomes 0; Health 40 becomes 100.
                if (airplane.Health > airplane.mySharedInfo.MaxHealth * 0.5f)
                    airplane.Health = 0f;
                else
                    airplane.Health = airplane.mySharedInfo.MaxHealth;
            }
        }
        else if (Input.GetKeyUp("i"))
        {
            // Debug key i toggles every airplane's ice between 0 and 1, using 0.5 as the
            // threshold.
            foreach (AirplaneWO airplane in AMCore.Instance.worldData.airplanes)
            {
                if (airplane.AmountOfIce > 0.5f)
                    airplane.AmountOfIce = 0f;
                else
                    airplane.AmountOfIce = 1f;
            }
        }
    }

    /// <summary>
    /// Tracks how long the player has been inactive and turns that into the two multipliers used by
    /// DecrementHealth and IncrementState.
    /// </summary>
    private void UpdateHumanActivityPenalties(float deltaTime)
    {
        // Clicking, touching, having no soft currency, or viewing the airport layer all count as
        // activity and restart the idle timer, so no penalty builds up in those cases.
        if (Input.GetMouseButton(0) || Input.touchCount > 0 || AMCore.Instance.inventoryData.SoftCurrency <= 0 
            || AMCore.Instance.gameLayerManager.currentGameLayer == GameLayerType.airport)
            humanStartTime = Time.realtimeSinceStartup;

        // The penalty starts after ActivityDurationMin seconds of inactivity and reaches full
        // strength at ActivityDurationMax.
        float durationMin = AMCore.Instance.settings.humanActivity.ActivityDurationMin;
        float durationMax = AMCore.Instance.settings.humanActivity.ActivityDurationMax;

        // Example: min 10, max 30 and 20 idle seconds give (20 - 10) / 20 = 0.5; 5 idle seconds
        // clamp to 0 and 40 clamp to 1.
        humanActivityLerp = Mathf.Clamp01((Time.realtimeSinceStartup - humanStartTime - durationMin) 
            / (durationMax - durationMin));

        // At lerp 0 the multiplier is 1 (no effect); at lerp 1 it equals the configured
        // AirplaneHealthDecreasePenalty.
        humanActivityDecreaseHealthMultiplier = Mathf.Lerp(1f, AMCore.Instance.settings.humanActivity.AirplaneHealthDecreasePenalty,
            humanActivityLerp);

        // With AirplaneStateSpeedMultiplier 2 and lerp 0.5, states progress 1.5 times faster.
        humanActivityStateSpeedMultiplier = Mathf.Lerp(1f, AMCore.Instance.settings.humanActivity.AirplaneStateSpeedMultiplier,
            humanActivityLerp);
    }

    /// <summary>
    /// Dispatches every airplane to its state handler once per tick and then sends the collected
    /// failures to the inventory.
    /// </summary>
    private void UpdateAirplanesState()
    {
        // This is the live world list, not a copy, so removals made during the loop affect it
        // directly.
        List<AirplaneWO> updateableAirplanes = AMCore.Instance.worldData.airplanes;
        // Most handlers add failures here instead of removing them at once; they are processed
        // after the loop.
        List<AirplaneWO> sendToInventory = new List<AirplaneWO>();

        // Walking from the last index down keeps earlier entries reachable if the current airplane
        // is removed mid-loop, as ReturnToBase can do. Airplanes added during the loop are not
        // visited until the next tick.
        int i = updateableAirplanes.Count;
        while (--i > -1)
        {
            AirplaneWO airplane = updateableAirplanes[i];

            // States without a case here are not advanced on this tick.
            switch (airplane.State)
            {
                case AirplaneState.idle:
                    DoState_idle(airplane, ref updateableAirplanes, ref sendToInventory);
                    break;
                case AirplaneState.taxiToGate:
                    DoState_taxiToGate(airplane, ref updateableAirplanes, ref sendToInventory);
                    break;
                case AirplaneState.atGate:
                    DoState_atGate(airplane, ref updateableAirplanes, ref sendToInventory);
                    break;
                case AirplaneState.taxiToRunway:
                    DoState_taxiToRunway(airplane, ref updateableAirplanes, ref sendToInventory);
                    break;
                case AirplaneState.isDeparting:
                    DoState_isDeparting(airplane, ref updateableAirplanes, ref sendToInventory);
                    break;
                // gotoDiversionAirport uses the flight handler, so a diverted airplane flies and
                // lands like any other flight.
                case AirplaneState.isFlying:
                case AirplaneState.gotoDiversionAirport:
                    DoState_isFlying(airplane, ref updateableAirplanes, ref sendToInventory);
                    break;
                case AirplaneState.inAirQueue:
                    DoState_inAirQueue(airplane, ref updateableAirplanes, ref sendToInventory);
                    break;
                case AirplaneState.isDescending:
                    DoState_isDescending(airplane, ref updateableAirplanes, ref sendToInventory);
                    break;
                case AirplaneState.isLanding:
                    DoState_isLanding(airplane, ref updateableAirplanes, ref sendToInventory);
                    break;
                case AirplaneState.taxiToDropOff:
                    DoState_taxiToDropOff(airplane, ref updateableAirplanes, ref sendToInventory);
                    break;
                case AirplaneState.atDropOff:
                    DoState_atDropOff(airplane, ref updateableAirplanes, ref sendToInventory);
                    break;
                case AirplaneState.taxiToMaintenance:
                    DoState_taxiToMaintenance(airplane, ref updateableAirplanes, ref sendToInventory);
                    break;
                case AirplaneState.atMaintenance:
                    DoState_atMaintenance(airplane, ref updateableAirplanes, ref sendToInventory);
                    break;
                case AirplaneState.taxiToDeicing:
                    DoState_taxiToDeicing(airplane, ref updateableAirplanes, ref sendToInventory);
                    break;
                case AirplaneState.atDeicing:
                    DoState_atDeicing(airplane, ref updateableAirplanes, ref sendToInventory);
                    break;
            }
        }

        // Each airplane goes through the full inventory path, including the passenger penalty,
        // with connections kept.
        if (sendToInventory.Count > 0)
        {
            foreach (AirplaneWO airplane in sendToInventory)
            {
                SendAirplaneToInventory(airplane);
            }
        }
    }

    /// <summary>
    /// Waits one idle duration, then either resumes a diverted route, goes to drop-off, or picks a
    /// departure gate; airplanes it cannot place go to the inventory.
    /// </summary>
    private void DoState_idle(AirplaneWO airplane, ref List<AirplaneWO> airplanes, ref List<AirplaneWO> sendToInventory)
    {
        // Idle is itself timed: nothing is decided until its duration has passed.
        bool stateDone = IncrementState(airplane);
        if (!stateDone)
            return;

        //If this Plane was being diverted, we return it back to its initial route.
        if (!AirplanesStateHelper.RestoreAirplaneDiversionRouteIfNeeded(airplane))
        {
            //There's a problem. Send it back to the Inventory.
            sendToInventory.Add(airplane);
            // The airplane stays in the world until the loop ends; returning here keeps it from
            // being given a new state.
            return;
        }

        // Set by GotoDiversionAirport and kept through landing, so this branch runs on the first
        // idle tick after a diverted landing.
        if (airplane.isBeingDiverted)
        {
            //This airplane is being diverted, go back to a valid destination and wait for takeoff.
            AirportEntityWO runway = AirplanesStateHelper.GetAvailableRunway(airplane.CurrentAirport);

            // Without a runway, no state change happens; StatePosition stays at 1, so the check
            // repeats on every following tick.
            if (runway != null)
            {
                //Return the plane to its origional destination.
                airplane.CurrentDestinationKey = airplane.DiversionOrigionalDestination;

                //In case the origional destination was the current destination (during hi-jacking event, 
                //the plane would be right on top of the airport (distance 0), so he would not accept the airport as a valid destination.
                //In this case, send it back to the origin airport, so he can do the next destination for that airport.
                if (airplane.CurrentDestinationKey == airplane.CurrentAirportKey)
                    airplane.CurrentDestinationKey = AirplanesStateHelper.GetNextDestinationKey(airplane);

                // Clearing both fields ends the diversion, so the next idle cycle takes the normal
                // departure path.
                airplane.DiversionOrigionalDestination = null;
                airplane.isBeingDiverted = false;

                //Leave the airport for a valid new destination.
                airplane.CurrentRunwayID = runway.ID;
                // Moving from idle to taxiToRunway does not start a new flight record, because
                // ChangeState only does that when leaving atGate.
                ChangeState(airplane, AirplaneState.taxiToRunway);
                // The airplane itself is the parent of the passengers on board while they taxi.
                ChangeOnboardPassengersState(airplane, PassengerState.taxiToRunway, airplane);
            }
            else
            {
                //Wait for a Runway to become available
            }
        }
        else if (airplane.AirplanesNeedsDropoff)
        {
            // Reached when a landing found no free drop-off gate and set AirplanesNeedsDropoff.
            GateWO gate = AirplanesStateHelper.GetBestDropoffGate(airplane);
            if (gate != null)
            {
                // The flag is cleared only once a gate is actually assigned.
                airplane.AirplanesNeedsDropoff = false;

                //Go to a Gate to drop off passengers.
                airplane.CurrentGateID = gate.ID;
                // Boarding passengers is skipped: the airplane goes straight to drop-off.
                ChangeState(airplane, AirplaneState.taxiToDropOff);
                ChangeOnboardPassengersState(airplane, PassengerState.taxiToDropOff, airplane);
            }
            else
            {
                //Wait for a Gate to become available.
                ChangeState(airplane, AirplaneState.idle);
            }
        }
        else
        {
            //Get the next destination key.
            string nextDestinationKey = AirplanesStateHelper.GetNextDestinationKey(airplane);
            // An empty result keeps the previous CurrentDestinationKey.
            if (!string.IsNullOrEmpty(nextDestinationKey))
                airplane.CurrentDestinationKey = nextDestinationKey;

            //Determine where/if the airplane should go.
            bool departConfirmed = false;
            string failString = null;
            // departConfirmed reports whether the departure is possible at all; a null gate with a
            // confirmed departure only means all gates are busy right now.
            GateWO gate = AirplanesStateHelper.GetBestDepartureGate(airplane, out departConfirmed, out failString);

            if (departConfirmed)
            {
                if (gate != null)
                {
                    airplane.CurrentGateID = gate.ID;
                    // Remembered so a later ReturnToBase can send the airplane back here.
                    airplane.DepartedFromAirportKey = airplane.CurrentAirportKey;
                    // Passengers are not changed here; they are switched when the airplane leaves
                    // the gate.
                    ChangeState(airplane, AirplaneState.taxiToGate);
                }
                else
                {
                    //Wait for a Gate to become available.
                    ChangeState(airplane, AirplaneState.idle);
                }
            }
            else
            {
                //Serious problem. Not enough resources. Send it back to the Inventory then?
                sendToInventory.Add(airplane);

                // failString explains why the departure was refused.
                Log.DoWarning(DebugPriority.Low, "Send airplane back to Inventory: " + airplane + " :: " + failString);
                return;
            }
        }
    }

    /// <summary>
    /// Plain timed state: once progress reaches 1 the airplane is at the gate.
    /// </summary>
    private void DoState_taxiToGate(AirplaneWO airplane, ref List<AirplaneWO> airplanes, ref List<AirplaneWO> sendToInventory)
    {
        bool stateDone = IncrementState(airplane);
        if (stateDone)
            ChangeState(airplane, AirplaneState.atGate);
    }

    /// <summary>
    /// Boarding ends either after one fixed duration or once the cabin is full or the cycle limit
    /// is reached, depending on BordingPriority.
    /// </summary>
    private void DoState_atGate(AirplaneWO airplane, ref List<AirplaneWO> airplanes, ref List<AirplaneWO> sendToInventory)
    {
        switch (airplane.BordingPriority)
        {
            case AirplaneBordingPriority.fixedTime:
                // fixedTime waits exactly one atGate duration before looking for a runway.
                bool stateDone = IncrementState(airplane);
                if (!stateDone)
                    return;

                AirportEntityWO runway = AirplanesStateHelper.GetAvailableRunway(airplane.CurrentAirport);

                // Without a runway, ChangeState to atGate restarts the timer, so the runway is
                // checked again after another full duration.
                if (runway != null)
                {
                    //Leave the airport.
                    airplane.CurrentGateID = -1;
                    // Resetting the cycle counter keeps maxCapacity counting correct if the
                    // airplane later boards under that mode.
                    airplane.BordingPriorityCycles = 0;
                    airplane.CurrentRunwayID = runway.ID;
                    // Leaving atGate for taxiToRunway makes ChangeState open a new flight record.
                    ChangeState(airplane, AirplaneState.taxiToRunway);
                    ChangeOnboardPassengersState(airplane, PassengerState.taxiToRunway, airplane);
                }
                else
                {
                    //Wait for a Runway to become available.
                    ChangeState(airplane, AirplaneState.atGate);
                }
                break;

            case AirplaneBordingPriority.maxCapacity:
                // In maxCapacity mode each completed atGate duration counts as one boarding cycle.
                bool cycleDone = IncrementState(airplane);
                if (!cycleDone)
                    return;

                //If MaxCapacity is reached (or maxBordingPriorityCycles reached), take off.
                if(airplane.BordingPriorityCycles >= airplaneStateSettings.maxBordingPriorityCycles ||
                    airplane.airplanePassengers.GetPassengerUnits() == airplane.mySharedInfo.Capacity)
                {
                    AirportEntityWO runway2 = AirplanesStateHelper.GetAvailableRunway(airplane.CurrentAirport);

                    // A missing runway still counts a cycle, so the limit check keeps passing on
                    // later cycles until a runway frees up.
                    if (runway2 != null)
                    {
                        //Leave the airport.
                        airplane.CurrentGateID = -1;
                        airplane.BordingPriorityCycles = 0;
                        airplane.CurrentRunwayID = runway2.ID;
                        ChangeState(airplane, AirplaneState.taxiToRunway);
                        ChangeOnboardPassengersState(airplane, PassengerState.taxiToRunway, airplane);
                    }
                    else
                    {
                        //Wait for a Runway to become available.
                        airplane.BordingPriorityCycles++;
                        // Restarts the timer for the next boarding cycle.
                        ChangeState(airplane, AirplaneState.atGate);
                    }
                }
                else
                {
                    //No new state yet, repeat.
                    airplane.BordingPriorityCycles++;
                    ChangeState(airplane, AirplaneState.atGate);
                }

                break;
        }
    }

    /// <summary>
    /// Waits for the taxi duration and for takeoff clearance, then bills tickets and starts the
    /// departure.
    /// </summary>
    private void DoState_taxiToRunway(AirplaneWO airplane, ref List<AirplaneWO> airplanes, ref List<AirplaneWO> sendToInventory)
    {
        bool stateDone = IncrementState(airplane);

        // If the timer is done but clearance is refused, progress stays at 1 and clearance is
        // rechecked on every tick.
        if (stateDone == false
            || AirplanesStateHelper.CheckTakeoffClearance(airplane) == false)
            return;

        // The runway reservation is released before the airplane starts departing.
        airplane.CurrentRunwayID = -1;

        // Must run before ChargeTickets, which credits airplane.CurrentTripIncome.
        AirplanesStateHelper.CalcPassengerTicketsAndFuel(airplane);
        // Income is credited at takeoff, before the flight is flown.
        ChargeTickets(airplane);

        ChangeState(airplane, AirplaneState.isDeparting);
        ChangeOnboardPassengersState(airplane, PassengerState.isDeparting, airplane);
    }

    /// <summary>
    /// Health drains during departure, and from here on in every airborne state.
    /// </summary>
    private void DoState_isDeparting(AirplaneWO airplane, ref List<AirplaneWO> airplanes, ref List<AirplaneWO> sendToInventory)
    {
        //Decrement the airplane health
        DecrementHealth(airplane);

        bool stateDone = IncrementState(airplane);
        if (!stateDone)
            return;

        //Disconnect it from the airport.
        airplane.CurrentAirport.airportAirplanes.Remove(airplane);

        // Starts the holding-cycle count fresh for this flight.
        airplane.CurrentInAirQueueCycles = 0;
        ChangeState(airplane, AirplaneState.isFlying);
        ChangeOnboardPassengersState(airplane, PassengerState.isFlying, airplane);
    }

    /// <summary>
    /// Flight progress uses its own duration from CalcAirplaneStateDuration and, unlike
    /// IncrementState, applies neither the per-type nor the inactivity speed multiplier and does
    /// not clamp StatePosition.
    /// </summary>
    private void DoState_isFlying(AirplaneWO airplane, ref List<AirplaneWO> airplanes, ref List<AirplaneWO> sendToInventory)
    {
        // -1 is the value ChangeState writes, so the flight duration is computed once per entry
        // into this state.
        if (airplane.StateDuration == -1f)
            AirplanesStateHelper.CalcAirplaneStateDuration(airplane);

        // Example: a duration of 40 and a delta of 0.5 add 0.0125 per tick, so landing is checked
        // after 80 ticks.
        airplane.StatePosition += (deltaGameTime / airplane.StateDuration);

        //Decrement the airplane health
        DecrementHealth(airplane);

        if (airplane.StatePosition >= 1f)
        {
            //Do we have runway clearance on the destination airport?
            AirportEntityWO assumedRunway = null;
            // The reason for refusal is written straight into CurrentInAirQueueReason.
            if (AirplanesStateHelper.CheckReadyForLanding(airplane, out assumedRunway, out airplane.CurrentInAirQueueReason))
            {
                // The runway returned by CheckReadyForLanding is stored as the one the airplane
                // will use.
                airplane.CurrentRunwayID = assumedRunway.ID;
                ChangeState(airplane, AirplaneState.isDescending);
                ChangeOnboardPassengersState(airplane, PassengerState.isDescending, airplane);
            }
            else
            {
                // Without landing clearance, the airplane holds in the air queue instead.
                ChangeState(airplane, AirplaneState.inAirQueue);
                ChangeOnboardPassengersState(airplane, PassengerState.inAirQueue, airplane);
            }
        }
    }

    /// <summary>
    /// Each completed holding cycle retries landing; a failed retry costs a penalty, and too many
    /// failures trigger ReturnToBase.
    /// </summary>
    private void DoState_inAirQueue(AirplaneWO airplane, ref List<AirplaneWO> airplanes, ref List<AirplaneWO> sendToInventory)
    {
        //Decrement the airplane health
        DecrementHealth(airplane);

        // The queue state's own duration sets how long each holding cycle lasts.
        bool stateDone = IncrementState(airplane);
        if (!stateDone)
            return;

        AirportEntityWO assumedRunway = null;
        if (AirplanesStateHelper.CheckReadyForLanding(airplane, out assumedRunway, out airplane.CurrentInAirQueueReason))
        {
            airplane.CurrentRunwayID = assumedRunway.ID;
            ChangeState(airplane, AirplaneState.isDescending);
            ChangeOnboardPassengersState(airplane, PassengerState.isDescending, airplane);
        }
        else
        {
            //Update the penalty.
            int penalty =
                    (int)Mathf.Round((float)airplane.mySharedInfo.Capacity * AMCore.Instance.settings.financial.InAirQueuePerPaxPenalty);

            //Send warning sound effect.
            if(airplane.CurrentInAirQueueCycles % 3 == 0)
                DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.worldLayer, "inAirQueueWarning", 0.65f);

            // Also totalled on the airplane so PayPenalty can record it at landing; the money
            // itself is deducted on the next line.
            airplane.CurrentInAirQueuePanalty += penalty;
            airplane.CurrentInAirQueueCycles++;
            // Deducted per cycle, which is why PayPenalty only records history and does not charge
            // again.
            AMCore.Instance.inventoryData.ChangeSoftCurrency(-penalty, true, ChangeSoftCurrencyType.fuelPenalty);

            if(OnAirplaneMoneyTransfer != null)
                OnAirplaneMoneyTransfer(airplane, -penalty);

            // Example: with maxInAirQueueCycles 5, the fifth failed cycle diverts the airplane.
            if (airplane.CurrentInAirQueueCycles >= 
                AMCore.Instance.settings.airplaneState.maxInAirQueueCycles)
            {
                //Try to go to other route.
                airplane.CurrentInAirQueueCycles = 0;
                // ReturnToBase can send the airplane to the inventory at once; the backward loop
                // in UpdateAirplanesState tolerates that removal.
                ReturnToBase(airplane);
            }
            else
            {
                // Re-entering inAirQueue restarts the holding timer for the next retry.
                ChangeState(airplane, AirplaneState.inAirQueue);
                ChangeOnboardPassengersState(airplane, PassengerState.inAirQueue, airplane);
            }
        }
    }

    /// <summary>
    /// Timed state between flight and landing; only health and progress change.
    /// </summary>
    private void DoState_isDescending(AirplaneWO airplane, ref List<AirplaneWO> airplanes, ref List<AirplaneWO> sendToInventory)
    {
        //Decrement the airplane health
        DecrementHealth(airplane);

        bool stateDone = IncrementState(airplane);
        if (!stateDone)
            return;

        ChangeState(airplane, AirplaneState.isLanding);
        ChangeOnboardPassengersState(airplane, PassengerState.isLanding, airplane);
    }

    /// <summary>
    /// At touchdown the trip is settled: fuel and queue penalty are recorded, the route is rated,
    /// and the airplane becomes based at the destination.
    /// </summary>
    private void DoState_isLanding(AirplaneWO airplane, ref List<AirplaneWO> airplanes, ref List<AirplaneWO> sendToInventory)
    {
        //Decrement the airplane health
        DecrementHealth(airplane);

        bool stateDone = IncrementState(airplane);
        if (!stateDone)
            return;

        // Fuel is charged on landing, while tickets were credited at takeoff.
        PayFuel(airplane);
        // Only records the queue penalty; the money was already taken cycle by cycle.
        PayPenalty(airplane);

        //Add popularity points to this connection.
        RateAirplaneConnection(airplane);

        //The plane arrived at the destination.
        airplane.CurrentAirportKey = airplane.CurrentDestinationKey;
        // The arrival airport is now the current airport, so the weather step below uses its
        // conditions.
        airplane.CurrentDestinationKey = null;
        airplane.CurrentRunwayID = -1;
        // Resets the holding count so the next flight starts from zero.
        airplane.CurrentInAirQueueCycles = 0;

        //The previous usage of CalcMinMaxAirplaneEffects sometimes influence the weather condition to change randomly, 
        //every frame of the opening it can toggle to another weather condition.
        //this did not seem to help the performance to begin with, so using planes that were
        //prepared at the start of the resultWorld seems what the main infulence was.
        if(!airplane.mySharedInfo.Special_NoWeatherInfluence)
            AMCore.Instance.weatherManager.ApplyEffectOfWeatherOnAirplanes(airplane.CurrentAirport.weatherCondition,
                new AirplaneWO[] { airplane });

        // Diverted airplanes skip drop-off and go through idle, where the diversion is unwound.
        if (airplane.isBeingDiverted)
        {
            //Set airplane to idle, so it can restore it origional route the next time its idle.
            ChangeState(airplane, AirplaneState.idle);

            //Change to this state, so the next time the plane is about to go to drop-off, no resultWorld-passengers are set as goal (they will be destroyed).
            ChangeOnboardPassengersState(airplane, PassengerState.idle, airplane);
        }
        else
        {
            // Normal arrivals look for a gate right away.
            GateWO gate = AirplanesStateHelper.GetBestDropoffGate(airplane);
            if (gate != null)
            {
                //Go to a Gate to drop off passengers.
                airplane.CurrentGateID = gate.ID;
                ChangeState(airplane, AirplaneState.taxiToDropOff);
                ChangeOnboardPassengersState(airplane, PassengerState.taxiToDropOff, airplane);
            }
            else
            {
                //Wait for a Gate to become available.
                airplane.AirplanesNeedsDropoff = true;
                // Idle will pick this up and keep retrying the drop-off gate search.
                ChangeState(airplane, AirplaneState.idle);
                return;
            }
        }
    }

    private void DoState_taxiToDropOff(AirplaneWO airplane, ref List<AirplaneWO> airplanes, ref List<AirplaneWO> sendToInventory)
    {
        bool stateDone = IncrementState(airplane);
        if (!stateDone)
            return;

        ChangeState(airplane, AirplaneState.atDropOff);
        // The airport becomes the passengers' parent, instead of the airplane.
        ChangeOnboardPassengersState(airplane, PassengerState.atDropOff, airplane.CurrentAirport);
    }

    /// <summary>
    /// After unloading, maintenance has priority over deicing; each is chosen only if the airport
    /// has the matching building.
    /// </summary>
    private void DoState_atDropOff(AirplaneWO airplane, ref List<AirplaneWO> airplanes, ref List<AirplaneWO> sendToInventory)
    {
        if (IncrementState(airplane))
        {
            // Frees the drop-off gate.
            airplane.CurrentGateID = -1;


            if (AirplanesStateHelper.CheckNeedsMaintenance(airplane)
                && AirplanesStateHelper.GetPrimairyMaintenanceBuilding(airplane.CurrentAirport) != null)
            {
                // Also prices the repair at this moment, based on the damage the airplane has now.
                ChangeStateToMaintenance(airplane);
            }
            else if (AirplanesStateHelper.CheckNeedsDeicing(airplane) 
                && AirplanesStateHelper.GetPrimairyDeicingBuilding(airplane.CurrentAirport) != null)
            {
                ChangeState(airplane, AirplaneState.taxiToDeicing);
            }
            else
            {
                ChangeState(airplane, AirplaneState.idle);
            }
        }
    }

    /// <summary>
    /// Reaching the maintenance building fires OnAirplaneEnterMaintenance before the repair state
    /// begins.
    /// </summary>
    private void DoState_taxiToMaintenance(AirplaneWO airplane, ref List<AirplaneWO> airplanes, ref List<AirplaneWO> sendToInventory)
    {
        if (IncrementState(airplane))
        {
            if (OnAirplaneEnterMaintenance != null)
                OnAirplaneEnterMaintenance(airplane);

            ChangeState(airplane, AirplaneState.atMaintenance);
        }
    }

    /// <summary>
    /// Not timed by IncrementState: the airplane stays here until health is back to MaxHealth.
    /// </summary>
    private void DoState_atMaintenance(AirplaneWO airplane, ref List<AirplaneWO> airplanes, ref List<AirplaneWO> sendToInventory)
    {
        //Restore airplane health.
        IncrementHealth(airplane);

        // Example: MaxHealth 100, Health 40 and repair speed 5 need 12 units of game time.
        if (airplane.Health >= airplane.mySharedInfo.MaxHealth)
        {
            // Clamps any overshoot from the last increment.
            airplane.Health = airplane.mySharedInfo.MaxHealth;
            // Read before PayMaintenance, which zeroes CurrentMaintenanceCost, so the event still
            // gets the amount charged.
            int repairCost = airplane.CurrentMaintenanceCost;
            PayMaintenance(airplane);

            if (OnAirplaneRepaired != null)
                OnAirplaneRepaired(airplane, repairCost);

            //Check if the plane also needs deicing.
            if (AirplanesStateHelper.CheckNeedsDeicing(airplane)
                && AirplanesStateHelper.GetPrimairyDeicingBuilding(airplane.CurrentAirport) != null)
            {
                ChangeState(airplane, AirplaneState.taxiToDeicing);
            }
            else
            {
                ChangeState(airplane, AirplaneState.idle);
            }
        }
    }

    /// <summary>
    /// Reaching the deicing building fires OnAirplaneEnterDeicing before deicing begins.
    /// </summary>
    private void DoState_taxiToDeicing(AirplaneWO airplane, ref List<AirplaneWO> airplanes, ref List<AirplaneWO> sendToInventory)
    {
        if (IncrementState(airplane))
        {
            if (OnAirplaneEnterDeicing != null)
                OnAirplaneEnterDeicing(airplane);

            ChangeState(airplane, AirplaneState.atDeicing);
        }
    }

    /// <summary>
    /// Ice is removed at the airport's deicing speed until none is left; the time depends on the
    /// ice amount, not on a state duration.
    /// </summary>
    private void DoState_atDeicing(AirplaneWO airplane, ref List<AirplaneWO> airplanes, ref List<AirplaneWO> sendToInventory)
    {
        float deIceSpeed = AirplanesStateHelper.GetDeiceSpeed(airplane.CurrentAirport);
        // Example: ice 1.0 and speed 0.25 per game-time unit clear in 4 units.
        airplane.AmountOfIce -= deltaGameTime * deIceSpeed;

        if (airplane.AmountOfIce <= 0f)
        {
            // Clamps the overshoot from the last subtraction.
            airplane.AmountOfIce = 0f;

            if (OnAirplaneDeiced != null)
                OnAirplaneDeiced(airplane);

            ChangeState(airplane, AirplaneState.idle);
        }
    }
    #endregion

    #region Helper functions
    /// <summary>
    /// Puts an airplane back to idle at the given airport with no destination, gate, runway or
    /// passengers; a null airplane or a null or empty key leaves everything unchanged.
    /// </summary>
    public void ResetAirplaneState(AirplaneWO airplane, string currentAirportKey)
    {
        if (airplane == null || currentAirportKey == null || currentAirportKey == string.Empty)
            return;

        // State is written directly, without ChangeState, so none of the StateDone or StateChanged
        // events fire.
        airplane.State = AirplaneState.idle;
        // -1 makes the next IncrementState look up the idle duration.
        airplane.StateDuration = -1f;
        airplane.StatePosition = 0f;
        airplane.CurrentAirportKey = currentAirportKey;
        airplane.CurrentDestinationKey = null;
        airplane.AirplanesNeedsDropoff = false;
        airplane.DepartedFromAirportKey = null;

        airplane.CurrentGateID = -1;
        airplane.CurrentRunwayID = -1;

        // Passengers are removed with the same Clear(true) call used when an airplane is removed
        // from the world.
        airplane.airplanePassengers.Clear(true);

        if (OnAirplaneStateReset != null)
            OnAirplaneStateReset(airplane);
    }
    #endregion

    #region State functions
    /// <summary>
    /// Starts taxiing to maintenance and fixes the repair bill based on the current damage and the
    /// airport's discount.
    /// </summary>
    private void ChangeStateToMaintenance(AirplaneWO airplane)
    {
        ChangeState(airplane, AirplaneState.taxiToMaintenance);

        float damage = airplane.mySharedInfo.MaxHealth - airplane.Health;
        // Example: MaxHealth 100 and Health 40 give a damage of 60, so 0.6.
        float damagePercentage = Mathf.Clamp01(damage / airplane.mySharedInfo.MaxHealth);

        // Example: an increase of 20 gives 0.8. The lower bound is maintenanceBottomCostReduction
        // / 100, so with a bottom of 30, an increase of 90 gives 0.3 instead of 0.1.
        float maintenanceDiscountPercentage = Mathf.Clamp((100f - AirplanesStateHelper.GetMaintenancePercentageInc(airplane.CurrentAirport)) / 100f,
            airplaneStateSettings.maintenanceBottomCostReduction / 100f,
            1f);

        // Example: 0.6 * 0.8 * MaxRepairCosts 1000 = 480; the cast truncates any fraction.
        int maintenanceCost = (int)(damagePercentage * maintenanceDiscountPercentage * airplane.mySharedInfo.MaxRepairCosts);
        // Stored on the airplane and charged by PayMaintenance when the repair is complete.
        airplane.CurrentMaintenanceCost = maintenanceCost;
    }

    //Add new health to the airplane.
    public void IncrementHealth(AirplaneWO airplane)
    {
        // Read from the live settings on every call instead of from the cached
        // airplaneStateSettings.
        AirplaneStateSettings settings = AMCore.Instance.settings.airplaneState;

        float newHealthDelta = settings.maintenanceRepairSpeed;
        // Health is not capped here; DoState_atMaintenance clamps it to MaxHealth.
        airplane.Health += deltaGameTime * newHealthDelta;
    }

    //Subtract airplane health.
    public void DecrementHealth(AirplaneWO airplane)
    {
        // Floored at 0. Example: a delta of 0.5, a decrement of 2 and an inactivity multiplier of
        // 1.5 remove 1.5 health per tick.
        airplane.Health = Mathf.Max(0f, airplane.Health - deltaGameTime * airplaneStateSettings.maintenanceHealthDecrement * humanActivityDecreaseHealthMultiplier);
    }

    /// <summary>
    /// Increment <code>statePosition</code> by adding a new value as determined by FrameMS.           
    /// This is usually called every frame.
    /// </summary>
    /// <returns>True if done.</returns>
    public bool IncrementState(AirplaneWO airplane)
    {
        // A StateDuration of -1 marks a state whose duration has not been set yet.
        // ResetAirplaneState and ChangeState write it, so each new state sets its duration here.
        if (airplane.StateDuration == -1f)
        {
            // The base duration depends only on the state.
            airplane.StateDuration = AirplanesStateHelper.GetStateDuration(airplane.State);

            //If the airplane needs maintenance it is slower, and if it is iced is even more slow.
            if (AirplanesStateHelper.CheckNeedsMaintenance(airplane))
                airplane.StateDuration *= airplaneStateSettings.cruisingDurationDamagedMultiplier;
            // The multipliers stack: base 10, damaged 1.5 and iced 2 give 30.
            if(AirplanesStateHelper.CheckNeedsDeicing(airplane))
                 airplane.StateDuration *= airplaneStateSettings.cruisingDurationIcedMultiplier;
        }

        // Example: a delta of 0.5, a duration of 10 and both multipliers at 1 give 0.05 per tick,
        // so the state finishes after 20 ticks.
        airplane.StatePosition += (deltaGameTime / airplane.StateDuration) * 
            airplane.mySharedInfo.Special_StateSpeedMultiplier * humanActivityStateSpeedMultiplier;

        if (airplane.StatePosition >= 1f)
        {
            // Clamped at 1. A state that is not changed afterwards returns true on every later
            // call, which is how the waiting branches retry on each tick.
            airplane.StatePosition = 1f;
            return true;
        }

        return false;
    }

    /// <summary>
    /// The only path for normal transitions: it raises the per-airplane and controller events
    /// around the switch and resets the timer.
    /// </summary>
    public void ChangeState(AirplaneWO airplane, AirplaneState targetState)
    {
        // The old state is kept so both event pairs can report where the airplane came from.
        AirplaneState cachedCurrentState = airplane.State;
        // The airplane's own event fires before the controller-wide event, in both pairs.
        if (airplane.OnStateDone != null)
            airplane.OnStateDone(airplane, cachedCurrentState, targetState);
        if (OnAirplaneStateDone != null)
            OnAirplaneStateDone(airplane, cachedCurrentState, targetState);

        // Changing to the same state (for example atGate to atGate) still fires all events and
        // restarts the timer.
        airplane.State = targetState;
        airplane.StatePosition = 0f;
        // -1 tells IncrementState and DoState_isFlying to compute the duration of the new state.
        airplane.StateDuration = -1f;

        if (airplane.OnStateChanged != null)
            airplane.OnStateChanged(airplane, cachedCurrentState, targetState);
        if (OnAirplaneStateChanged != null)
            OnAirplaneStateChanged(airplane, cachedCurrentState, targetState);

        //A new flight starts when the plane leaves the gate for the runway.
        if (cachedCurrentState == AirplaneState.atGate && targetState == AirplaneState.taxiToRunway)
            AMCore.Instance.historyManager.CreateNewFlight(airplane);
    }

    /// <summary>
    /// Moves every passenger on board to the given state under the given parent (the airplane in
    /// flight, the airport at drop-off).
    /// </summary>
    public void ChangeOnboardPassengersState(AirplaneWO airplane, PassengerState targetState, WorldObject targetParent)
    {
        PassengersController passengersController = AMCore.Instance.controllers.passengers;
        // Does nothing if there is no passengers controller or no passenger collection.
        if (passengersController == null || airplane == null || airplane.airplanePassengers == null)
            return;

        // Walks from the end, so a passenger that leaves the collection during its state change
        // does not cause the next one to be skipped.
        int i = airplane.airplanePassengers.Count;
        while (--i > -1)
        {
            passengersController.ChangeState(airplane.airplanePassengers[i], targetState, targetParent);
        }
    }

    /// <summary>
    /// Turns a flying or queued airplane around toward the airport it departed from. Returns true
    /// only when the turnaround was set up.
    /// </summary>
    public bool ReturnToBase(AirplaneWO airplane)
    {
        Log.Do(DebugPriority.Medium, "ReturnToBase: " + airplane.Key);

        // Airplanes on the ground or in a timed ground state are left alone and the result is
        // false.
        if (airplane.State == AirplaneState.isFlying || airplane.State == AirplaneState.inAirQueue || airplane.State == AirplaneState.gotoDiversionAirport)
        {
            // Any earlier diversion is restored first, so the turnaround starts from the real
            // route.
            if (!AirplanesStateHelper.RestoreAirplaneDiversionRouteIfNeeded(airplane))
            {
                Log.DoError(DebugPriority.High, "Can't return the plane to it's original route. Sending to inventory.");

                // Here the airplane leaves the world immediately, not through the deferred list in
                // UpdateAirplanesState.
                SendAirplaneToInventory(airplane);
                return false;
            }

            // While in the air, CurrentAirportKey still names the departure airport, which becomes
            // the diversion target.
            string origionalDestinationKey = airplane.CurrentAirportKey;
            string theDestinationKey = airplane.CurrentDestinationKey;
            // Read before GotoDiversionAirport, which sets isFlyingRetour to false.
            bool retour = airplane.isFlyingRetour;

            if (!string.IsNullOrEmpty(origionalDestinationKey)
                && !string.IsNullOrEmpty(theDestinationKey))
            {
                // Example: flying A to B, the airplane is diverted to A.
                GotoDiversionAirport(airplane, origionalDestinationKey);

                // The abandoned destination B becomes the current and departed-from airport, so
                // the flight counts as a leg from B back to A.
                airplane.CurrentAirportKey = airplane.DepartedFromAirportKey = theDestinationKey;
                // Flips the direction flag relative to the value before the diversion.
                airplane.isFlyingRetour = !retour;

                Log.Do(DebugPriority.Medium, "Send airplane back to base (during world event) " + origionalDestinationKey);

                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Redirects an airborne airplane to another airport and saves its route once so it can be
    /// restored later; returns false for airplanes that are not airborne.
    /// </summary>
    public bool GotoDiversionAirport(AirplaneWO airplane, string diverionAirportKey)
    {
        // Already heading there: nothing changes and the call counts as a success.
        if (airplane.CurrentDestinationKey == diverionAirportKey)
            return true;

        if (airplane.State == AirplaneState.isFlying || airplane.State == AirplaneState.inAirQueue || airplane.State == AirplaneState.gotoDiversionAirport)
        {
            //Store this value, so we can restore the plane to its original destination.
            string origionalDestinationKey = airplane.CurrentDestinationKey;

            // Only the first diversion saves the route, so chained diversions still restore the
            // original one.
            if (!airplane.DiversionRestoreRequired)
            {
                airplane.DiversionRestoreRequired = true;
                airplane.DiversionOrigionalDestination = origionalDestinationKey;
                airplane.DiversionRestoreDestinations = new List<string>(airplane.DestinationKeys);
            }

            airplane.isBeingDiverted = true;

            airplane.CurrentDestinationKey = diverionAirportKey;
            // The route becomes just the two-stop list of current airport and diversion airport.
            airplane.DestinationKeys = new List<string>() { airplane.CurrentAirportKey, diverionAirportKey };

            //Increase the trip expense by a third because it now takes longer.
            airplane.CurrentTripExpense =
                Math.Min(AMCore.Instance.settings.financial.MaxInAirQueuePenaltyTripExpense, (int)((float)airplane.CurrentTripExpense * 1.333f));

            // The diversion leg counts as an outbound flight.
            airplane.isFlyingRetour = false;

            if (airplane.myComponent == null)
                Log.DoError(DebugPriority.High, "GotoDiversionAirport ERROR: myComponent null!");
            else
                airplane.RouteInterruptedStartPos = airplane.myComponent.targetPos;

            // The new state keeps the airplane in the flight handler, and ChangeState restarts its
            // flight progress.
            ChangeState(airplane, AirplaneState.gotoDiversionAirport);

            return true;
        }
        return false;
    }

    /// <summary>
    /// For instance when flight is done, money has to be credited to the inventory.
    /// </summary>
    /// <param name="airplane"></param>
    private void ChargeTickets(AirplaneWO airplane)
    {
        // Called at takeoff in DoState_taxiToRunway, after CalcPassengerTicketsAndFuel.
        int income = airplane.CurrentTripIncome;

        {
            AMCore.Instance.historyManager.ReceivedIncome(airplane.ID, income);
            // The income also counts toward the current objective's credits.
            AMCore.Instance.objectiveManager.getCurrentObjective().creditsEarned += income;

            ConnectionData connectionData = airplane.CurrentConnection;
            // Connection history is updated only when the airplane has a current connection.
            if (connectionData != null)
                connectionData.incomeHistory.AddValue(income);
        }

        // The positive amount is added to the player's soft currency.
        AMCore.Instance.inventoryData.ChangeSoftCurrency(income, true, ChangeSoftCurrencyType.tickets);

        if(OnAirplaneMoneyTransfer != null)
            OnAirplaneMoneyTransfer(airplane, income);
    }

    /// <summary>
    /// Charges the trip's fuel at landing, records it as an expense, and zeroes the trip expense.
    /// </summary>
    private void PayFuel(AirplaneWO airplane)
    {
        int fuelCost = airplane.CurrentTripExpense;

        {
            AMCore.Instance.historyManager.PaidFuel(airplane.ID, fuelCost);

            ConnectionData connectionData = airplane.CurrentConnection;
            if (connectionData != null)
                connectionData.expenseHistory.AddValue(fuelCost);
        }

        AMCore.Instance.inventoryData.ChangeSoftCurrency(-fuelCost, true, ChangeSoftCurrencyType.fuel);

        // Zeroed so the next trip starts without a leftover fuel cost.
        airplane.CurrentTripExpense = 0;

        if (OnAirplaneMoneyTransfer != null)
            OnAirplaneMoneyTransfer(airplane, -fuelCost);
    }

    /// <summary>
    /// Charges the repair price fixed in ChangeStateToMaintenance and then zeroes it.
    /// </summary>
    private void PayMaintenance(AirplaneWO airplane)
    {
        int maintenanceCost = airplane.CurrentMaintenanceCost;

        {
            AMCore.Instance.historyManager.PaidMaintenance(airplane.ID, maintenanceCost);

            ConnectionData connectionData = airplane.CurrentConnection;
            if (connectionData != null)
                connectionData.expenseHistory.AddValue(maintenanceCost);
        }

        AMCore.Instance.inventoryData.ChangeSoftCurrency(-maintenanceCost, true, ChangeSoftCurrencyType.maintenance);

        airplane.CurrentMaintenanceCost = 0;

        if (OnAirplaneMoneyTransfer != null)
            OnAirplaneMoneyTransfer(airplane, -maintenanceCost);
    }

    /// <summary>
    /// Records the queue penalty gathered over the flight in the history and connection expense,
    /// then clears it; the money was already taken in DoState_inAirQueue.
    /// </summary>
    private void PayPenalty(AirplaneWO airplane)
    {
        int penalty = airplane.CurrentInAirQueuePanalty;

        {
            AMCore.Instance.historyManager.PaidPenalty(airplane.ID, penalty);

            ConnectionData connectionData = airplane.CurrentConnection;
            if (connectionData != null)
                connectionData.expenseHistory.AddValue(penalty);
        }

        airplane.CurrentInAirQueuePanalty = 0;
    }

    /// <summary>
    /// Turns the passengers' average happiness into popularity points for the route; a flight with
    /// no passengers changes nothing and raises no event.
    /// </summary>
    private void RateAirplaneConnection(AirplaneWO airplane)
    {
        // Stays normal and 0 points unless there are passengers.
        HappinessClassification averageHappinessClassification = HappinessClassification.normal;
        int points = 0;

        if (airplane.airplanePassengers.Count > 0)
        {
            float averageHappiness = airplane.airplanePassengers.GetAverageHappiness(true);
            averageHappinessClassification = GameStatsHelper.CalcHappinessClassification(averageHappiness);

            // Airplane types flagged as always happy score as ecstasy regardless of their
            // passengers.
            if (airplane.mySharedInfo.Special_AlwaysHappy)
                averageHappinessClassification = HappinessClassification.ecstasy;

            switch (averageHappinessClassification)
            {
                case HappinessClassification.angry:
                    points = -2;
                    break;
                case HappinessClassification.unhappy:
                    points = -1;
                    break;
                case HappinessClassification.normal:
                    points = 0;
                    break;
                case HappinessClassification.happy:
                    points = 1;
                    break;
                case HappinessClassification.ecstasy:
                    points = 2;
                    break;
            }

            if(airplane.CurrentConnection != null)
                airplane.CurrentConnection.PopularityPoints = Mathf.Clamp(airplane.CurrentConnection.PopularityPoints+points, 1, airplane.CurrentDestination.GetPopularitySlots());

            // Fires even when the airplane has no connection, so listeners may get points that
            // were not applied.
            if (OnConnectionRated != null)
                OnConnectionRated(airplane, points);
        }
    }

    /// <summary>
    /// Editor context-menu command that repairs airplanes whose current destination is missing, not
    /// on their route, or the same as their current airport.
    /// </summary>
    [ContextMenu("Set missing CurrentDestinationKey's to the next Destination!")]
    public void FixMissingDestionationKeys()
    {
        int counter = 0;

        List<AirplaneWO> airplanes = AMCore.Instance.worldData.airplanes;
        foreach (AirplaneWO airplane in airplanes)
        {
            // Airplanes with no route are skipped.
            if (airplane.DestinationKeys.Count == 0)
                continue;

            if (airplane.CurrentDestinationKey == null || airplane.CurrentDestinationKey == string.Empty || 
                !airplane.DestinationKeys.Contains(airplane.CurrentDestinationKey) || airplane.CurrentDestinationKey == airplane.CurrentAirportKey)
            {
                //Fix it
                counter++;

                // The next stop is the one after the current airport in the route list.
                int curAirportIndex = airplane.DestinationKeys.IndexOf(airplane.CurrentAirportKey);
                // If the current airport is not on the route, the airplane heads to the first
                // stop.
                if (curAirportIndex == -1)
                {
                    airplane.CurrentDestinationKey = airplane.DestinationKeys[0];
                    continue;
                }

                int destIndex = curAirportIndex + 1;
                // At the end of the route the airplane turns back. Example: for [A, B, C] at C, it
                // goes to B and isFlyingRetour is set; at B, it goes to C.
                if (destIndex >= airplane.DestinationKeys.Count)
                {
                    airplane.CurrentDestinationKey = airplane.DestinationKeys[Mathf.Max(0, curAirportIndex - 1)];
                    airplane.isFlyingRetour = true;
                }
                else
                    airplane.CurrentDestinationKey = airplane.DestinationKeys[destIndex];
            }
        }

        // Reports how many airplanes were changed.
        Log.Do(DebugPriority.Medium, "Done fixing Missing DestinationKeys: " + counter);
    }
    #endregion
}
