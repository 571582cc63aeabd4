using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using DG.Tweening;

using BRAROZA;
using BRAROZA.Datastore.Data;

/// <summary>
/// Turns finger input on the globe into camera moves and selections of airports, airplanes, gate
/// passengers and passenger bridges, and only acts while the game layer is the world layer.
/// </summary>
public class WorldInputManager : MonoBehaviour {

    // MEMBERS:

    // Radius of airplane/airport tapping area.
    [SerializeField]
    private float   SelectWORadius  = 100f;
    // Angle of airplane/airport tapping area.
    [SerializeField]
    private float   SelectWOAngle   = 35f;


    // Field [Unity pointer]:  Main reference to FingerInput script. /////////
    [SerializeField]
    private FingerInput fingerInput;

    // Camera:
    private Camera cam;

    // Airport selecting or deselecting (event).
    public WorldObjectEvent OnAirportSelect;
    public WorldObjectEvent OnAirportDeselect;

    // Airplane selecting or deselecting (event).    
    public WorldObjectEvent OnAirplaneSelected;
    public WorldObjectEvent OnAirplaneDeselected;

    private WorldCameraController cameraController;

    // Game layer manager: Grand Master Of All Game Layers
    private GameLayerManager gameLayerManager;

    [HideInInspector] public bool TappingAllowed = true;
    [HideInInspector] public bool SelectGateAllowed = true;
    [HideInInspector] public bool SelectAirplaneAllowed = true;
    [HideInInspector] public bool SelectAirportAllowed = true;
    [HideInInspector] public bool GotoAirportAllowed = true;
    [HideInInspector] public bool SelectConnectionAllowed = true;
    [HideInInspector] public bool FollowAirplaneAllowed = true;

    // Last reference screen DPI (iPhone 4, iPhone retina).
    private const int REFERENCE_SCREEN_DPI = 300;
    // Cached DPI value to avoid quering screen dpi each airplane selection.
    private static float cachedDpi;
    // DPI multiplier to get appropriate radiuses on iPad and android.
    public static float DpiMultiplier {
        get
        {
            // Screen dpi is queried only once and cached.
            if (cachedDpi == 0) {
                cachedDpi = Screen.dpi;
                if (cachedDpi <= 0) {
                    cachedDpi = REFERENCE_SCREEN_DPI;
                }
            }
            // With the 300 reference, a 264 DPI screen gives 0.88 and a 326 DPI screen gives about
            // 1.09.
            return cachedDpi / (float)REFERENCE_SCREEN_DPI;
        }
    }


    // Gets reference to currently selected airport (and null, if none).
    public AirportWO OldSelectedAirport { get; private set; }

    //Whether input (taps or drags) is enabled, true by default
    private bool inputEnabled = true;
    private bool pinchEnabled = true;

    /// <summary>
    /// Set while a navigation coroutine drives the camera; it blocks finger down, tap and drag
    /// start/move, but not drag end or pinch.
    /// </summary>
    private bool isWaitingForCameraController = false;

    /// <summary>
    /// When set, taps on any other airport still clear airplane, bridge and booster selections but
    /// select nothing.
    /// </summary>
    private AirportWO restrictedAirport = null;

    // Public methods: ///////////////////////////////////////////////////////

    private void Awake() {

        SetListeners();
    }

    private void OnDestroy() {

        RemoveListeners();
    }

    private void Start() {

        cam = Camera.main as Camera;
        cameraController = (WorldCameraController)FindObjectOfType(typeof(WorldCameraController));
        gameLayerManager = AMCore.Instance.gameLayerManager;
    }

