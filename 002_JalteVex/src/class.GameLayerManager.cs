/*
 * Switches the game between the world layer and an airport layer through a fade-driven state
 * machine, and also slides the camera from one airport to another. GotoAirportLayer and
 * GotoWorldLayer start a transition by setting transitionBusy and an exit state. Update then
 * advances transitionProgression; once it is full, one coroutine hides the old layer and a second
 * loads the new one while the state waits at transitionPoint. When loading ends and
 * currentGameLayer names the target, the enter state counts progression back down and
 * TriggerOnEnterComplete returns to idle. The four GameLayerEvent callbacks fire at exit, at the
 * fade peak, after loading and on entry.
 */
using UnityEngine;
using System.Collections;

public class GameLayerManager : MonoBehaviour {

    public Era currentEra = Era.Pioneers;
    public Era CurrentEra {
        get {
            // If we don't have a manager, return the default one.
            Era era = currentEra;

            // We do have an objective manager so use that one to find the time period.
            if (AMCore.Instance.objectiveManager != null)
            {
                var objManager = AMCore.Instance.objectiveManager;
                var currentYear = objManager.CurrentYear;

                if (currentYear >= GameParameters.ERA_START_GLOBAL)
                    era = Era.Global;

                if (currentYear >= GameParameters.ERA_START_JET)
                    era = Era.Jet;

                if (currentYear < GameParameters.ERA_START_MODERN)
                    era = Era.Modern;
            }

            return currentEra;
        }
        set {
            currentEra = value;
        }
    }

    // ------------- PUBLIC MEMBERS ------------- //

    // Public.
    [HideInInspector] public GameLayerType   currentGameLayer = GameLayerType.world;        
    [HideInInspector] public AirportWO  currentAirportWorldObject;

    /// <summary>
    /// transitionBusy gates Update and OnGUI and makes both Goto methods refuse new requests.
    /// transitionProgression runs from 0 to 1 while exiting and back to 0 while entering, and it
    /// drives the overlay alpha.
    /// </summary>
    [HideInInspector] public bool                     transitionBusy;
    [HideInInspector] public GameLayerTransitionState transitionState;
    [HideInInspector] public float                    transitionProgression;

    /// <summary>
    /// Set by the hide and load coroutines. The load coroutines poll isHiding before starting, and
    /// the transitionPoint state waits until isLoading is false.
    /// </summary>
    [HideInInspector] public bool                     isHiding;
    [HideInInspector] public bool                     isLoading;

    // Events
    [HideInInspector] public GameLayerEvent OnExitGameLayer;
    [HideInInspector] public GameLayerEvent OnChangeLayerStart;
    [HideInInspector] public GameLayerEvent OnChangeLayerComplete;
    [HideInInspector] public GameLayerEvent OnEnterGameLayer;


    // ------------- PRIVATE MEMBERS ------------- //

    // Edited in Component Inspector.
    [SerializeField] private string testAirportKeyName = "AMS";
    
    [SerializeField] private float fadeExitWorldDuration = 2.0f;
    [SerializeField] private float fadeEnterAirportDuration = 1.0f;
    [SerializeField] private float fadeExitAirportDuration = 2.0f;
    [SerializeField] private float fadeEnterWorldDuration = 1.0f;

    [SerializeField] private Color fadeColor = Color.white;

    /// <summary>
    /// Inspector-assigned objects that are switched off while their layer is hidden and back on
    /// when it is shown.
    /// </summary>
    [SerializeField] private GameObject[] WorldLayerObjectsToHide = new GameObject[0];
    [SerializeField] private GameObject[] AirportLayerObjectsToHide = new GameObject[0];


    private Texture2D transitionColor;
    /// <summary>
    /// Game time scale saved on entering an airport, which switches to real time. It is checked on
    /// return to the world to choose between fast forward and normal speed.
    /// </summary>
    private float worldTimeScale = 0.0f;


    /* --Private methods-- */

    private void Update() {
        if (!transitionBusy)
            return;

        UpdateTransitionState();
    }

