/*
 * Runs a modal route-building session on the globe: StartWizard pauses game time, hides planes,
 * takes a snapshot of free gates per airport and highlights which airports may be picked. Each tap
 * goes through TryAddAirport, which looks up the airport's verdict from GetLegitAirports, appends
 * it with AddAirportToRoute when legit, then refilters and rehighlights. RemoveLastAirport
 * restores gates and bridge visuals for the last link before OnRemoveLastItemComplete pops the
 * stop. ConfirmWizard turns the ordered stops into connections and a new airplane, while
 * CancelWizard discards the session. routeAirports, availableGates, filteredAirports and
 * visualizers are the state these steps share.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class RouteWizard : MonoBehaviour {
    #region Fields
    /// <summary>
    /// Cached in Init; StartWizard reads its airports to seed availableGates, while
    /// GetLegitAirports and CheckIfConnectionExists read AMCore.Instance.worldData directly.
    /// </summary>
    private WorldData worldData;


    /// <summary>
    /// Stop limit: once routeAirports holds this many airports, every enabled airport gets
    /// maxDestinationsReached, so with the default 8 a ninth stop cannot be added.
    /// </summary>
    public int AirplaneMaxDestinations = 8;
    /// <summary>
    /// Airplane type chosen in StartWizard; its RangeClass and requiredBuildingTypes drive
    /// filtering and its Key creates the plane on confirm. Cancel and confirm both set it back to
    /// null.
    /// </summary>
    private AirplaneSharedInfo selectedAirplaneInfo;


    public float GeneralGuiBottomOffset = 40.0f;
    public float GeneralGuiTopOffset = 30.0f;
    public float GeneralGuiLeftOffset = 30.0f;
    public float GeneralGuiRightOffset = 30.0f;

    /// <summary>
    /// Cache used by GetAirportKeyLabel so each key's label texture is built only once.
    /// </summary>
    Dictionary<string, Texture2D> airportKeyLabels = new Dictionary<string, Texture2D>();
    
    
    
    /// <summary>
    /// Ordered stops of the route being built; index 0 becomes the new plane's current airport, and
    /// AddAirportToRoute rejects repeats, so each airport appears at most once.
    /// </summary>
    List<AirportWO> _routeAirports;
    public List<AirportWO> routeAirports                                                                                    {
        get { return _routeAirports; }
        private set { _routeAirports = value; }
    }


    /// <summary>
    /// Latest verdicts from GetLegitAirports, one slot per world airport; rebuilt after every
    /// successful add and every removal.
    /// </summary>
    List<LegitAirport> filteredAirports;
    /// <summary>
    /// True from StartWizard until CancelWizard or ConfirmWizard sets it false.
    /// </summary>
    [HideInInspector]
    public bool isEnabled;
    #endregion


    #region CheckList
    /// <summary>
    /// Bridges touched this session; ClearUsedVisualizers later destroys the preview ones and
    /// resets the rest.
    /// </summary>
    List<PassengerBridge> visualizers = new List<PassengerBridge>();
    GlobeVisualStateHandler globeHandler;
    AirportHighlighter highLighter;
   
    /// <summary>
    /// TryAddAirport raises OnAirportTapped with the verdict for every tap, AddAirportToRoute
    /// raises OnAirportAdded per stop, and OnRemoveLastItemComplete raises OnAirportRemoved with
    /// the popped stop.
    /// </summary>
    public System.Action<LegitAirport> OnAirportTapped;
    public System.Action<AirportWO> OnAirportAdded;
    public System.Action<AirportWO> OnAirportRemoved;


    /// <summary>
    /// Free gate count per airport Key, taken at StartWizard and then adjusted locally: each new
    /// link in the route takes one gate at both ends and removing it gives them back; the airports
    /// themselves are not changed here.
    /// </summary>
    Dictionary<string, int> availableGates = new Dictionary<string, int>();
    #endregion


    #region Mono
    void Start() {
        // Created once; each StartWizard clears and reuses it.
        routeAirports = new List<AirportWO>();

        if(!AMCore.Instance.worldPopulator.IsComplete) {
            Init();
        }else {
            AMCore.Instance.worldPopulator.OnWorldPopulated += OnWorldPopulated;
        }
    }

    void OnWorldPopulated(object sender) {
        // Unsubscribes before Init so this handler runs at most once per subscription.
        AMCore.Instance.worldPopulator.OnWorldPopulated -= OnWorldPopulated;
        Init();
    }

    /// <summary>
    /// Caches the world data, globe handler and highlighter that StartWizard and the filtering read
    /// immediately, so this must run before the first StartWizard.
    /// </summary>
    void Init() {
        worldData = AMCore.Instance.worldData;

        globeHandler = (GlobeVisualStateHandler)GameObject.FindObjectOfType(typeof(GlobeVisualStateHandler));
        highLighter = AMCore.Instance.visualizers.airportHighlighter;
    }
    #endregion


    #region User Input
    public void StartWizard(AirplaneSharedInfo airplaneSharedInfo) {
        // Opens only from the disabled globe state, so calling it while the wizard is open or
        // fading does nothing.
        if(globeHandler.state != GlobeVisualState.disabled) {
            return;
        }

        availableGates.Clear();

        foreach(AirportWO airport in worldData.airports) {
            // Dictionary.Add throws on a duplicate key, so every airport Key must be unique.
            availableGates.Add(airport.Key, airport.GetAvailableGates().Length);
        }

        selectedAirplaneInfo = airplaneSharedInfo;
        AirplanesStateHelper.HideAllPlanes();
        AMCore.Instance.visualizers.worldActivityNotifier.HideExclamations();


        AMCore.Instance.worldInputManager.EnableInput();
        // Connection selection stays off for the session; CancelWizard and ConfirmWizard turn it
        // back on.
        AMCore.Instance.worldInputManager.SelectConnectionAllowed = false;
        
        
        isEnabled = true;
        globeHandler.FadeIn();
        GameTime.Pause();

        // Drops stops left over from a cancelled session, since CancelWizard does not clear them.
        routeAirports.Clear();

        ClearUsedVisualizers();

        // GetLegitAirports returns null while the globe state is disabled or world data is
        // missing, hence the null check.
        filteredAirports = GetLegitAirports();
        if(filteredAirports != null) {
            HighlightFilteredAirports(filteredAirports);
        }
    }

    /// <summary>
    /// Toggled by EnableCancelButton and DisableCancelButton; it gates CancelWizard only, not
    /// ConfirmWizard.
    /// </summary>
    bool allowedCancel = true;
    public void CancelWizard() {
        if(!allowedCancel) {
            return;
        }

        // Cancel is refused while the globe is fading in either direction; only a warning is
        // logged.
        if(globeHandler.state != GlobeVisualState.transitionIn && globeHandler.state != GlobeVisualState.transitionOut) {
            isEnabled = false;
            globeHandler.FadeOut();

            GameTime.Resume();

            ClearUsedVisualizers();
            AirplanesStateHelper.ShowAllPlanes();

            selectedAirplaneInfo = null;
            AMCore.Instance.visualizers.worldActivityNotifier.ShowExclamations();
            AMCore.Instance.worldInputManager.SelectConnectionAllowed = true;
        } else {
            BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.low, "Can't close. Already in transition.");
        }
    }

    /// <summary>
    /// Requires the fully faded-in state and at least one stop, which routeAirports[0] below needs.
    /// </summary>
    public void ConfirmWizard() {
        if(globeHandler.state != GlobeVisualState.enabled || routeAirports.Count == 0) {
            return;
        }        

        isEnabled = false;
        globeHandler.FadeOut();
        ClearUsedVisualizers();
        AirplanesStateHelper.ShowAllPlanes();
        GameTime.Resume();

        // Links consecutive stops: for route [A, B, C] it checks A→B and B→C, creating a
        // connection only when the first airport's destination keys lack the second, so existing
        // links are not duplicated.
        for(int i = 1; i < routeAirports.Count; i++) {
            AirportWO a = routeAirports[i - 1];
            AirportWO b = routeAirports[i];

            if(!a.GetDestinationKeys().Contains(b.Key)) {
                AMCore.Instance.controllers.airports.CreateConnections(a.Key, b.Key);
            }
        }
        


        // The plane starts at the first stop and then gets every stop, including that first one,
        // as a destination in route order: for [A, B, C] it is placed at A with destinations A, B,
        // C.
        AirplaneWO newAirplane = AMCore.Instance.controllers.airplanes.CreateNewAirplaneWO(selectedAirplaneInfo.Key);
        newAirplane.CurrentAirportKey = routeAirports[0].Key;

        foreach(AirportWO destination in routeAirports) {
            AirplanesStateHelper.AddAirplaneDestination(newAirplane, destination.Key);
        }
        
        // Attached only after the start airport and destinations are set.
        AMCore.Instance.controllers.airplanes.AttachAirplaneComponent(newAirplane);

        // Takes the chosen airplane type out of the inventory.
        AMCore.Instance.inventoryData.RemoveAirplane(this.selectedAirplaneInfo.Key, false);
        ScoreManager.Instance.checkRoutes();

        AMCore.Instance.visualizers.worldActivityNotifier.ShowExclamations();

        DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.worldLayer, "AddedConnection", 1f);
        DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.worldLayer, "ConfirmAddConnection", 1f);

        selectedAirplaneInfo = null;
        routeAirports.Clear();

        AMCore.Instance.worldInputManager.SelectConnectionAllowed = true;
    }

    public void TapAirport(AirportWO airportWO, Vector2 fingerPos) {
        // Taps count only while the globe is fully faded in.
        if(globeHandler.state != GlobeVisualState.enabled) {
            return;
        }

        TryAddAirport(airportWO);
    }
    #endregion


    #region Canceling
    public void EnableCancelButton() {
        allowedCancel = true;
    }
    public void DisableCancelButton() {
        allowedCancel = false;
    }
    #endregion


    #region CheckList
    void ClearUsedVisualizers() {
        // Preview bridges are destroyed, while bridges that already existed get their default
        // colors back, are deselected and stop pulsing; the list is then emptied.
        foreach(PassengerBridge visualizer in visualizers) {
            if (!visualizer.isPreview) {
                visualizer.mainColor = PassengerBridge.defaultMainColor;
                visualizer.isSelectedColor = PassengerBridge.defaultIsSelectedColor;
                visualizer.pulseColor = PassengerBridge.defaultPulseColor;

                visualizer.isSelected = false;
                visualizer.StopPulsing();

            }else {
                AMCore.Instance.visualizers.passengerConnections.DestroyBridge(visualizer);
            }
        }
        visualizers.Clear();
    }

    public bool TryAddAirport(AirportWO airport) {
        if(airport == null || globeHandler.state != GlobeVisualState.enabled) {
            return false;
        }

        // Find on a list of structs returns a default LegitAirport when nothing matches, whose
        // airport is null; the check below relies on that.
        LegitAirport legitAirport = filteredAirports.Find(delegate(LegitAirport item) {
            return item.airport == airport;
        });

        Vector3 allGatesFullPos = Vector3.zero;

        if(legitAirport.airport == null) {
            BRAROZA.Log.DoError(BRAROZA.DebugPriority.medium, "WTF? filteredAirports does not contain this tapped airport!");
            return false;
        }
        
        // After a successful add the verdicts are recomputed, because the last stop, the gate
        // counts and the stop count have all changed.
        if(legitAirport.isLegit) {
            AddAirportToRoute(airport);
            
            filteredAirports = GetLegitAirports();
            if(filteredAirports != null) {
                HighlightFilteredAirports(filteredAirports);
            }
        }else {
            DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.worldLayer, "DenyOrErrorSound", 1f);
            
            if (legitAirport.negativeFeedback.Contains(ErrorType.noFreeGatesLastAdded)) {
                allGatesFullPos = routeAirports[routeAirports.Count - 1].WorldPosition;
            }
        }

        // Raised for legit and refused taps alike, so listeners can show either feedback list.
        OnAirportTapped(legitAirport);
        return legitAirport.isLegit;
    }
    #endregion


    #region Airport Filtering & Highlighting
    /// <summary>
    /// Cycle through all airports and see if they are to be included in the highlighting process.
    /// Also returns legit airports for cheaper processing.
    /// </summary>
    /// <returns></returns>
    public List<LegitAirport> GetLegitAirports() {
        // Returns null when there is no world data or the globe is disabled; callers check for it.
        if( AMCore.Instance.worldData == null ||
            globeHandler.state == GlobeVisualState.disabled) {

            return null;
        }
        
        List<AirportWO> airports = AMCore.Instance.worldData.airports;
        if(airports == null) {
            return null;
        }

        int airportCount = airports.Count;
        // Slot i matches airports[i]; null or disposed airports are skipped and leave a default
        // entry whose airport is null, which HighlightFilteredAirports filters out.
        LegitAirport[] tempFilteredAirportKeys = new LegitAirport[airportCount];

        // Null on an empty route, which skips the range check and the gate check between the last
        // stop and this airport.
        AirportWO lastAirport = routeAirports.Count <= 0 ? null : routeAirports[routeAirports.Count - 1];


        for (int i = airportCount - 1; i > -1; i--) {
            AirportWO airport = airports[i];
            if(airport == null || airport.isDisposed) {
                continue;
            }


            List<OkayType> okayReasons = new List<OkayType>();
            List<ErrorType> errorReasons = new List<ErrorType>();
            
            // First match wins: outOfOrder beats maxDestinationsReached beats unOwned, so a
            // disabled airport on a full route reports only outOfOrder, and only owned, enabled
            // airports get the checks below.
            if (airport.IsDisabled) { 
                errorReasons.Add(ErrorType.outOfOrder);
            }else if(routeAirports.Count >= AirplaneMaxDestinations) {
                errorReasons.Add(ErrorType.maxDestinationsReached);
            } else if (!airport.Owned) { 
                errorReasons.Add(ErrorType.unOwned);
            }else {
                okayReasons.Add(OkayType.owned);

                // Range is checked only for airports not already in the route and only when there
                // is a previous stop.
                if (routeAirports.Contains(airport)) { 
                    errorReasons.Add(ErrorType.alreadyAdded);
                }else if(lastAirport != null) {
                    DistanceClassification dist = GlobeHelper.CalcDistanceClassification(airport, lastAirport);
                    
                    // With no selected airplane, every candidate after the first stop counts as
                    // out of range.
                    if(selectedAirplaneInfo == null) {
                        errorReasons.Add(ErrorType.outOfrange);
                    }else {
                        // Compared as ints: a distance class of 2 against a RangeClass of 1 gives
                        // outOfrange, while 1 against 1 gives inRange.
                        if((int)dist > (int)selectedAirplaneInfo.RangeClass) {
                            errorReasons.Add(ErrorType.outOfrange);
                        }else {
                            okayReasons.Add(OkayType.inRange);
                        }
                    }
                }

                // Facilities are checked in order, terminals, then a runway entity, then gates
                // summed over all terminals, and only the first missing one is reported.
                if (airport.Terminals.Count == 0) {
                    errorReasons.Add(ErrorType.noTerminals);
                }else if(airport.Entities.Find(delegate(AirportEntityWO item) { return item.mySharedInfo.EntityFunction == AirportEntityFunction.runway; } ) == null) {
                    errorReasons.Add(ErrorType.noRunway);
                }else {
                    int gateCount = 0;
                    foreach (TerminalWO terminal in airport.Terminals) {
                        gateCount += terminal.Gates.Count;
                    }

                    if (gateCount == 0) { 
                        errorReasons.Add(ErrorType.noGates);
                    }else {
                        // A pair already connected from the last stop needs no gate; otherwise the
                        // last stop's free gates are checked before the candidate's. With an empty
                        // route any airport with gates is gateFree.
                        if(lastAirport != null) {
                            if(lastAirport.Connections.Find(delegate(ConnectionData item) { return item.DestinationKey == airport.Key; }) != null) {
                                okayReasons.Add(OkayType.alreadyConnected);
                            }else if(availableGates[lastAirport.Key] <= 0) {
                                errorReasons.Add(ErrorType.noFreeGatesLastAdded);
                            }else if(availableGates[airport.Key] <= 0) {
                                errorReasons.Add(ErrorType.noFreeGatesSelected);
                            } else {
                                okayReasons.Add(OkayType.gateFree);
                            }
                        }else {
                            okayReasons.Add(OkayType.gateFree);
                        }
                    }
                }


                //requirements
                if(selectedAirplaneInfo.requiredBuildingTypes.Count > 0) {
                    List<AirportEntityWO> airportEntities = airport.GetAllAirportEntities();
                    int foundCount = 0;

                    // Counts the required types found; all must be present.
                    foreach(AirportEntityType requiredType in selectedAirplaneInfo.requiredBuildingTypes) {
                        if(airportEntities.Find(delegate(AirportEntityWO item) { return item.myData.airportEntityType == requiredType; }) != null) {
                            foundCount++;
                        }
                    }
                    // For example, with two required types of which the airport has one,
                    // foundCount is 1 against a Count of 2, so needsEntity is added.
                    if(foundCount != selectedAirplaneInfo.requiredBuildingTypes.Count) {
                        errorReasons.Add(ErrorType.needsEntity);
                    }else {
                        okayReasons.Add(OkayType.hasEntity);
                    }
                }
            }
            
            LegitAirport legit;
            legit.airport = airport;
            legit.positiveFeedback = okayReasons;
            legit.negativeFeedback = errorReasons;
            // Okay reasons are collected for feedback only; any error makes the airport not legit.
            legit.isLegit = errorReasons.Count == 0;
            tempFilteredAirportKeys[i] = legit;
        }

        return new List<LegitAirport>(tempFilteredAirportKeys);
    }

    /// <summary>
    /// Sorts non-null verdicts into four groups and highlights each in its own color: unowned
    /// airports, route stops whatever their verdict, and the remaining owned airports split by
    /// isLegit. Unowned uses the error RGB at alpha 0.3 instead of 1.0.
    /// </summary>
    void HighlightFilteredAirports(List<LegitAirport> filteredAirports) {
        filteredAirports = filteredAirports.FindAll(delegate(LegitAirport item) { return item.airport != null; });
        List<LegitAirport> unownedAirports = filteredAirports.FindAll(delegate(LegitAirport item) { return !item.airport.Owned; });
        List<LegitAirport> okAirports = filteredAirports.FindAll(delegate(LegitAirport item) { return item.airport.Owned && item.isLegit && !routeAirports.Contains(item.airport); });
        List<LegitAirport> errorAirports = filteredAirports.FindAll(delegate(LegitAirport item) { return item.airport.Owned && !item.isLegit && !routeAirports.Contains(item.airport); });
        List<LegitAirport> alreadyConnectedAirports = filteredAirports.FindAll(delegate(LegitAirport item) { return routeAirports.Contains(item.airport); });
        
        highLighter.HighlightAirports(LegitListToAirports(unownedAirports), new Color(0.8f, 0.38f, 0.17f, 0.3f));
        highLighter.HighlightAirports(LegitListToAirports(alreadyConnectedAirports), new Color(0.36f, 0.79f, 0.0f, 1.0f));
        highLighter.HighlightAirports(LegitListToAirports(errorAirports), new Color(0.8f, 0.38f, 0.17f, 1.0f));
        highLighter.HighlightAirports(LegitListToAirports(okAirports), new Color(0.26f, 0.58f, 0.8f, 1.0f));
    }

    /// <summary>
    /// Copies the airport references into an array, keeping list order.
    /// </summary>
    AirportWO[] LegitListToAirports(List<LegitAirport> legitList) {
        AirportWO[] tempAirports = new AirportWO[legitList.Count];
        for(int i = legitList.Count - 1; i > -1; i--) {
            tempAirports[i] = legitList[i].airport;
        }
        return tempAirports;
    }
    #endregion


    #region Visualizers & Stack Interaction
    /// <summary>
    /// Does not check the verdict itself; TryAddAirport does that. A repeated airport plays the
    /// deny sound and returns false.
    /// </summary>
    public bool AddAirportToRoute(AirportWO airport) {
        if(routeAirports.Contains(airport)) {
            DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.worldLayer, "DenyOrErrorSound", 1f);
            return false;
        }

        routeAirports.Add(airport);
        
        // Only a second or later stop forms a link, with the previous stop as airportA.
        if(routeAirports.Count > 1) {
            AirportWO airportA = routeAirports[routeAirports.Count - 2];
            AirportWO airportB = routeAirports[routeAirports.Count - 1];
            
            // Only the A→B direction is checked. Example: A has 2 free gates and B has 1; a new
            // link leaves 1 and 0, so the next candidate after B gets noFreeGatesLastAdded unless
            // B already connects to it.
            if(airportA.Connections.Find(delegate(ConnectionData item) { return item.DestinationKey == airportB.Key; }) == null) {
                availableGates[airportA.Key]--;
                availableGates[airportB.Key]--;
            }
            
            
            // True when the link already exists, so only new links get a preview bridge that pulses
            // green.
            bool currentBridgeExists = CheckIfConnectionExists(airportA.Key, airportB.Key);


            PassengerBridge tempVisualizer = AMCore.Instance.visualizers.passengerConnections.GetBridge(airportA.Key, airportB.Key, !currentBridgeExists);
            tempVisualizer.Init();
            tempVisualizer.mainColor = PassengerBridge.defaultMainColor;
            tempVisualizer.isSelectedColor = PassengerBridge.defaultIsSelectedColorNewRoute;
            tempVisualizer.isSelected = true;
            if(!currentBridgeExists) {
                tempVisualizer.StartPulsing(5, Color.green);
            }
            tempVisualizer.Show();

            // Tracked so ClearUsedVisualizers can destroy or reset it when the session ends.
            visualizers.Add(tempVisualizer);
        }

        OnAirportAdded(airport);

        DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.worldLayer, "ClickAddDestination", 0.6f);
        return true;
    }

    /// <summary>
    /// Removes last airport from route stack
    /// </summary>
    /// <returns></returns>
    public bool RemoveLastAirport() {
        // An empty route plays the deny sound and returns false.
        if(routeAirports.Count == 0) {
            DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.worldLayer, "DenyOrErrorSound", 0.8f);
            return false;
        }
        DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.worldLayer, "ClickRemoveDestination", 0.8f);
        //UI update
        if(routeAirports.Count > 1) {
            string airportKeyA = routeAirports[routeAirports.Count - 2].Key;
            string airportKeyB = routeAirports[routeAirports.Count - 1].Key;

            // Gates are restored only for a link that did not already exist, as AddAirportToRoute
            // decremented only those.
            if(!CheckIfConnectionExists(airportKeyA, airportKeyB)) {
                availableGates[airportKeyA]++;
                availableGates[airportKeyB]++;
            }


            bool currentBridgeExists = CheckIfConnectionExists(airportKeyA, airportKeyB);        
            

            PassengerBridge tempVisualizer = AMCore.Instance.visualizers.passengerConnections.GetBridge(airportKeyA, airportKeyB, !currentBridgeExists);
            
            // A bridge for a new link is hidden; a bridge for an existing link gets its defaults
            // back and is dropped from visualizers.
            if(!currentBridgeExists) {
                tempVisualizer.Hide();
            }else {
                tempVisualizer.mainColor = PassengerBridge.defaultMainColor;
                tempVisualizer.isSelectedColor = PassengerBridge.defaultIsSelectedColor;
                tempVisualizer.pulseColor = PassengerBridge.defaultPulseColor;
                tempVisualizer.isSelected = false;
                tempVisualizer.StopPulsing();

                visualizers.Remove(tempVisualizer);
            }
        }

        // The stop itself is removed here, after gates and visuals are restored.
        OnRemoveLastItemComplete();
        return true;
    }

    /// <summary>
    /// Returns true when airportA already has a connection to airportB
    /// </summary>
    /// <param name="airportA"></param>
    /// <param name="airportB"></param>
    /// <returns></returns>
    bool CheckIfConnectionExists(string airportA, string airportB) {
        // Directional: looks up airport A by key and then seeks a connection whose DestinationKey
        // is B, so a link B→A alone does not count.
        return AMCore.Instance.worldData.airports.Find(
            delegate(AirportWO airportItem) {
                return airportItem.Key == airportA && airportItem.Connections.Find(
                    delegate(ConnectionData connDataItem) {
                        return connDataItem.DestinationKey == airportB;
                    }
                ) != null;
            }
        ) != null;
    }
    #endregion


    #region Stackballoon Interface
    void OnRemoveLastItemComplete() {
        // Logs an error and does nothing on an empty route; RemoveLastAirport returns before
        // calling this in that case.
        if(routeAirports.Count == 0) {
            BRAROZA.Log.DoError(BRAROZA.DebugPriority.medium, "No airports found in this route, which should be impossible...");
            return;
        }

        AirportWO lost = routeAirports[routeAirports.Count - 1];
        routeAirports.RemoveAt(routeAirports.Count - 1);


        // Refilters after the pop, since the last stop and gate counts have changed.
        filteredAirports = GetLegitAirports();
        if(filteredAirports != null) {
            HighlightFilteredAirports(filteredAirports);
        }

        OnAirportRemoved(lost);
    }
    
    /// <summary>
    /// Builds a label texture from the key text on first request, stores it in airportKeyLabels,
    /// and returns the cached texture on later calls.
    /// </summary>
    Texture2D GetAirportKeyLabel(string AirportKey) {
        Texture2D tempKeyLabel = null;

        if(!airportKeyLabels.ContainsKey(AirportKey)) {
            FlattenTextureData fData = new FlattenTextureData(0, 3, AirportKey, Color.white, LCFont.Verdana, LCFontSize._32, TextAnchor.UpperLeft);
            tempKeyLabel = DalneRix.Instance.textureUtility.FlattenTexture(128, 64, new FlattenTextureData[] { fData }, true, false);
            airportKeyLabels.Add(AirportKey, tempKeyLabel);
        }else {
            tempKeyLabel = airportKeyLabels[AirportKey];
        }
        return tempKeyLabel;
    }
    #endregion

    /// <summary>
    /// Values are implicit ints from zero, so hidden is 0 and fadeOut is 4.
    /// </summary>
    public enum CheckListState : int {
        hidden, 
        idle, 
        fadeInOkay, 
        fadeInError, 
        fadeOut,
    }

}