    // Listening to taps and pinch/drag gestures on the same finger controller
    // doesn't work together for some resaon:
    //     - can't drag to new location if tap listener is attached;
    //     - if don't attach listener to the same controller, pinch stops working;
    //     - listening to both events at the same time stops pinch.
    // As a result, after testing different variations, it was decided to
    // implement something like that:
    //     - get reference to FingerInput without attaching any closures;
    //     - listen to gestures via FingerGestureManager.Instance events;
    //     - listen to taps and dragging from FingerInput.
    // OnDrag & OnPinch belong to WorldCameraController,
    // Down & tap & stop belong to WorldInputManager.
    private void SetListeners() {
        // Pinch zooming for the whole globe goes via FingerGestures:
        FingerGestureManager.Instance.OnPinch += OnPinch;
        fingerInput = FindObjectOfType<FingerInput>();

        if (fingerInput != null) {

            fingerInput.OnFingerDown += FingerGestures_Down;
            fingerInput.OnFingerDrag += FingerGestures_OnDragMove;
            fingerInput.OnFingerDragStart += FingerGestures_OnDragStart;
            fingerInput.OnFingerDragEnd += FingerGestures_OnDragEnd;
            fingerInput.OnFingerTap += FingerGestures_OnTap;
        }
    }

    private void RemoveListeners() {

        FingerGestureManager.Instance.OnPinch -= OnPinch;

        if (fingerInput != null) {

            fingerInput.OnFingerDown -= FingerGestures_Down;
            fingerInput.OnFingerDrag -= FingerGestures_OnDragMove;
            fingerInput.OnFingerDragStart -= FingerGestures_OnDragStart;
            fingerInput.OnFingerDragEnd -= FingerGestures_OnDragEnd;
            fingerInput.OnFingerTap -= FingerGestures_OnTap;
        }
    }


    // Private methods: //////////////////////////////////////////////////////

    // Callback called by FingerInput on finger down.
    private void FingerGestures_Down(Vector2 fingerPos) {

        // Ignore input if not enabled
        if (!inputEnabled || isWaitingForCameraController) { return; }

        if (gameLayerManager.currentGameLayer != GameLayerType.world) {
            return;
        }

        PassengerBoosterVisualizer boosterVisualizer = (AMCore.Instance.visualizers.passengerBooster as PassengerBoosterVisualizer);
        // Only pass the touch to the booster if routeWizard is not enabled and camera is dragged manually.
        if ((AMCore.Instance.routeWizard == null || !AMCore.Instance.routeWizard.isEnabled) && !cameraController.transitionBusy && (cameraController.camState == WorldCameraController.CameraState.manualDrag)) {
            if (boosterVisualizer != null) {
                boosterVisualizer.OnMouseDownUpdate(fingerPos);
            }
        }
    }


    // Callback called by FingerInput on finger tap.
    public void FingerGestures_OnTap(Vector2 fingerPos) {

        // Ignore input if not enabled
        if (!inputEnabled || isWaitingForCameraController) { return; }

        if (gameLayerManager.currentGameLayer != GameLayerType.world) {
            return;
        }

        PassengerConnectionVisualizer connectionVisualizer = AMCore.Instance.visualizers.passengerConnections;
        PassengerBoosterVisualizer boosterVisualizer = AMCore.Instance.visualizers.passengerBooster;

        // Checked after the layer test, so a disallowed tap is ignored without clearing any
        // selection.
        if (!TappingAllowed) return;

        // Normal execution is to select airport or airplane.
        if (connectionVisualizer != null && boosterVisualizer != null) {

            object worldObject = null;
            Vector3 closestPointOnGlobe = Vector3.zero;

            // Order matters: an active booster takes the tap first, then a selected connection,
            // and only then is the globe searched for objects.
            if (boosterVisualizer.isActive) {

                boosterVisualizer.OnTapUpdate(fingerPos);
            } else if (SelectConnectionAllowed && connectionVisualizer.hasConnectionSelected) {

                connectionVisualizer.OnTapUpdate(fingerPos);
            } else if (cameraController.transitionBusy || (cameraController.camState != WorldCameraController.CameraState.manualDrag)) {
                DeselectAirplane();
                DeselectAirport();
                connectionVisualizer.DeselectBridge();
                boosterVisualizer.Deselect(true, false); // no animations and passenger boosters does not get cleared of fading out.
            } else if (FindClosestItemOnGlobe(fingerPos, out worldObject, out closestPointOnGlobe)) {
                
                if (worldObject is AirportWO) {
                    
                    var closestAirportWO = worldObject as AirportWO;
                    DeselectAirplane();
                    connectionVisualizer.DeselectBridge();
                    boosterVisualizer.Deselect(true, false); // no animations and passenger boosters does not get cleared of fading out.
                    // Deselection happens before the restriction check, so tapping a
                    // restricted-out airport still clears other selections.
                    if (restrictedAirport != null && worldObject != restrictedAirport) {
                        return;
                    }
                    if (SelectAirportAllowed) {
                        if (AMCore.Instance.routeWizard != null && AMCore.Instance.routeWizard.isEnabled) {
                            AMCore.Instance.routeWizard.TapAirport(closestAirportWO, fingerPos);
                        } else if (!closestAirportWO.myComponent.isSelected) {
                            SelectAirport(closestAirportWO);
                            cameraController.MoveTo(closestAirportWO.WorldPosition);
                        }
                    }
                }    
                else if (worldObject is AirplaneWO) {
                    
                    DeselectAirport();
                    connectionVisualizer.DeselectBridge();
                    boosterVisualizer.Deselect(true, false); // no animations and passenger boosters does not get cleared of fading out.
                    if (SelectAirplaneAllowed) {
                        SelectAndGotoAirplane(worldObject as AirplaneWO);
                    }
                //Route selection: user selected a passenger connection 
                } else if (worldObject is PassengerBridge) {
                    
                    PassengerBridge bridge = worldObject as PassengerBridge;
                    DeselectAirplane();
                    DeselectAirport();
                    boosterVisualizer.Deselect(true, false); // no animations and passenger boosters does not get cleared of fading out.
                    if (SelectConnectionAllowed) {
                        SelectAndGotoRoute(bridge);
                    }
                }
            } else {
                DeselectAirplane();
                DeselectAirport();
                connectionVisualizer.DeselectBridge();
                boosterVisualizer.Deselect(true, false); // no animations and passenger boosters does not get cleared of fading out.
            }
        }
      
    }