    private void UpdateTransitionState() {
        switch (transitionState) {
            case GameLayerTransitionState.exitWorld:
                currentGameLayer = GameLayerType.transition;

                // With the default 2 s duration, each 60 fps frame adds about 0.0083, so
                // progression reaches 1 after 2 seconds. Only then is the world hidden.
                transitionProgression += (Time.deltaTime / fadeExitWorldDuration);
                if (transitionProgression >= 1.0f) {
                    transitionProgression = 1.0f;
                    transitionState = GameLayerTransitionState.transitionPoint;
                    
                    // OnChangeLayerStart receives GameLayerType.transition, since currentGameLayer
                    // was just set to it.
                    if (OnChangeLayerStart != null) 
                        OnChangeLayerStart(currentGameLayer);

                    // StartCoroutine with a string finds the method by name, so renaming
                    // DisposeAndHideWorldLayer without updating this string stalls the transition
                    // here.
                    StartCoroutine("DisposeAndHideWorldLayer");
                }

            break;

            case GameLayerTransitionState.exitAirport:
                currentGameLayer = GameLayerType.transition;

                transitionProgression += (Time.deltaTime / fadeExitAirportDuration);
                if (transitionProgression >= 1.0f) {
                    transitionProgression = 1.0f;
                    transitionState = GameLayerTransitionState.transitionPoint;
                    
                    if (OnChangeLayerStart != null) 
                        OnChangeLayerStart(currentGameLayer);

                    StartCoroutine("DisposeAndHideAirportLayer");
                }

            break;

            case GameLayerTransitionState.transitionPoint:
                transitionProgression = 1.0f;

                // During hiding, currentGameLayer is still transition and isLoading is false, so
                // the else branch returns and the state holds. It moves on only once a load
                // coroutine has set the target layer and cleared isLoading.
                if (!isLoading) {
                    if (currentGameLayer == GameLayerType.airport) {
                        transitionState = GameLayerTransitionState.enterAirport;
                    } else if (currentGameLayer == GameLayerType.world) {
                        transitionState = GameLayerTransitionState.enterWorld;
                    } else {
                        return;
                    }

                    if (OnChangeLayerComplete != null) 
                        OnChangeLayerComplete(currentGameLayer);
                }
            break;

            case GameLayerTransitionState.enterWorld:
                currentGameLayer = GameLayerType.world;

                transitionProgression -= (Time.deltaTime / fadeEnterWorldDuration);
                if (transitionProgression <= 0.0f) {
                    TriggerOnEnterComplete();
                }
            break;

            case GameLayerTransitionState.enterAirport:
                currentGameLayer = GameLayerType.airport;

                transitionProgression -= (Time.deltaTime / fadeEnterAirportDuration);
                if (transitionProgression <= 0.0f) {
                    TriggerOnEnterComplete();
                }
            break;
        }
    }

    private void TriggerOnEnterComplete() {
        // The busy flag is cleared before OnEnterGameLayer fires, so a handler may start another
        // transition right away.
        transitionProgression = 0.0f;
        transitionState = GameLayerTransitionState.idle;
        transitionBusy = false;

        if (OnEnterGameLayer != null) 
            OnEnterGameLayer(currentGameLayer);
    }

    // ------------- DEBUGGING ------------- //

    private void OnGUI() {
        // The overlay is drawn only when the debug GUI flag is on and a transition is running.
        if (!DalneRix.Instance.debugMaster.ShowOnGUI)
            return;

        if (!transitionBusy)
            return;

        DrawTransitionEffect();
    }

    private void DrawTransitionEffect() {
        int currentDepth = GUI.depth;
        // A very low depth draws the overlay above other OnGUI output. The previous depth is
        // restored afterwards and GUI.color is reset to white.
        GUI.depth = -10000;

        // The 1x1 texture is created once from fadeColor, so later changes to fadeColor do not
        // show.
        if (transitionColor == null) {
            transitionColor = new Texture2D(1, 1, TextureFormat.RGBA32, false, false);
            transitionColor.anisoLevel = 1;
            transitionColor.filterMode = FilterMode.Point;
            transitionColor.wrapMode = TextureWrapMode.Clamp;

            transitionColor.SetPixel(0, 0, fadeColor);
            transitionColor.Apply();
        }

        // Alpha is transitionProgression passed twice through MathHelper.EaseInQ. The RGB tint
        // stays white so the texture's fadeColor shows through.
        GUI.color = new Color(1.0f, 1.0f, 1.0f, MathHelper.EaseInQ(MathHelper.EaseInQ(transitionProgression, 0.0f, 1.0f, 1.0f), 0.0f, 1.0f, 1.0f));

        GUI.DrawTexture(new Rect(0.0f, 0.0f, Screen.width, Screen.height), transitionColor);

        GUI.color = Color.white;
        GUI.depth = currentDepth;
    }