    public void RemoveRestrictAirportSelecting() {
        restrictedAirport = null;
    }

    public void RestrictAirportSelectingTo(AirportWO airport) {
        restrictedAirport = airport;
    }

    // Called by OnTap and other functions like tooltip (pressed same time as tapping on globe)
    public bool FindClosestItemOnGlobe(Vector2 fingerPos, out object result, out Vector3 closestPointOnGlobe) {

        result = null;
        closestPointOnGlobe = Vector3.zero;

        PassengerConnectionVisualizer connectionVisualizer = AMCore.Instance.visualizers.passengerConnections;
        PassengerBoosterVisualizer boosterVisualizer = AMCore.Instance.visualizers.passengerBooster;

        // Select world object: workd objects (airports, airplanes) detection.
        WorldObject worldObject = null;
        PassengerBridge bridge = null;
        GateWO gate = null;

        bool somethingSelected = false;
        
        // In order to handle passenger connections'n'boosters - quick'n'ugly handle.            
        bool passDoodlesVisible = (connectionVisualizer != null && connectionVisualizer.passengerDoodlesVisible);

        // World objects take priority over gate passengers, and gate passengers over connections;
        // gates are only tested while passenger doodles are shown.
        if (TrySelectWorldObject(fingerPos, out worldObject)) {

            somethingSelected = true;
            result = worldObject;

            if (worldObject is AirportWO) {
                closestPointOnGlobe = (worldObject as AirportWO).WorldPosition;
            } else if (worldObject is AirplaneWO && (worldObject as AirplaneWO).myComponent != null) {
                closestPointOnGlobe = (worldObject as AirplaneWO).myComponent.transform.position;
            }
        }
        else if (passDoodlesVisible && boosterVisualizer != null && boosterVisualizer.TrySelectGatePassengers (fingerPos, out gate)) {

            somethingSelected = true;
            result = gate;
        }
        // Select airport passengers connection: passenger connections detection.
        else if (connectionVisualizer.TrySelectConnection(fingerPos, out bridge, out closestPointOnGlobe)) {
            
            somethingSelected = true;
            result = bridge;
        }

        return somethingSelected;
    }


    // Callback called by FingerInput on drag start.
    private void FingerGestures_OnDragStart(Vector2 fingerPos) {

        // Ignore input if not enabled
        if (!inputEnabled || isWaitingForCameraController) { return; }
        
        if (gameLayerManager.currentGameLayer != GameLayerType.world) {
            return;
        }

        cameraController.StartDrag(fingerPos);
        DeselectAirport();
        AMCore.Instance.visualizers.passengerConnections.DeselectBridge();
    }



    // Callback called by FingerInput on drag move.
    private void FingerGestures_OnDragMove(Vector2 fingerPos, Vector2 delta) {
        
        // Ignore input if not enabled
        if (!inputEnabled || isWaitingForCameraController) { return; }
        
        if (gameLayerManager.currentGameLayer != GameLayerType.world) {
            return;
        }
        
        cameraController.Dragging(fingerPos, delta);
    }



    // Callback called by FingerInput on drag end.
    private void FingerGestures_OnDragEnd(Vector2 fingerPos) {

        // Drag end is not gated by inputEnabled or the layer, so a drag started before input was
        // disabled is always stopped.
        cameraController.StopDrag();
    }
    
    
    // Callback called by FingerGestureManager on OnPinch.
    // Got pinch and compute additional values using individual fingers.
    void OnPinch(PinchGesture gesture) {

        // Callback state has to be proccessed separately.
        switch (gesture.Phase) {

            case ContinuousGesturePhase.Started:
                OnPinchBegin();
                break;

            case ContinuousGesturePhase.Updated:
                OnPinchMove(gesture.Delta);
                break;

            case ContinuousGesturePhase.Ended:
                OnPinchEnd();
                break;
        }
    }


    private void OnPinchBegin() {

        // Finger input is suspended for the whole pinch so the fingers do not also register as
        // taps or drags; it is re-enabled on pinch end even when pinchEnabled is false.
        if (fingerInput != null) {
            fingerInput.DisableInput();
        }

        cameraController.StartPinch();
    }


    private void OnPinchMove(float delta) {

        // Ignore input if not enabled.
        if (!pinchEnabled) return;

        if (inputEnabled) {
            cameraController.Pinching(delta);
        }
    }


    private void OnPinchEnd() {
        
        if (fingerInput != null) {
            fingerInput.EnableInput();
        }

        // Ignore input if not enabled.
        if (!pinchEnabled) return;

        cameraController.StopPinch();
    }
    
    // Tries to select world object: airport or airplane.
    // Returns true if object is selected and false otherwise.
    private bool TrySelectWorldObject(Vector2 fingerPos, out WorldObject worldObject) {

        worldObject = null;

        WorldData data  = AMCore.Instance.worldData;
        var transforms  = new List<Transform>();
        var worldObjects= new List<WorldObject>();

        // Step 1.
        // Collecting airport and airplanes references and make
        // simple checks to determine which world objects will
        // have parcipitate in calculations.
        foreach (AirportWO airport in data.airports) {

            // It is theoretically possible to have some world objects
            // without transform component (though it is somewhat impossible).
            if (airport.myComponent != null && airport.myComponent.gameObject.activeInHierarchy) {
                worldObjects.Add(airport);
                transforms.Add(airport.myComponent.transform);
            }
        }

        foreach (AirplaneWO airplane in data.airplanes) {

            // It is theoretically possible to have some world objects
            // without transform component (though it is somewhat impossible).
            if (airplane.myComponent != null && airplane.myComponent.gameObject.activeInHierarchy) {
                worldObjects.Add(airplane);
                transforms.Add(airplane.myComponent.transform);
            }
        }

        // Step2.
        // Getting world objects inside predefined angle and find the closest one.
        float minDistanceZ  = float.MaxValue;
        // The tap radius is squared but the DPI multiplier is not, so on a 600 DPI screen a 100
        // radius gives 100*100*2 = 20000, an effective radius of about 141 pixels rather than 200.
        float minSquaredEnterDistance = SelectWORadius * SelectWORadius * DpiMultiplier;

        Transform camTransform  = cam.transform;
        Vector3 camPosition = camTransform.position;
        Vector3 camToCenter = -camPosition.normalized;

        // Iterates backwards over the parallel lists; transforms[i] and worldObjects[i] must stay
        // index-aligned, so both must always be added together.
        for (int i = transforms.Count; --i > -1;) {

            Vector3 worldPosition   = transforms[i].position;
            Vector3 worldToCenter   = worldPosition.normalized;

            // If world object belongs to visible portion of sphere, then:
            //     A - enter distance has to be taken into plane;
            //     B - z distance is major parameter at determining the closest point.
            if (Vector3.Angle(worldToCenter, -camToCenter) > SelectWOAngle) {
                continue;
            }

            Vector3 screenEnterPoint= cam.WorldToScreenPoint(worldPosition);
            Vector2 screenPosition  = screenEnterPoint;
            float squaredDistance   = (screenPosition - fingerPos).sqrMagnitude;

            // Enter (distance from touch position to the world's object pivot) is checked
            // in X and Y (near plane) axes (2 dimensions only).
            if (squaredDistance < minSquaredEnterDistance) {
                // Screen depth is weighted by the squared finger distance, so an object nearer the
                // camera wins only when it is also about as close to the finger; an object exactly
                // under the finger scores zero and always wins.
                float distanceZ   = screenEnterPoint.z * squaredDistance;

                if (distanceZ < minDistanceZ) {
                    
                    minDistanceZ    = distanceZ;
                    worldObject     = worldObjects[i];
                }
            }
        }

        transforms.Clear();
        worldObjects.Clear();

        return (worldObject != null);
    }