    // ------------- EVENT HANDLERS ------------- //

    [ContextMenu("TEST GOTO WORLD")]
    private void testGotoWorldLayer() {
        GotoWorldLayer();
    }

    [ContextMenu("TEST GOTO AIRPORT")]
    private void testGotoAirportLayer() {
        GotoAirportLayer(testAirportKeyName);
    }

    public bool GotoWorldLayer() {
        // The airport is read before the checks so that SelectAirport can focus the globe on the
        // airport just left.
        var airportToZoomTo = currentAirportWorldObject;
        if (currentGameLayer != GameLayerType.airport)
            return false;

        if (transitionBusy)
            return false;

        AMCore.Instance.controllers.airportCamera.ExitAirport();

        transitionBusy = true;
        transitionState = GameLayerTransitionState.exitAirport;

        if (OnExitGameLayer != null) 
            OnExitGameLayer(currentGameLayer);

        DalneRix.Instance.simpleAudioManager.Play(AudioChannel.amAudioSFXNotifications, "TransitionSwooshWorld", 0.65f, false);
        // Airport music is silenced and world music raised as the transition begins, not once it
        // completes.
        DalneRix.Instance.simpleAudioManager.SetAudioChannelVolume(AudioChannel.amAudioMusicAirport, 0.0f);
        DalneRix.Instance.simpleAudioManager.SetAudioChannelVolume(AudioChannel.amAudioMusicWorld, 1.0f);

        AMCore.Instance.worldInputManager.SelectAirport(airportToZoomTo, true);

        return true;
    }
    

    public void ReturnedToGame() {

    }

    public bool GotoAirportLayer(string AirportKey) {
        if (currentGameLayer != GameLayerType.world)
            return false;

        if (transitionBusy)
            return false;

        // Lookup is by exact Key. An unknown key refuses the request before the camera or the
        // transition state is touched.
        currentAirportWorldObject = AMCore.Instance.worldData.airports.Find(item => item.Key == AirportKey);
        if (currentAirportWorldObject == null)
            return false;

        // The camera target sits 5 units beyond the airport, along the direction from the world
        // origin. For example, an airport at (0, 0, 100) gives a target of (0, 0, 105).
        var offsetDirection = currentAirportWorldObject.WorldPosition.normalized;
        var offsetMagnitude = 5.0f;

        AMCore.Instance.controllers.worldCamera.ExitWorld(currentAirportWorldObject.WorldPosition + (offsetDirection * offsetMagnitude));

        transitionBusy = true;
        transitionState = GameLayerTransitionState.exitWorld;

        if (OnExitGameLayer != null) 
            OnExitGameLayer(currentGameLayer);

        DalneRix.Instance.simpleAudioManager.Play(AudioChannel.amAudioSFXNotifications, "TransitionSwooshWorld", 0.65f, false);
        DalneRix.Instance.simpleAudioManager.SetAudioChannelVolume(AudioChannel.amAudioMusicAirport, 1.0f);
        DalneRix.Instance.simpleAudioManager.SetAudioChannelVolume(AudioChannel.amAudioMusicWorld, 0.0f);
        return true;
    }


    private IEnumerator DisposeAndHideAirportLayer() {
        isHiding = true;
        AMCore.Instance.airportPopulator.DisposeAirport();
        SetAirportLayerEnabled(false);
        yield return new WaitForEndOfFrame();

        isHiding = false;
        StartCoroutine("LoadAndShowWorldLayer");
    }

    private IEnumerator LoadAndShowAirportLayer(AirportWO airportWorldObject) {
        while (isHiding) {
            yield return new WaitForEndOfFrame();
        }

        if (airportWorldObject != null) {
            float startLoadTime = Time.realtimeSinceStartup;
            isLoading = true;

            SetAirportLayerEnabled(true);

            AMCore.Instance.airportPopulator.InitAirport(airportWorldObject);

            // The world's time scale is saved before switching to real time for the airport layer,
            // and LoadAndShowWorldLayer uses it to restore speed.
            worldTimeScale = GameTime.TimeScale;
            GameTime.SetRealTime();

            yield return new WaitForEndOfFrame();
            AMCore.Instance.controllers.airportCamera.EnterAirport();
            // Setting the airport layer and then clearing isLoading is what lets the
            // transitionPoint state move on to enterAirport.
            currentGameLayer = GameLayerType.airport;

            isLoading = false;
        }
    }