    // Selects airport, highlights it and shows its card.
    public void SelectAirport(string airportKey, bool showCard = true) {
        AirportWO airport = AMCore.Instance.worldData.airports.Find(item => item.Key == airportKey);
        if (airport != null) {
            SelectAirport(airport, showCard);
        }
    }

    public void SelectAirport(AirportWO airport, bool showCard = true) {
        
        // Selection and deselection are no-ops until the world populator is complete, so early
        // calls are dropped without a trace.
        if(AMCore.Instance.worldPopulator.IsComplete == false) return;

        DeselectAirport();

        DeselectAirplane(false);

        AirportHighlighter airportHighlighter = AMCore.Instance.visualizers.airportHighlighter;
        // The previous highlight is stopped only when a different airport is chosen, so
        // reselecting the same airport keeps its highlight.
        if (airportHighlighter != null && OldSelectedAirport != null && OldSelectedAirport != airport) {
            airportHighlighter.StopHighlight(OldSelectedAirport.Key);
        }
        OldSelectedAirport = airport;

        airport.myComponent.isSelected = true;

        if (airportHighlighter != null) {
            airportHighlighter.defaultScale = 1f;
            airportHighlighter.HighlightAirport(airport, new Color(0.26f, 0.58f, 0.8f));

            airportHighlighter.defaultScale = 1f;
        }

        if (AMCore.Instance.views.passengersDebugView != null) {
            AMCore.Instance.views.passengersDebugView.ShowAirportPassengers(airport);    
        }
                

        if (OnAirportSelect != null) {
            OnAirportSelect(airport);
        }
    }

    // Selects airplane.
    public void SelectAirplane(AirplaneWO airplane, bool showCard = true) {

        if(AMCore.Instance.worldPopulator.IsComplete == false) return;

        if (airplane == null) return;

        DeselectAirport();

        DeselectAirplane(false);

        if (showCard) {
            AMCore.Instance.UI.AirplaneInspectorView.Show(airplane);
        }

        if (airplane.myComponent != null) {
            airplane.myComponent.isSelected = true;
            
            if (OnAirplaneSelected != null) {
                OnAirplaneSelected(airplane);
            }
        }
    }

    // Deselects all selected airplanes.
    public void DeselectAirplane(bool stopFollowingTransform = true) {

        if(AMCore.Instance.worldPopulator.IsComplete == false) return;

        WorldData data = AMCore.Instance.worldData;

        foreach (AirplaneWO airplane in data.airplanes) {

            if ((airplane.myComponent != null) && airplane.myComponent.isSelected) {
                airplane.myComponent.isSelected = false;
                
                if (OnAirplaneDeselected != null) {
                    OnAirplaneDeselected(airplane);
                }
            }
        }

        if (stopFollowingTransform) {
            cameraController.StopFollowingTransform();           
        }
    }

    // Deselects all selected airports.
    public void DeselectAirport() {

        if(AMCore.Instance.worldPopulator.IsComplete == false) return;

        WorldData data = AMCore.Instance.worldData;

        // Assumes every airport has a component; the later loop's null check does not protect this
        // query.
        var     selectedAirports    = data.airports.Where(airport => airport.myComponent.isSelected == true);
        int     selectedCount       = selectedAirports.Count();
        
        if (selectedCount == 0) return;

        foreach (AirportWO airport in data.airports) {
            
            if (airport.myComponent != null && airport.myComponent.isSelected) {
                
                airport.myComponent.isSelected = false;

                // All highlights are cleared for each selected airport, including the highlight of
                // an airplane-free selection just made elsewhere.
                AMCore.Instance.visualizers.airportHighlighter.StopAllHighlights();
                
                if (OnAirportDeselect != null) {
                    OnAirportDeselect(airport);
                }
            }
        }
    }

    // Goto and airport camera location via dolly zoom
    // Selects the airport
    public void SelectAndGotoAirport(AirportWO airport, string origin = "Unknown", bool originIsButton = false) {

        bool showCard = false;
        bool zoomIn = true;

        if (airport == null) return;
        
        //only allow going to airports when GotoAirportAllowed is true and airport is not hidden
        if (GotoAirportAllowed && !airport.IsDisabled) {
            SelectAirport(airport, showCard);
            StartCoroutine(NavigateToAirport(airport, zoomIn));
        } else {
            // When going to the airport is not allowed or it is disabled, the deny sound plays and
            // the camera still pans there without selecting it.
            DalneRix.Instance.simpleAudioManager.Play(SoundType.UI, "DenyOrErrorSound", 0.75f);
            cameraController.MoveTo(airport.WorldPosition);
        }
    }

    public void ZoomInOnAirport(AirportWO airport) {
        StartCoroutine(NavigateToAirport(airport, true));
    }

    // Moves to latitude/longitude with the camera with animations and when
    // reaching the location zooms into it via dolly zoom.
    // @zoomIn: Determines if airport layer should be entered after navigation, true result in zoom in operation
    private IEnumerator NavigateToAirport(AirportWO airport, bool zoomIn) {
        
        if (GotoAirportAllowed) {

            // Input stays disabled until the move finishes; if GotoAirportAllowed is false the
            // coroutine does nothing at all.
            SetInputEnabled(false);

            isWaitingForCameraController = true;

            // Stop camera follow transition: we need them to be in control of it.
            if (cameraController.camState == WorldCameraController.CameraState.followTransform) {
                cameraController.StopFollowingTransform();
                // Waits for the follow transition to finish before issuing MoveTo, otherwise the
                // two camera animations would compete.
                while (cameraController.transitionBusy) {
                    yield return new WaitForEndOfFrame();
                }
            }

            yield return new WaitForEndOfFrame();

            cameraController.MoveTo(airport.WorldPosition);

            while (cameraController.moveToBusy) {
                yield return new WaitForEndOfFrame();
            }

            if (zoomIn) {
                AMCore.Instance.gameLayerManager.GotoAirportLayer(airport.Key);

                DeselectAirport();
                DeselectAirplane();
            }

            isWaitingForCameraController = false;
            SetInputEnabled(true);
        }
    }

    public void SelectAndGotoAirplane(AirplaneWO airplane, bool showCard = true, bool followAirplane = true) {

        if (airplane == null) return;

        if (FollowAirplaneAllowed) {
            
            SelectAirplane (airplane, showCard);
            StartCoroutine(NavigateToAirplane(airplane, followAirplane));

        } else {
            DalneRix.Instance.simpleAudioManager.Play(SoundType.UI, "DenyOrErrorSound", 0.75f);
            MoveToAirplanesAirport(airplane);
        }
    }