    public void SetAirportLayerEnabled(bool to) {
        foreach (GameObject objToDisable in AirportLayerObjectsToHide) {
            objToDisable.SetActive(to);
        }
    }

    private IEnumerator DisposeAndHideWorldLayer() {
        isHiding = true;

        SetWorldLayerEnabled(false);

        yield return new WaitForEndOfFrame();

        isHiding = false;

        // Passes the airport chosen in GotoAirportLayer. StartCoroutine with a string accepts a
        // single argument, which matches this method's one parameter.
        StartCoroutine("LoadAndShowAirportLayer", currentAirportWorldObject);
    }

    private IEnumerator LoadAndShowWorldLayer() {
        while (isHiding) {
            yield return new WaitForEndOfFrame();
        }

        float startLoadTime = Time.realtimeSinceStartup;
        isLoading = true;

        SetWorldLayerEnabled(true);

        // Only exact equality with TimeScaleFast restores fast forward. Any other saved scale,
        // including the initial 0, resumes normal speed.
        if (worldTimeScale == GameTime.TimeScaleFast)
            GameTime.SetFastForward();
        else
            GameTime.SetNormal();

        yield return new WaitForEndOfFrame();
        // The world camera enters at the airport being left, since currentAirportWorldObject is
        // not cleared on leaving.
        AMCore.Instance.controllers.worldCamera.EnterWorld(currentAirportWorldObject);
        currentGameLayer = GameLayerType.world;

        isLoading = false;
    }

    public void SetWorldLayerEnabled(bool to) {

        // Airport world objects are toggled through their components alongside the inspector list,
        // and airport exclamations are cleared on both hide and show.
        foreach (AirportWO airportWO in AMCore.Instance.worldData.airports) {
            airportWO.myComponent.gameObject.SetActive(to);
        }

        if (AMCore.Instance.visualizers.worldActivityNotifier != null) {
            AMCore.Instance.visualizers.worldActivityNotifier.ClearAirportExclamations();
        }

        foreach (GameObject objToDisable in WorldLayerObjectsToHide) {
            objToDisable.SetActive(to);
        }
    }

    public void GotoNextAirport(AirportWO nextAirport, int switchDirection, AMEvent onTransitionCompleteCallback) {
        // Acts only while on the airport layer; otherwise the request and its callback are
        // dropped.
        if (AMCore.Instance.gameLayerManager.currentGameLayer == GameLayerType.airport) {
            DalneRix.Instance.simpleAudioManager.Play(AudioChannel.amAudioSFXAmbience, "TransitionSwooshWorld", 0.65f, false);
            StartCoroutine(HandleAirportToAirportTransition(nextAirport, switchDirection, onTransitionCompleteCallback));
        }
    }

    private IEnumerator HandleAirportToAirportTransition(AirportWO nextAirport, int switchDirection, AMEvent onTransitionCompleteCallback) {
        // transitionBusy blocks the Goto methods and enables the overlay during the slide.
        // transitionState is left as it was, and Update's switch acts only on the exit, point and
        // enter states.
        transitionBusy = true;

        // Get the offset for the whole airport to simulate a travel effect.
        Vector3 cameraFromPosition = Camera.main.transform.position;
        // The outgoing slide moves the camera 3500 units along its right vector, or to the left
        // for a switchDirection of -1.
        Vector3 cameraToPosition = Camera.main.transform.position + Camera.main.transform.right * 3500.0f * switchDirection;

        AirportHelper.CancelPlacementMode();
        AirportHelper.UnselectEntity();

        var airportCamera = AMCore.Instance.controllers.airportCamera;
        airportCamera.cameraMode = CameraMode.SWITCH_AIRPORT;

        var switchAirportTransitionDuration = 0.75f;
        var switchAirportTransitionElapsedTime = 0.0f;

        var transitionPhase = 0;
        var elapsedFramesForTransition = 0;

        // Phase 0 slides the old airport away, phase 1 swaps airports over two frames, phase 2
        // slides the new airport in, and phase 3 ends the loop. Each pass waits for the end of the
        // frame first.
        while (transitionPhase < 3) {
            yield return new WaitForEndOfFrame();

            if(transitionPhase == 0) {
                // Frame time is capped at 0.1 s, so a single long frame cannot jump the slide far
                // forward.
                switchAirportTransitionElapsedTime += Mathf.Clamp(Time.deltaTime, 0.0f, 0.1f);
                transitionProgression = Mathf.Clamp01(MathHelper.EaseInQ(switchAirportTransitionElapsedTime, 0.0f, 1.0f, switchAirportTransitionDuration / 2.0f));

                Camera.main.transform.position = Vector3.Lerp(cameraFromPosition, cameraToPosition, transitionProgression);

                // Clamp01 pins the value to exactly 1 once the eased value passes 1, which is what
                // ends phase 0.
                if(transitionProgression == 1.0f) {
                    transitionPhase = 1;
                }
            }
            else if(transitionPhase == 1) {
                if(elapsedFramesForTransition == 0) {
                    AMCore.Instance.airportPopulator.DisposeAirport();
                }
                else {
                    AMCore.Instance.gameLayerManager.currentAirportWorldObject = nextAirport;
                    AMCore.Instance.airportPopulator.InitAirport(nextAirport);

                    airportCamera.distance      = airportCamera.initialDistance;
                    airportCamera.panOffset     = new Vector3(0.0f, 0.0f, 0.0f);
                    airportCamera.touchDownOffset  = new Vector3(0.0f, 0.0f, 0.0f);
                    airportCamera.cameraVelocity = new Vector3(0.0f, 0.0f, 0.0f);
                    airportCamera.defaultRotationY = nextAirport.InitialLayer2CameraRotationY;
                    // The camera is parked at a fixed height and turned to the airport's default
                    // yaw with no pitch. It is then backed off 1087 units to find its resting
                    // spot. Pitch is applied only after both offsets, so the translations stay
                    // level.
                    Camera.main.transform.position               = new Vector3(0.0f, 507.10f, 0.0f);
                    Camera.main.transform.eulerAngles            = new Vector3(0.0f, airportCamera.defaultRotationY, 0.0f);

                    Camera.main.transform.Translate(Vector3.forward * -1087, Space.Self);

                    cameraToPosition = Camera.main.transform.position;

                    // The start point is 3500 units to the camera's left, times switchDirection.
                    // The camera therefore keeps moving the same way as in phase 0, and the new
                    // airport arrives from the opposite side.
                    Camera.main.transform.Translate(Vector3.left * 3500 * switchDirection, Space.Self);
                    cameraFromPosition = Camera.main.transform.position;

                    Camera.main.transform.eulerAngles       = new Vector3(airportCamera.defaultRotationX, airportCamera.defaultRotationY, 0.0f);

                    transitionPhase = 2;
                }

                // The first frame only disposes the old airport.
                elapsedFramesForTransition++;

                // Also skip the fake duration since our animation is looped.
                switchAirportTransitionElapsedTime = (switchAirportTransitionDuration / 2.0f);
            }
            else if(transitionPhase == 2) {

                switchAirportTransitionElapsedTime += Mathf.Clamp(Time.deltaTime, 0.0f, 0.1f);
                // Elapsed time starts this phase at 0.375 s, so progression runs from 0 to 0.375
                // and EaseOutQ is given a 0.375 s duration. The phase ends when elapsed reaches
                // 0.75 s.
                transitionProgression = Mathf.Clamp01(switchAirportTransitionElapsedTime - (switchAirportTransitionDuration / 2.0f));
                float easedPercentage = MathHelper.EaseOutQ(transitionProgression, 0.0f, 1.0f, switchAirportTransitionDuration / 2.0f);

                Camera.main.transform.position = Vector3.Lerp(cameraFromPosition, cameraToPosition, easedPercentage);

                if(switchAirportTransitionElapsedTime >= switchAirportTransitionDuration) {
                    switchAirportTransitionElapsedTime = 0.0f;
                    // The camera returns to its normal mode before the callback fires, and the
                    // callback receives the new airport.
                    airportCamera.RestoreCameraToDefaultMode();

                    transitionPhase = 3;

                    if (onTransitionCompleteCallback != null) {
                        onTransitionCompleteCallback(nextAirport);
                    }
                }
            }
        }

        transitionBusy = false;
    }
}