    // Moves camera to selected airplane with animations.
    private IEnumerator NavigateToAirplane(AirplaneWO airplane, bool followAirplane) {

        if (FollowAirplaneAllowed) {

            if (cameraController.camState == WorldCameraController.CameraState.followTransform) {
                cameraController.StopFollowingTransform();
                yield return new WaitForEndOfFrame();
                while (cameraController.transitionBusy) {
                    yield return new WaitForEndOfFrame();
                }
            }

            isWaitingForCameraController = true;

            // 1. If airplane station is only used for checkin or ground work move camera
            // to origin airport, else move camera to airplane transform.
            bool usePlaneTransform = (
                airplane.State == AirplaneState.isFlying || 
                airplane.State == AirplaneState.inAirQueue  || 
                airplane.State == AirplaneState.gotoDiversionAirport);

            //2. Start adjust camera position to selected airplane (and don't follow him).
            if (usePlaneTransform) {
                Log.Do(BRAROZA.DebugPriority.HIGH, "NavigateToAirplane - use transform");
                cameraController.MoveTo(airplane.myComponent.transform.position);
            } else {
                MoveToAirplanesAirport(airplane);
            }


            // 3. Wait for one of the break-off conditions:
            //     - move animation has finished;
            //     - user unselect current airplane;
            //     - user selected another airplane.
            bool skipFollow = false;
            while (cameraController.moveToBusy) {

                // Break: user has unselected airplane or selected another one.
                if (airplane != null && airplane.myComponent != null) {
                    // A new mouse press or the airplane losing selection during the move cancels
                    // the follow that would start afterwards.
                    if (Input.GetMouseButtonDown(0) || !airplane.myComponent.isSelected) {
                        skipFollow = true;
                    }
                }

                yield return new WaitForEndOfFrame();
            }

            isWaitingForCameraController = false;

            // 4. Follow same airplane if was moving to transform.
            if (followAirplane && !skipFollow) {
                if (usePlaneTransform && airplane.myComponent != null) {
                    cameraController.FollowTransform(airplane.myComponent.transform);
                }
            }

        }

        DeselectAirport();
    }

    private void MoveToAirplanesAirport(AirplaneWO airplane) {

        if (airplane == null) return;

        if (airplane.State == AirplaneState.isDescending || airplane.State == AirplaneState.isLanding) {
            if (airplane.CurrentDestination != null) {
                cameraController.MoveTo(airplane.CurrentDestination.WorldPosition);
            }
        }
        else if (airplane.CurrentAirport != null) {
            cameraController.MoveTo(airplane.CurrentAirport.WorldPosition);
        }
    }


    // Selects bridge between two airports and moves camera to it.
    // @airportKeyA: origin or destination airport key, A <-> B.
    // @airportKeyB: origin or destination airport key, A <-> B.
    public void SelectAndGotoRoute(string airportKeyA, string airportKeyB) {

        PassengerBridge passengerBridge = 
            AMCore.Instance.visualizers.passengerConnections.GetBridge(airportKeyA, airportKeyB, false, false);

        if (passengerBridge != null) {
            StartCoroutine(NavigateToConnection(passengerBridge));
        }

    }



    public void SelectAndGotoRoute(PassengerBridge bridge) {
        StartCoroutine(NavigateToConnection(bridge));
    }


    // Internally select passenger connection and navigates to it smoothly.
    // @param bridge: Passenger connection between two airports.
    private IEnumerator NavigateToConnection(PassengerBridge bridge) {

        // 1. Find center point at the bridge line.
        Vector3 centerPos = bridge.linePoints[bridge.linePoints.Length / 2];

        // 2. Select passenger connection. Start smoothly move camera to selected passenger connection.
        AMCore.Instance.visualizers.passengerConnections.SelectBridge(bridge, centerPos);
        cameraController.MoveTo(centerPos);
        // The zoom target grows by one unit per line point, so a bridge of 40 points with a
        // minimum of 10 zooms out to 50.
        float targetZoomDistance = cameraController.zoomDistanceMin + bridge.linePoints.Length;

        // 3. Animate zoom distance to a distance based on the length of the bridge line.
        DOTween.To(() => cameraController.zoomDistance,
                     x => cameraController.zoomDistance = x,
                     targetZoomDistance, 0.8f).SetEase(Ease.OutQuad);

        // 4. Wait for end in some loop
        while (cameraController.moveToBusy) {
            yield return new WaitForEndOfFrame();
        }
    }

    public void SetInputEnabled(bool state) {
        if (state == true) EnableInput();
        else DisableInput();
        // Also toggles airport-layer gestures, so disabling input here affects both the globe and
        // the airport camera.
        AirportCameraController.allowGestures = state;
    }

    //Enables input
    public void EnableInput() {
        inputEnabled = true;
    }

    //Disables input
    public void DisableInput() {
        inputEnabled = false;
    }
}
