/*
 * Drives the on-globe model of one airplane world object. For each airplane state it builds a
 * route polyline: a great-circle flight, a diversion leg, a circular holding queue or a short
 * descent. On every game-time tick it samples a target point on that route at the object's
 * StatePosition and eases position, heading and banking toward it. State-change and layer-change
 * events clear the cached routes, call StartupCurrentState to rebuild and place the model, and
 * then let UpdateVisibility choose dissolve, ice and smoke effects. The per-frame Update advances
 * the dissolve, hides the body when it faces away from the camera and eases scale from camera zoom
 * times the dissolve factor. Listeners are bound only after SetWorldObject or InitWorldObjectData,
 * and both need an ID that resolves to an airplane.
 */
using UnityEngine;
using BRAROZA;
using DG.Tweening;
using System.Collections.Generic;

/// <summary>
/// Implements IGameTimeListener through UpdateGameTime, which moves the plane, and
/// IWorldObjectComponent through GetWorldObject, SetWorldObject and GetTransform, which bind it to
/// an airplane record.
/// </summary>
public class AirplaneComponent : MonoBehaviour, IGameTimeListener, IWorldObjectComponent
{
    #region IAirplaneRenderer

    [SerializeField]
    private int myWorldObjectID;

    /// <summary>
    /// Cache for the looked-up airplane; it is cleared whenever the ID changes so the next access
    /// searches again.
    /// </summary>
    private AirplaneWO _myAirplaneWO;
    public AirplaneWO myAirplaneWO
    {
        get
        {
            if (_myAirplaneWO == null)
            {
                // Find returns null when no airplane has this ID, and a null is not cached, so
                // every later access repeats the search until one exists.
                _myAirplaneWO = AMCore.Instance.worldData.airplanes.Find(item => item.ID == myWorldObjectID);
            }
            return _myAirplaneWO;
        }
    }

    public WorldObject GetWorldObject()
    {
        return myAirplaneWO;
    }

    public void SetWorldObject(WorldObject value)
    {
        // Must run before the ID changes, because RemoveListeners unsubscribes from whatever
        // myAirplaneWO resolves to now, which is still the old airplane.
        RemoveListeners();
        myWorldObjectID = value.ID;
        _myAirplaneWO = null;
        // Dropping all three routes forces StartupCurrentState to rebuild them for the new
        // airplane instead of reusing paths computed for the previous one.
        isFlyingRoute = null;
        isDescendingRoute = null;
        isInAirQueueRoute = null;
        InitWorldObjectData();
    }

    public UnityEngine.Transform GetTransform()
    {
        return transform;
    }

    #endregion

    // Use this for initialization
    void Awake()
    {
        myTransform = transform;
        myBodyTransform = myTransform.Find("body");

        cameraController = AMCore.Instance.controllers.worldCamera;
        earthLayerMask = PhysicsHelper.NameToLayerMask("Earth");
        // Snapshot of the body's original materials, which the ice shader and OnDestroy restore
        // from.
        materialBackupBody = new MaterialBackup(myBodyTransform);

        myIceParticlesSnappoint = GameObjectHelper.FindChildren(myTransform, "IceParticles");
        mySmokeParticlesSnappoint = GameObjectHelper.FindChildren(myTransform, "SmokeParticles");

        // Starts almost invisible; Update then eases currentScale toward the zoom-based target.
        myTransform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        // _visualize starts true, so this assignment runs the setter and deactivates the
        // GameObject until a state makes it visible. Start, and with it the GameTime registration,
        // is deferred by Unity until the object is first active.
        Visualize = false;
        // A random starting count makes different airplanes run the camera-facing check in Update
        // on different frames.
        frameCount = Random.Range(0, 30);
    }

    public void InitWorldObjectData()
    {
        // Removing before adding keeps exactly one subscription per handler even when this is
        // called repeatedly, since removing an absent delegate has no effect.
        RemoveListeners();
        AddListeners();
        // Passes false because the model is not yet placed, so every state computes a fresh start
        // position.
        StartupCurrentState(false);
    }

    // Use this for initialization
    void Start()
    {
        // UpdateGameTime and Update both return early until this flag is set.
        componentHasStarted = true;
        GameTime.AddListener(GameTimePriority.airplaneComponents, this);
    }

    // Use this for destruction
    void OnDestroy()
    {
        RemoveListeners();

        // DestroySmokeParticles and DestroyIceParticles each empty the other's array, so both are
        // called to remove every spawned emitter.
        DestroySmokeParticles();
        DestroyIceParticles();

        MaterialHelper.RestoreMaterials(materialBackupBody);

        GameTime.RemoveListener(GameTimePriority.airplaneComponents, this);
    }

    private void AddListeners()
    {
        // Requires myAirplaneWO to resolve; a null here would throw.
        myAirplaneWO.OnStateChanged += OnStateChanged;
        AMCore.Instance.controllers.airplanes.BeforeAirplaneComponentDettached += OnSuddenWOChange;
        AMCore.Instance.controllers.airplanes.OnAirplaneStateReset += OnSuddenWOChange;
        AMCore.Instance.gameLayerManager.OnChangeLayerComplete += OnChangeLayerComplete;
    }

    private void RemoveListeners()
    {
        if (myAirplaneWO != null)
        {
            myAirplaneWO.OnStateChanged -= OnStateChanged;
        }

        if (AMCore.Instance.controllers.airplanes != null)
        {
            AMCore.Instance.controllers.airplanes.BeforeAirplaneComponentDettached -= OnSuddenWOChange;
            AMCore.Instance.controllers.airplanes.OnAirplaneStateReset -= OnSuddenWOChange;
        }
        if (AMCore.Instance.gameLayerManager != null)
        {
            AMCore.Instance.gameLayerManager.OnChangeLayerComplete -= OnChangeLayerComplete;
        }
    }

    /// <summary>
    /// Every state change invalidates all three cached routes. Only in the world layer are
    /// positions re-initialised at once; otherwise OnChangeLayerComplete does it on return to the
    /// world layer.
    /// </summary>
    void OnStateChanged(AirplaneWO sender, AirplaneState oldState, AirplaneState targetState)
    {
        isFlyingRoute = null;
        isDescendingRoute = null;
        isInAirQueueRoute = null;

        if (AMCore.Instance.gameLayerManager.currentGameLayer == GameLayerType.world)
        {
            // Passes true so a descending plane keeps its current visible position and only its
            // descent path is rebuilt, and a queued plane keeps its place while its circle is
            // rebuilt.
            StartupCurrentState(true);
        }
        UpdateVisibility();

        UpdateVisualState();
    }

    void OnChangeLayerComplete(GameLayerType currentGameLayer)
    {
        if (currentGameLayer == GameLayerType.world)
        {
            // False makes every state re-place the model from scratch, since it was hidden while
            // another layer was shown.
            StartupCurrentState(false);
        }

        UpdateVisibility();
    }

    // Update is called once per frame
    void Update()
    {
        if (!componentHasStarted) return;

        // The check runs when the counter passes 30: after a reset to 0 the increment gives 1, so
        // it fires about once every 31 frames.
        if (frameCount > 30)
        {
            frameCount = 0;

            Vector3 camPos = Camera.main.transform.position.normalized;

            // Both vectors are unit length, so a dot below 0.375 means the plane sits more than
            // about 68° away from the camera direction as seen from the globe centre; the body is
            // then switched off, while the component keeps running.
            if (Vector3.Dot(camPos, currentPos.normalized) < (0.375f))
            {
                if (renderersActive)
                {
                    renderersActive = false;
                    if (myBodyTransform != null)
                    {
                        myBodyTransform.gameObject.SetActive(false);
                    }
                }
            }
            else if (renderersActive == false)
            {
                renderersActive = true;
                if (myBodyTransform != null)
                {
                    myBodyTransform.gameObject.SetActive(true);
                }
            }
        }
        ++frameCount;

        // Advances dissolveLerp, which scales the model below.
        UpdateVisualState();

        // Manage Scale
        float camLerp = cameraController.zoomDistanceLerp;
        float targetScale = Mathf.Lerp(camZoomInScale, camZoomOutScale, camLerp);
        float targetScaleWithDissolve = targetScale * dissolveLerp;
        // Exponential easing: with camLerp 0.5 the zoom target is 0.03125; with dissolveLerp 1 and
        // a deltaTime of 0.02, currentScale closes 0.02 × 3.5 = 7% of the remaining gap this
        // frame.
        currentScale += (targetScaleWithDissolve - currentScale) * (GameTime.deltaTime * scaleEasingSpeed);
        myTransform.localScale = new Vector3(currentScale, currentScale, currentScale);
    }

    #region properties

    private bool _visualize = true;

    public bool Visualize
    {
        get { return _visualize; }
        set
        {
            // Repeated assignments of the same value do nothing, so callers may set it every
            // frame.
            if (value == _visualize) return;
            _visualize = value;

            if (!_visualize)
            {
                // Zeroing scale and banking makes the plane grow in and start level when shown
                // again.
                currentScale = 0;
                currentBanking = 0;
                transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
            }

            // Deactivating the GameObject also stops Update, so dissolve and culling pause until
            // something sets Visualize to true.
            gameObject.SetActive(_visualize);
        }
    }

    #endregion

    #region private variables

    public bool doDebug;

    public bool UseDissolveShader;

    public bool UseIceShader = true;
    bool UseShadowPlaneRayCast;

    [HideInInspector]
    public bool isSelected;

    public enum AirplaneVisualState
    {
        idle,
        dissolveIn,
        dissolveOut
    }

    /// <summary>
    /// Distance a plane starting a flight at StatePosition 0 is placed behind its route start, so
    /// it eases forward into the route.
    /// </summary>
    float easePlaneStartBehindDist = 1.25f; //m

    // Route Calculation
    float lineHeight180 = 9.5f; //m
    float lineHeight180Parabola = 100f; //m
    float lineSegmentTargetSize = 1.5f; //m
    float lineMinimumAboveGround = 2; //m

    /// <summary>
    /// In GetLandingPoint a primairy connection takes isNormalHeightOffset and any other takes this
    /// value. In CalcAirplaneRoute a primairy connection takes this value and any other takes 0.
    /// </summary>
    float isRetourHeightOffset = 0.5f; //m;
    float isNormalHeightOffset = 2f; //m

    /// <summary>
    /// Multiplied by the integer value of the speed classification, so faster classes fly on higher
    /// lanes.
    /// </summary>
    float speedDiffHeightOffset = 0.3f; //m

    float liftoffForwardMax = 2.5f; //m
    float liftoffForwardMin = 0.5f; //m
    float liftoffHeightMax = 7.0f; //m
    float liftoffHeightMin = 4.0f; //m

    float descendingForwardMax = 1.5f; //m
    float descendingForwardMin = 0.5f; //m
    float descendingHeightMax = 3f; //m
    float descendingHeightMin = 1.25f; //m
    float descendingHeightMaxParabola = 10f; //m
    float descendingHeightMinParabola = 5f; //m

    /// <summary>
    /// Caps for the side offset of a diversion route, combined in CalcRouteFromInterruptedStartPos.
    /// </summary>
    float returnToBaseRouteOffsetMax = 8; //m
    float returnToBaseRouteOffsetMin = 5; //m

    /// <summary>
    /// Holding-circle radii chosen by range class in CalcInAirQueueRoute.
    /// </summary>
    float inAirRadiusShorthaul = 4f; //m
    float inAirRadiusMediumhaul = 5f; //m
    float inAirRadiusLonghaul = 6f; //m
    float inAirRadiusParabola = 15f; //m

    /// <summary>
    /// Sample count for a full holding circle; the route keeps 199 of them, 1.8° apart.
    /// </summary>
    int inAirQueueCirclePoints = 200;
    float inAirQueueHeightOffset = 2f; //m

    /// <summary>
    /// Extra distance into the descent route, in metres; it is converted to a path fraction in
    /// doStateIsDescending and is reset to 0 in all other timed states.
    /// </summary>
    float isLandingStartingVelocity;

    /// <summary>
    /// Cached routes per state; each is null until StartupCurrentState builds it and is reset on
    /// every state or object change.
    /// </summary>
    LinearPath isFlyingRoute;
    LinearPath isDescendingRoute;
    LinearPath isInAirQueueRoute;

    /// <summary>
    /// Optional hook called each tick with the airplane ID and the active route by ref, so a
    /// subscriber can replace the path before it is sampled.
    /// </summary>
    public delegate void PathAlterationDelegate(int myID, ref LinearPath path);
    public PathAlterationDelegate alterRoutePathDelegate;

    /// <summary>
    /// Optional hook that adjusts copies of position, forward and banking just before the transform
    /// is written; the component's own motion state stays untouched.
    /// </summary>
    public delegate void PositionAlterationDelegate(int myID, ref Vector3 position, ref Vector3 forward, ref float banking);
    public PositionAlterationDelegate alterPositionsDelegate;

    /// <summary>
    /// Route point sampled for the current tick, which currentPos chases.
    /// </summary>
    public Vector3 targetPos;
    public Vector3 currentPos;
    Vector3 currentDir;
    float currentBanking;
    public float currentVelocity;
    float currentScale;

    #endregion

    #region update planes

    private float normalSteerSpeed = 1; //des
    private float reverseSteerSpeed = 1.5f; //des

    private float velocityEasingSpeed = 1.5f;
    /// <summary>
    /// Speed falls to zero once the plane is within this distance of targetPos, so it trails the
    /// sampled point instead of sitting on it.
    /// </summary>
    private float minFollowDistance = 1.5f; //m

    private float scaleEasingSpeed = 3.5f;
    /// <summary>
    /// Converts the signed per-tick turn angle into a banking target in degrees, clamped to
    /// ±maxBanking.
    /// </summary>
    private float bankingMagnitude = 600;
    private float bankingEaseSpeed = 0.45f;
    private float maxBanking = 40;
    /// <summary>
    /// Scaled by deltaTime; turns smaller than this decay the existing bank instead of building it.
    /// </summary>
    private float bankingAngleThreshold = 2.5f; //des

    /// <summary>
    /// Model scale at full zoom-out and full zoom-in, blended by the camera's zoomDistanceLerp.
    /// </summary>
    private float camZoomOutScale = 0.0475f;
    private float camZoomInScale = 0.015f;

    #endregion

    #region visualizations

    Transform myTransform;
    Transform myBodyTransform;
    Transform[] mySmokeParticlesSnappoint;
    Transform[] myIceParticlesSnappoint;

    ParticleSystem[] mySmokeParticles;
    ParticleSystem[] myIceParticles;
    Material[] materials;

    WorldCameraController cameraController;
    LayerMask earthLayerMask;

    #region dissolve

    AirplaneVisualState visualState = AirplaneVisualState.idle;

    bool dissolveUseStatePosition;
    private float dissolveInTime = 0.75f;
    private float dissolveOutTime = 0.75f;
    private bool renderersActive = true;
    /// <summary>
    /// 0 to 1 factor multiplied into the target scale; 0 hides the model and 1 shows it at full
    /// size.
    /// </summary>
    float dissolveLerp;
    MaterialBackup materialBackupBody;              // A copy of the original materials
    Material[] dissolveMaterials;

    #endregion

    #endregion

    #region private functions

    bool componentHasStarted;
    int frameCount;

    /// <summary>
    /// Returns up × (up × d), which is the negated part of the origin-to-destination direction
    /// tangent to the globe at origin. Callers therefore negate it to get a heading toward the
    /// destination.
    /// </summary>
    Vector3 GetSpherizedDirection(Vector3 origin, Vector3 destination)
    {
        Vector3 direction = (destination - origin).normalized;
        Vector3 up = origin.normalized;
        Vector3 side = Vector3.Cross(up, direction);
        return Vector3.Cross(up, side).normalized;
    }

    /// <summary>
    /// Builds the route for the current state and, when startComponent is set, snaps the transform
    /// to the start point at tiny scale and begins a dissolve-in. Each branch returns early when
    /// TestDestinations fails, leaving the model where it is.
    /// </summary>
    void StartupCurrentState(bool isAlreadyVisible)
    {
        if (myAirplaneWO == null) return;

        Vector3 newPos = Vector3.zero;
        Vector3 newDir = Vector3.forward;
        bool startComponent = false;
        bool easeStartPlane = false;
        switch (myAirplaneWO.State)
        {
            case AirplaneState.isFlying:

                if (TestDestinations() == false) return;

                // Rebuilt whatever isAlreadyVisible is, so a flying plane is always re-placed on
                // its route.
                isFlyingRoute = CalcAirplaneRoute();
                newPos = isFlyingRoute.GetPointOnPath(myAirplaneWO.StatePosition, false);
                newDir = -GetSpherizedDirection(newPos, myAirplaneWO.CurrentDestination.WorldPosition);
                startComponent = true;
                // Only a flight that has not progressed yet is pulled back by
                // easePlaneStartBehindDist.
                easeStartPlane = (myAirplaneWO.StatePosition == 0);

                break;

            case AirplaneState.isDescending:
                if (TestDestinations() == false) return;

                // This components startup position is already visibly set, so we only need to reset isDescendingRoute
                if (isAlreadyVisible == false)
                {
                    isFlyingRoute = CalcAirplaneRoute();
                    // A descent begins at the flight route's last point, heading toward the
                    // destination.
                    newPos = isFlyingRoute[isFlyingRoute.Length - 1];
                    newDir = -GetSpherizedDirection(newPos, myAirplaneWO.CurrentDestination.WorldPosition);
                    isDescendingRoute = CalcIsDescendingRoute(newPos, newDir);

                    startComponent = true;
                }
                else
                {
                    // While visible, the descent starts from the current target point and heading,
                    // so the plane continues smoothly from where it is.
                    isDescendingRoute = CalcIsDescendingRoute(targetPos, currentDir);
                }

                break;

            case AirplaneState.inAirQueue:

                if (TestDestinations() == false) return;

                if (isInAirQueueRoute == null)
                {
                    isFlyingRoute = CalcAirplaneRoute();
                    // The last two flight points give the arrival heading. The queue circle is
                    // then anchored at the second-to-last point rescaled to length 106 from the
                    // globe centre.
                    Vector3 point1Fly = isFlyingRoute[isFlyingRoute.Length - 2];
                    Vector3 point2Fly = isFlyingRoute[isFlyingRoute.Length - 1];
                    Vector3 t_dir = point2Fly - point1Fly;
                    point1Fly = point1Fly.normalized * 106;
                    isInAirQueueRoute = CalcInAirQueueRoute(point1Fly, t_dir);
                }

                if (isAlreadyVisible == false)
                {
                    newPos = isInAirQueueRoute.GetPointOnPath(myAirplaneWO.StatePosition, true);

                    // Averages the first ring point (1.8°) and the middle one (index 99, 180°),
                    // which lie nearly opposite, to approximate the circle's centre. The cross
                    // product below then gives a heading tangent to the circle at newPos.
                    Vector3 p0 = (isInAirQueueRoute[0] + isInAirQueueRoute[isInAirQueueRoute.Length / 2]) / 2f;
                    newDir = Vector3.Cross(p0, newPos);

                    startComponent = true;
                }

                break;

            case AirplaneState.gotoDiversionAirport:

                if (TestDestinations() == false) return;

                // Route is from last position once interrupted till destination position
                isFlyingRoute = CalcRouteFromInterruptedStartPos();

                if (isAlreadyVisible == false)
                {
                    newPos = isFlyingRoute.GetPointOnPath(myAirplaneWO.StatePosition, false);
                    newDir = -GetSpherizedDirection(newPos, myAirplaneWO.CurrentDestination.WorldPosition);
                    startComponent = true;
                }

                break;
        }


        if (startComponent == true)
        {
            currentDir = newDir.normalized;
            currentPos = newPos;
            if (easeStartPlane)
            {
                // Offsets along newDir as it was before normalising, so the 1.25 m distance
                // assumes newDir is already unit length.
                currentPos = newPos - newDir * easePlaneStartBehindDist;
            }

            if (doDebug)
            {
                Debug.DrawRay(currentPos, currentDir * 5, Color.white, 5);
                Debug.DrawLine(currentPos, newPos, Color.magenta, 5);
            }

            if (!float.IsNaN(currentPos.z) && !float.IsNaN(currentPos.y) && !float.IsNaN(currentPos.z))
            {
                myTransform.position = currentPos;
                myTransform.rotation = Quaternion.LookRotation(currentDir, currentPos.normalized);
            }

            // Resetting to the tiny scale lets Update grow the model in together with the
            // dissolve.
            currentScale = 0.01f;
            myTransform.localScale = new Vector3(currentScale, currentScale, currentScale);

            Visualize = true;
            DissolveIn();
        }
    }

    /// <summary>
    /// On a missing destination or airport this logs an error, sends the airplane to inventory and
    /// returns false. Every route builder calls it first and gives up.
    /// </summary>
    bool TestDestinations()
    {
        if (myAirplaneWO.CurrentDestination == null || myAirplaneWO.CurrentAirport == null)
        {
            Log.DoError(DebugPriority.high, "StartupCurrentState ERROR: Current destination not found! " + myAirplaneWO.CurrentDestinationKey + "-> " + myAirplaneWO.CurrentDestinationKey);
            AMCore.Instance.controllers.airplanes.SendAirplaneToInventory(myAirplaneWO);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Outside the world layer everything is hidden and particles cleared. In it, airborne states
    /// dissolve in with ice effects matching AmountOfIce, descending dissolves out in step with
    /// StatePosition, and every other state is hidden.
    /// </summary>
    public void UpdateVisibility()
    {
        if (myAirplaneWO == null) return;
        if (AMCore.Instance.gameLayerManager.currentGameLayer == GameLayerType.world)
        {
            switch (myAirplaneWO.State)
            {
                case AirplaneState.isFlying:
                case AirplaneState.inAirQueue:
                case AirplaneState.gotoDiversionAirport:

                    if (visualState != AirplaneVisualState.dissolveIn)
                        DissolveIn();

                    // Any positive AmountOfIce turns on the ice material and emitters; zero or
                    // less restores the original materials.
                    if (myAirplaneWO.AmountOfIce > 0)
                    {
                        EnableIceShader(myAirplaneWO.AmountOfIce);
                        AlterIceParticles(true, Mathf.Clamp01(myAirplaneWO.AmountOfIce) * 0.1f, 5, 0.75f);
                    }
                    else
                    {
                        DisableIceShader();
                        AlterIceParticles(false, 0f, 5, 0.75f);
                    }

                    Visualize = true;
                    break;

                case AirplaneState.isDescending:

                    // Passing true ties the shrink to descent progress rather than to a fixed
                    // time.
                    if (visualState != AirplaneVisualState.dissolveOut)
                        DissolveOut(true);

                    Visualize = true;

                    break;
                default:
                    currentBanking = 0;
                    Visualize = false;
                    break;
            }

            // Smoke follows airplane health only while the model is shown.
            if (Visualize)
            {
                UpdateParticleEmitters();
            }
        }
        else
        {
            currentBanking = 0;
            ClearParticleEmitters();
            Visualize = false;
        }
    }

    public void UpdateGameTime(float globalGameTime, float deltaGameTime)
    {
        if (!componentHasStarted) return;
        UpdateAirplanePositions(deltaGameTime);
    }

    private void UpdateAirplanePositions(float deltaGameTime)
    {
        // A StateDuration of -1 marks a state with no timed progress, or a new state whose duration
        // is not set yet, so positions are left untouched.
        if (myAirplaneWO.StateDuration == -1) return;

        if (AMCore.Instance.gameLayerManager.currentGameLayer == GameLayerType.world)
        {
            switch (myAirplaneWO.State)
            {
                case AirplaneState.isFlying:
                case AirplaneState.gotoDiversionAirport:

                    // Only the descent samples with an extra offset, so it is cleared whenever
                    // another timed state is active.
                    isLandingStartingVelocity = 0;
                    if (alterRoutePathDelegate != null)
                    {
                        // The hook receives the route by ref before sampling, so a replacement
                        // takes effect on this same tick.
                        alterRoutePathDelegate(myAirplaneWO.ID, ref isFlyingRoute);
                    }
                    doStateIsFlying(deltaGameTime);

                    if (doDebug)
                    {
                        DebugDrawPath(isFlyingRoute, myAirplaneWO.State != AirplaneState.gotoDiversionAirport ? Color.blue : Color.magenta);
                    }

                    break;

                case AirplaneState.inAirQueue:

                    isLandingStartingVelocity = 0;
                    if (alterRoutePathDelegate != null)
                    {
                        alterRoutePathDelegate(myAirplaneWO.ID, ref isInAirQueueRoute);
                    }
                    doStateInAirQueue(deltaGameTime);

                    if (doDebug)
                    {
                        DebugDrawPath(isInAirQueueRoute, Color.yellow);
                    }

                    break;

                case AirplaneState.isDescending:

                    if (alterRoutePathDelegate != null)
                    {
                        alterRoutePathDelegate(myAirplaneWO.ID, ref isDescendingRoute);
                    }
                    doStateIsDescending(deltaGameTime);

                    if (doDebug)
                    {
                        DebugDrawPath(isDescendingRoute, Color.blue);
                    }
                    break;
            }
        }
    }

    void doStateIsFlying(float deltaGameTime)
    { 
        float stateExtraOffSet = 0.5f;
        // Shifts the start of the sampled range 0.5 m along the route, so the plane never targets
        // the exact first point. With a total distance of 10, flyOffset is 0.05, StatePosition 0
        // maps to 0.05 and 1 maps to 1.0.
        float flyOffset = stateExtraOffSet / isFlyingRoute.GetTotalDistance();
        float stateTotalMove = (1 - flyOffset);

        float statePos = flyOffset + myAirplaneWO.StatePosition * stateTotalMove;

        targetPos = isFlyingRoute.GetPointOnPath(Mathf.Clamp01(statePos), false);
        ApplyNewValues(deltaGameTime);
    }

    void doStateIsDescending(float deltaGameTime)
    {
        // Converts the metre offset into a fraction of the descent route and clamps the result to
        // 0..1.
        float statePos = Mathf.Clamp01(myAirplaneWO.StatePosition + isLandingStartingVelocity / isDescendingRoute.GetTotalDistance());
        targetPos = isDescendingRoute.GetPointOnPath(statePos, false);
        ApplyNewValues(deltaGameTime);
    }

    void doStateInAirQueue(float deltaGameTime)
    {
        // Uses true as the second argument, as in StartupCurrentState, so start placement and
        // per-tick sampling treat the queue circle the same way.
        targetPos = isInAirQueueRoute.GetPointOnPath(myAirplaneWO.StatePosition, true);
        ApplyNewValues(deltaGameTime);
    }

    /// <summary>
    /// Moves currentPos toward targetPos with eased speed and steering, derives banking from how
    /// far the heading turned this tick, and writes the transform. Every rate is scaled by lerpCoef
    /// so faster game time moves the plane faster.
    /// </summary>
    void ApplyNewValues(float deltaGameTime)
    {
        // Clamped at 0 so a negative time scale cannot reverse the easing.
        float timeScale = Mathf.Max(0, GameTime.TimeScale / GameTime.TimeScaleNormal);
        // Heading before this tick's update, used later to measure the turn angle for banking.
        Vector3 forward = myTransform.forward;

        float lerpCoef = GameTime.deltaTime * timeScale;

        // Velocity
        Vector3 targetDir = targetPos - currentPos;
        // Speed target is the gap beyond minFollowDistance: a target 4 m away gives 2.5, and one
        // within 1.5 m gives 0.
        float newVelocity = Mathf.Max(0, targetDir.magnitude - minFollowDistance);
        currentVelocity += (newVelocity - currentVelocity) * (lerpCoef * velocityEasingSpeed);

        // Direction
        currentDir.Normalize();
        Vector3 targetDirNorm = targetDir.normalized;
        // When the target lies behind the plane, it steers toward the side vector instead of
        // slerping straight at it, making a turn rather than flipping around on the spot.
        if (Vector3.Dot(targetDirNorm, currentDir) < 0)
        {
            currentDir = Vector3.Slerp(currentDir, Vector3.Cross(currentPos.normalized, currentDir), lerpCoef * reverseSteerSpeed);
            currentDir = GetSpherizedDirection(currentPos, currentDir);
        }
        else
        {
            currentDir = Vector3.Slerp(currentDir, targetDirNorm, lerpCoef * normalSteerSpeed);
        }

        // A zero heading cannot be normalised or fed to LookRotation, so the plane holds still
        // that tick.
        if (currentDir != Vector3.zero)
        {
            currentDir.Normalize();

            currentPos += currentDir * (currentVelocity * lerpCoef);

            Vector3 currentPosNormalized = currentPos.normalized;

            // Debuging
            if (doDebug)
            {
                Debug.DrawRay(myTransform.position, currentDir * 10, Color.white, GameTime.deltaTime * 2);
                Debug.DrawRay(currentPos, targetDirNorm * 5, Color.cyan, GameTime.deltaTime * 2);
                Debug.DrawLine(currentPos, targetPos, Color.red, GameTime.deltaTime * 2);
            }

            // Banking
            float angle = MathHelper.GetPosNegAnlge(currentPosNormalized, currentDir, forward) / GameTime.TimeScale;
            float bankingAngleThresholdTime = bankingAngleThreshold * GameTime.deltaTime;
            if (angle > bankingAngleThresholdTime || angle < -bankingAngleThresholdTime)
            {
                float targetBanking = angle * bankingMagnitude;
                float bankingVelocityTime = (targetBanking - currentBanking) * (lerpCoef * bankingEaseSpeed);
                // A turn angle of 0.05 gives a target of 30°; currentBanking eases toward it and
                // the result is clamped to ±40°.
                currentBanking = Mathf.Clamp(currentBanking + bankingVelocityTime, -maxBanking, maxBanking);
            }
            else
            {
                // Straight flight lets the bank decay by a small fraction each frame.
                currentBanking *= 1 - GameTime.deltaTime * bankingEaseSpeed;
            }

            Vector3 cp = currentPos;
            Vector3 cd = currentDir;
            float cb = currentBanking;
            if (alterPositionsDelegate != null)
            {
                alterPositionsDelegate(myAirplaneWO.ID, ref cp, ref cd, ref cb);
            }

            // Skips the write when any component is NaN, which would otherwise corrupt the
            // transform.
            if (!float.IsNaN(cp.x) && !float.IsNaN(cp.y) && !float.IsNaN(cp.z))
            {
                // Uses the globe normal as up so the model stays level to the surface, then rolls
                // it by the bank angle around its forward axis.
                myTransform.rotation = Quaternion.LookRotation(cd, currentPosNormalized) * Quaternion.Euler(0, 0, cb);
                myTransform.position = cp;
            }
        }
    }
    #endregion
    #region visualization functions

    /// <summary>
    /// Poor and broke health switch smoke emission on; any other health switches it off.
    /// </summary>
    void UpdateParticleEmitters()
    {
        HealthClassification currentHealth = GameStatsHelper.GetCurrent_AirplaneHealth(myAirplaneWO);
        if (currentHealth == HealthClassification.poor)
        {
            AlterSmokeParticles(true, 1.5f);
        }
        else if (currentHealth == HealthClassification.broke)
        {
            AlterSmokeParticles(true, 3);
        }
        else
        {
            AlterSmokeParticles(false, 0);
        }
    }

    /// <summary>
    /// Clears and destroys the emitters held in mySmokeParticles, skipping slots already null.
    /// </summary>
    void DestroyIceParticles()
    {
        if (mySmokeParticles == null) return;
        int index = mySmokeParticles.Length;
        while (--index > -1)
        {
            if (mySmokeParticles[index] != null)
            {
                mySmokeParticles[index].Clear();
                GameObject.Destroy(mySmokeParticles[index].gameObject);
            }
        }
    }

    /// <summary>
    /// Clears and destroys the emitters held in myIceParticles, skipping slots already null.
    /// </summary>
    void DestroySmokeParticles()
    {
        if (myIceParticles == null) return;
        int index = myIceParticles.Length;
        while (--index > -1)
        {
            if (myIceParticles[index] != null)
            {
                myIceParticles[index].Clear();
                GameObject.Destroy(myIceParticles[index].gameObject);
            }
        }
    }

    void AlterSmokeParticles(bool emission, float rate, float startLifeTime = 5, float startSpeed = 1)
    {
        // Emitters are created lazily, one per smoke snap point, the first time emission is
        // requested; a request to disable before then does nothing.
        if (emission && mySmokeParticles == null)
        {
            mySmokeParticles = new ParticleSystem[mySmokeParticlesSnappoint.Length];

            for (int i = 0; i < mySmokeParticlesSnappoint.Length; i++)
            {
                GameObject particlesObject = (GameObject)Instantiate(AMCore.Instance.libraries.fx.AirplaneEngine_SmokeParticles);
                particlesObject.transform.parent = mySmokeParticlesSnappoint[i];
                particlesObject.transform.localPosition = Vector3.zero;
                // Each emitter sits at its snap point turned 180° around Y.
                particlesObject.transform.localEulerAngles = new Vector3(0, 180, 0);

                mySmokeParticles[i] = particlesObject.GetComponentInChildren<ParticleSystem>();
            }
        }

        if (mySmokeParticles != null)
        {
            foreach (var item in mySmokeParticles)
            {
                if (item == null) continue;

                ParticleSystem.EmissionModule emissionMod = item.emission;
                // Only the emission flag is toggled; particles already alive keep playing out.
                emissionMod.enabled = emission;
            }
        }
    }

    void AlterIceParticles(bool emission, float rate, float startLifeTime = 5, float startSpeed = 0.75f)
    {
        // Emitters are created lazily, one per ice snap point, the first time emission is
        // requested.
        if (emission && myIceParticles == null)
        {
            myIceParticles = new ParticleSystem[myIceParticlesSnappoint.Length];

            for (int i = 0; i < myIceParticlesSnappoint.Length; i++)
            {
                GameObject particlesObject = (GameObject)Instantiate(AMCore.Instance.libraries.fx.AirplaneEngine_IceParticles);
                particlesObject.transform.parent = myIceParticlesSnappoint[i];
                particlesObject.transform.localPosition = Vector3.zero;
                particlesObject.transform.localEulerAngles = new Vector3(0, 180, 0);

                myIceParticles[i] = particlesObject.GetComponentInChildren<ParticleSystem>();
            }
        }

        if (myIceParticles != null)
        {
            foreach (var item in myIceParticles)
            {
                if (item == null) continue;

                ParticleSystem.EmissionModule emissionMod = item.emission;
                emissionMod.enabled = emission;
            }
        }
    }

    /// <summary>
    /// Removes live particles without changing emission, so emitters resume when made visible
    /// again.
    /// </summary>
    void ClearParticleEmitters()
    {
        if (myIceParticles != null)
        {
            foreach (var item in myIceParticles)
            {
                if (item != null)
                {
                    item.Clear();
                }
            }
        }

        if (mySmokeParticles != null)
        {
            foreach (var item in mySmokeParticles)
            {
                if (item != null)
                {
                    item.Clear();
                }
            }
        }
    }

    #region dissolve shader states

    /// <summary>
    /// Only records the mode; UpdateVisualState advances it each frame. With false, dissolveLerp
    /// rises by deltaTime / 0.75, so 0 to 1 takes 0.75 s.
    /// </summary>
    public void DissolveIn(bool usseStatePosition = false)
    {
        dissolveUseStatePosition = usseStatePosition;
        visualState = AirplaneVisualState.dissolveIn;
    }

    /// <summary>
    /// With true, the fade is driven by StatePosition instead of elapsed time.
    /// </summary>
    public void DissolveOut(bool usseStatePosition = false)
    {
        dissolveUseStatePosition = usseStatePosition;
        visualState = AirplaneVisualState.dissolveOut;
    }

    void UpdateVisualState()
    {
        switch (visualState)
        {
            case AirplaneVisualState.idle:

                break;
            case AirplaneVisualState.dissolveIn:
                if (dissolveUseStatePosition)
                {
                    // Reads progress directly, so it may rise or fall depending on StatePosition.
                    dissolveLerp = myAirplaneWO.StatePosition;
                }
                else
                {
                    dissolveLerp += GameTime.deltaTime / dissolveInTime;
                }

                if (dissolveLerp >= 1f)
                {
                    dissolveLerp = 1f;
                    visualState = AirplaneVisualState.idle;
                }
                break;
            case AirplaneVisualState.dissolveOut:
                if (dissolveUseStatePosition)
                {
                    // Shrinks as progress runs from 0 to 1 along the MathHelper.EaseInCubic curve.
                    dissolveLerp = MathHelper.EaseInCubic(1 - myAirplaneWO.StatePosition, 0, 1, 1);
                }
                else
                {
                    dissolveLerp -= GameTime.deltaTime / dissolveOutTime;
                }

                // Reaching 0 ends the dissolve and hides the model through Visualize.
                if (dissolveLerp <= 0f)
                {
                    dissolveLerp = 0f;
                    visualState = AirplaneVisualState.idle;
                    Visualize = false;
                }
                break;
            default:
                break;
        }
    }

    #endregion

    #region iceShader

    void EnableIceShader(float amount)
    {
        if (!UseIceShader) return;

        amount = Mathf.Clamp01(amount);

        // Restores the originals first so each call starts from the backed-up materials instead of
        // replacing already replaced ones.
        MaterialHelper.RestoreMaterials(materialBackupBody);

        string[] oldMats = new string[] { "BRAROZA/UnlitShadowReceive", "_MainTex" };
        string[] ignoreMats = new string[] { "Unlit/Transparent" };

        // Passes the listed shader and property names and the ignore list to
        // MaterialHelper.ChangeMaterials, then sets _AmountOfIce, clamped to 0..1, on every
        // material it returns.
        Material[] materialContainers = MaterialHelper.ChangeMaterials(myBodyTransform, AMCore.Instance.libraries.fx.AirplaneIceMaterial, oldMats, "_MainTex", true, ignoreMats);

        foreach (var item in materialContainers)
        {
            item.SetFloat("_AmountOfIce", amount);
        }
    }

    void DisableIceShader()
    {
        if (!UseIceShader) return;

        MaterialHelper.RestoreMaterials(materialBackupBody);
    }

    #endregion

    #endregion

    #region route calculations

    /// <summary>
    /// Returns the destination airport position lifted along its normal by the connection offset
    /// plus the speed offset; it returns Vector3.zero when TestDestinations fails.
    /// </summary>
    Vector3 GetLandingPoint()
    {
        if (TestDestinations() == false) return Vector3.zero;

        bool isRetour = myAirplaneWO.CurrentConnection != null && myAirplaneWO.CurrentConnection.isPrimairy;
        float heightOffset = !isRetour ? isRetourHeightOffset : isNormalHeightOffset;
        heightOffset += CalcSpeedDiffHeightOffset();

        Vector3 targetPoint = myAirplaneWO.CurrentDestination.WorldPosition;
        Vector3 targetPointNorm = targetPoint.normalized;
        targetPoint += targetPointNorm * heightOffset;

        if (doDebug)
        {
            Debug.DrawRay(targetPoint, targetPoint.normalized * 10, Color.red, 200);
        }

        return targetPoint;
    }

    /// <summary>
    /// The route is planePos, then four points along planeDir at 0, 1/3, 2/3 and 3/3 of two thirds
    /// of the straight distance to the landing point, then the landing point. For a 9 m gap, the
    /// points sit about 0, 2, 4 and 6 m ahead, making 6 points, with planePos appearing twice.
    /// </summary>
    Vector3[] CalcIsDescendingRoute(Vector3 planePos, Vector3 planeDir)
    {
        if (TestDestinations() == false) return null;

        planeDir.Normalize();

        List<Vector3> routePoints = new List<Vector3>();

        Vector3 targetPoint = GetLandingPoint();

        if (doDebug)
        {
            Debug.DrawLine(planePos, targetPoint, Color.red, 10);
        }

        routePoints.Add(planePos);
        int lerpSteps = 3;
        float distanceFraction = (targetPoint - planePos).magnitude * 0.666f;
        for (int lerp = 0; lerp <= lerpSteps; lerp++)
        {
            routePoints.Add(planePos + planeDir * distanceFraction * lerp / lerpSteps);
        }
        routePoints.Add(targetPoint);
        return routePoints.ToArray();
    }

    /// <summary>
    /// Builds the holding circle beside the arrival point. Long haul, or no matching class, gets 6
    /// m, medium haul 5 m and short haul 4 m; the parabola radius of 15 m is used only when the
    /// class is neither medium nor short.
    /// </summary>
    Vector3[] CalcInAirQueueRoute(Vector3 planePos, Vector3 planeDir)
    {
        if (TestDestinations() == false) return null;

        float radius = inAirRadiusLonghaul;
        if (myAirplaneWO.mySharedInfo.RangeClass == DistanceClassification.mediumHaul)
        {
            radius = inAirRadiusMediumhaul;
        }
        else if (myAirplaneWO.mySharedInfo.RangeClass == DistanceClassification.shortHaul)
        {
            radius = inAirRadiusShorthaul;
        }
        else if (myAirplaneWO.mySharedInfo.Special_FlyParabool)
        {
            radius = inAirRadiusParabola;
        }

        planeDir.Normalize();
        // Cross of position and heading is a sideways vector on the globe surface, which fixes the
        // side the circle is placed on.
        Vector3 forwardDir = Vector3.Cross(planePos, planeDir).normalized;

        float direction = 1;
        Vector3 ringDir = forwardDir * radius;

        Vector3 posNorm = planePos.normalized;
        // When MathHelper.GetPosNegAnlge reports more than 90°, the circle moves to the other side
        // and its winding reverses.
        if (MathHelper.GetPosNegAnlge(posNorm, planeDir, planePos - myAirplaneWO.CurrentDestination.WorldPosition) > 90)
        {
            ringDir *= -1;
            direction = -1;
        }

        // make sure the holding paterrn starts on the forward axis of the plane and adds the queue
        Vector3 ringPos = planePos + ringDir * 1.25f + posNorm * Random.Range(-inAirQueueHeightOffset, inAirQueueHeightOffset);

        // swap variable for circle radius
        ringDir = -ringDir;

        // Negating ringDir makes the first sample point back toward the plane. With a 6 m radius
        // the centre sits 7.5 m out and the circle passes 1.5 m from planePos.
        Vector3 ringPosNorm = ringPos.normalized;

        // how many turns is the queue?
        int points = inAirQueueCirclePoints;

        // the angle fraction
        float angleFraction = 360f / points;

        // setup the array
        Vector3[] route = new Vector3[points - 1];

        // iterate the turns
        for (int i = 0; i < points - 1; i++)
        {
            // Rotating around the centre's globe normal keeps the circle roughly tangent to the
            // surface; sample i sits at (i + 1) × 1.8°.
            Quaternion rot = Quaternion.AngleAxis((i + 1) * angleFraction * direction, ringPosNorm);
            route[i] = ringPos + rot * ringDir;
        }

        return new LinearPath(route);
    }

    // main airplane route calculation
    Vector3[] CalcAirplaneRoute()
    {
        if (TestDestinations() == false) return null;

        float heightOffset = 0;
        if (myAirplaneWO.CurrentConnection != null && myAirplaneWO.CurrentConnection.isPrimairy)
        {
            heightOffset = isRetourHeightOffset;
        }
        heightOffset += CalcSpeedDiffHeightOffset();

        AirportWO airportFrom = myAirplaneWO.CurrentAirport;
        AirportWO airportTo = myAirplaneWO.CurrentDestination;

        Vector3 pointStart = airportFrom.WorldPosition;
        Vector3 pointEnd = airportTo.WorldPosition;
        if (pointStart == Vector3.zero || pointEnd == Vector3.zero) return null;

        Vector3 pointStartN = pointStart.normalized;
        Vector3 pointEndN = pointEnd.normalized;

        float totalDistanceGlobe = GlobeHelper.CalcGameGlobeDistance(airportFrom, airportTo);

        // Fraction of a half-turn between the airports: 90° gives 0.5, so flyheight is 4.75,
        // liftoffForward 1.5 and liftoffHeight 5.5.
        float angle = Vector3.Angle(pointStart, pointEnd) / 180;
        float lineHeight180 = !myAirplaneWO.mySharedInfo.Special_FlyParabool ? this.lineHeight180 : this.lineHeight180Parabola;
        float descendingHeightMax = !myAirplaneWO.mySharedInfo.Special_FlyParabool ? this.descendingHeightMax : this.descendingHeightMaxParabola;
        float descendingHeightMin = !myAirplaneWO.mySharedInfo.Special_FlyParabool ? this.descendingHeightMin : this.descendingHeightMinParabola;

        float flyheight = lineHeight180 * angle;
        float liftoffForward = Mathf.Lerp(liftoffForwardMin, liftoffForwardMax, angle);
        float liftoffHeight = Mathf.Lerp(liftoffHeightMin, liftoffHeightMax, angle);

        float descendingForward = Mathf.Lerp(descendingForwardMin, descendingForwardMax, angle);
        float descendingHeight = Mathf.Lerp(descendingHeightMin, descendingHeightMax, angle);

        // with airport we need the start and end heights and additional forward vector
        pointStart += pointStartN * (heightOffset + liftoffHeight);
        // Derived from the far airport, so it points from the start away from the destination;
        // this moves the start point back behind the departure airport.
        Vector3 forwardStartDir = GetSpherizedDirection(pointEnd, pointStart);
        pointStart += forwardStartDir * liftoffForward;

        pointEnd += pointEndN * (heightOffset + descendingHeight);
        Vector3 endDir = GetSpherizedDirection(pointStart, pointEnd);
        pointEnd += endDir * descendingForward;

        if (doDebug)
        {
            Debug.DrawLine(myAirplaneWO.CurrentDestination.WorldPosition, pointEnd, Color.white, 200, true);
        }

        float bottomTargetDistanceStart = pointStart.magnitude;
        float bottomTargetDistanceEnd = pointEnd.magnitude;

        Vector3 pointStartProj = GetPointOnEarth(pointStart, bottomTargetDistanceStart, 0);
        Vector3 pointEndProj = GetPointOnEarth(pointEnd, bottomTargetDistanceEnd, 0);

        // Determine how many route steps to use based on size
        int totalLinePoints = Mathf.Max(3, Mathf.RoundToInt(Mathf.Ceil(totalDistanceGlobe / lineSegmentTargetSize)) );
        Vector3[] route = new Vector3[totalLinePoints];

        // Slerping between two LookRotations that share this up axis sweeps the forward vector
        // along the great circle between the endpoints.
        Vector3 routeUp = Vector3.Cross(pointStartProj, pointEndProj);
        Quaternion fromQ = Quaternion.LookRotation(pointStartProj, routeUp);
        Quaternion toQ = Quaternion.LookRotation(pointEndProj, routeUp);
        for (int i = 0; i < totalLinePoints; i++)
        {
            float f1 = (float)i / (totalLinePoints-1);
            Quaternion newQ = Quaternion.Slerp(fromQ, toQ, f1);

            Vector3 newPos = newQ * Vector3.forward;

            // Radius interpolates between the lifted start and end so the route meets both
            // endpoints.
            float distance = Mathf.Lerp(bottomTargetDistanceStart, bottomTargetDistanceEnd, f1);

            Vector3 newPosGround = GetPointOnEarth(newPos, distance, lineMinimumAboveGround);
            Vector3 newPosFlying = GetPointOnEarth(newPos, distance + flyheight, lineMinimumAboveGround);

            float fadeInOut = 0;
            // Tent weight rising 0→1 over the first half and back to 0 over the second: f1 of 0.25
            // gives 0.5, 0.5 gives 1 and 0.75 gives 0.5. MathHelper.EaseOutQ then eases it into
            // the ground-to-cruise blend.
            if (f1 < 0.5f)
            {
                fadeInOut = Mathf.Clamp01(f1 * 2);
            }
            else
            {
                fadeInOut = 1 - Mathf.Clamp01((f1 - 0.5f) * 2);
            }

            route[i] = Vector3.Lerp(newPosGround, newPosFlying, MathHelper.EaseOutQ(fadeInOut, 0, 1, 1));
        }

        return route;
    }

    /// <summary>
    /// Diversion route from the interrupted position to the destination, at the start point's
    /// radius and kept at least 2 m above terrain. The start is shifted sideways toward the
    /// destination by an amount that shrinks with progress.
    /// </summary>
    Vector3[] CalcRouteFromInterruptedStartPos()
    {
        if (TestDestinations() == false) return null;

        // Determine a vector on a sphere, midway in diversion from from airport to destionation airport
        Vector3 fromAToB = myAirplaneWO.CurrentDestination.WorldPosition - myAirplaneWO.RouteInterruptedStartPos;
        float slerp = Vector3.Angle(currentDir, fromAToB) / 180;  //should be between 0 and 1
        Vector3 tangent = Vector3.Cross(currentDir, currentPos.normalized).normalized;
        // For example, StatePosition 0.5 gives min(4, 5) = 4, and a 90° angle between heading and
        // route gives slerp 0.5, so the offset is 2 m.
        float offsetDist = System.Math.Min(returnToBaseRouteOffsetMax * (1 - myAirplaneWO.StatePosition), returnToBaseRouteOffsetMin) * slerp;

        // Picks the tangent sign that points toward the destination side.
        if (Vector3.Dot(tangent, myAirplaneWO.CurrentDestination.WorldPosition - currentPos) > 0)
        {
            tangent *= offsetDist; // Diversion in torposition. Note: slerp makes sure we don't make drastic turns at the start or end
        }
        else
        {
            tangent *= -offsetDist; // Diversion in torposition. Note: slerp makes sure we don't make drastic turns at the start or end
        }

        Vector3 routeStart = myAirplaneWO.RouteInterruptedStartPos + tangent;
        Vector3 routeEnd = myAirplaneWO.CurrentDestination.WorldPosition;

        // Doublecheck above ground
        float distance = routeStart.magnitude;
        
        // Rotating this vector keeps every sample at the same distance from the globe centre as
        // routeStart.
        Vector3 startForward = new Vector3(0, 0, distance);
        float totalDistanceGlobe = GlobeHelper.CalcGameGlobeDistance(routeStart, routeEnd);

        Vector3 routeUp = Vector3.Cross(routeStart, routeEnd);
        Quaternion fromCam = Quaternion.LookRotation(routeStart, routeUp);
        Quaternion toCam = Quaternion.LookRotation(routeEnd, routeUp);

        int totalLinePoints = Mathf.Max(3, Mathf.RoundToInt(Mathf.Ceil(totalDistanceGlobe / lineSegmentTargetSize)) );
        Vector3[] route = new Vector3[totalLinePoints];

        for (int i = 0; i < totalLinePoints; i++)
        {
            float f1 = (float)i / (totalLinePoints - 1);
            Quaternion newCam = Quaternion.Slerp(fromCam, toCam, f1);
            Vector3 newPos = newCam * startForward;

            route[i] = GetPointOnEarth(newPos, distance, lineMinimumAboveGround);
        }

        return route;
    }

    /// <summary>
    /// Integer value of the speed class times 0.3 m: a value of 2 gives 0.6 m.
    /// </summary>
    float CalcSpeedDiffHeightOffset()
    {
        int speedValue = (int)myAirplaneWO.mySharedInfo.SpeedClassification;
        return speedValue * speedDiffHeightOffset;
    }

    /// <summary>
    /// Casts a ray inward from 200 units out along worldPos's direction against the Earth layer. On
    /// a hit it returns the point on that ray at max(ground + minDistanceAboveGround,
    /// targetDistance). On a miss it uses GlobeRadius plus the minimum, and a zero input returns
    /// zero.
    /// </summary>
    Vector3 GetPointOnEarth(Vector3 worldPos, float targetDistance, float minDistanceAboveGround)
    {
        if (worldPos == Vector3.zero)
        {
            return Vector3.zero;
        }
        float rayLength = 200;
        Vector3 invNormal = -worldPos.normalized;

        RaycastHit hit;
        Vector3 groundPos = Vector3.zero;
        if (Physics.Raycast(-invNormal * rayLength, invNormal, out hit, rayLength, earthLayerMask))
        {
            groundPos = hit.point;
        }
        else
        {
            return worldPos.normalized * (GlobeHelper.GlobeRadius + minDistanceAboveGround);
        }

        float distance = groundPos.magnitude + minDistanceAboveGround;
        if (distance < targetDistance)
        {
            distance = targetDistance;
        }

        return groundPos = groundPos.normalized * distance;

    }

    #endregion

    #region suddenWOChange

    private void OnSuddenWOChange(WorldObject sender)
    {
        // The cast to object forces a reference comparison, so only this component's own airplane
        // triggers the removal.
        if ((object)sender == myAirplaneWO)
        {
            if (Visualize)
            {
                // Puffs are spawned only when the model was visible, then the model is hidden.
                SpawnSmokePuffs();
            }

            Visualize = false;
        }
    }

    /// <summary>
    /// Spawns a burst with one particle per body mesh vertex, at the vertex transformed by this
    /// transform's matrix (rotation and scale only) added to the body's world position. Each
    /// particle drifts along forward plus a randomised up, at 2 to 4 units per second, for 2 s.
    /// </summary>
    public void SpawnSmokePuffs()
    {
        if (AMCore.Instance.libraries.fx.Airplane_RemoveParticles != null)
        {
            GameObject smokePuffsPrefab = (GameObject)GameObject.Instantiate(AMCore.Instance.libraries.fx.Airplane_RemoveParticles, Vector3.zero, Quaternion.identity);
            ParticleSystem particles = smokePuffsPrefab.GetComponentInChildren<ParticleSystem>();
            if (particles != null)
            {
                Transform meshTransform = myTransform.FindChild("body");
                if (meshTransform != null)
                {
                    Matrix4x4 trans = myTransform.localToWorldMatrix;
                    Transform bodyTransform = meshTransform.transform;
                    Vector3 worldPos = bodyTransform.position;
                    Vector3 worldUp = worldPos.normalized;

                    MeshFilter meshPart = meshTransform.GetComponentInChildren<MeshFilter>();
                    if (meshPart != null)
                    {
                        Vector3[] verts = meshPart.mesh.vertices;
                        int totalVerts = verts.Length;

                        ParticleSystem.Particle[] pem = new ParticleSystem.Particle[totalVerts];

                        int index = totalVerts;
                        while (--index > -1)
                        {
                            ParticleSystem.Particle p = new ParticleSystem.Particle();
                            p.position = worldPos + trans.MultiplyVector(verts[index]);
                            p.velocity = (myTransform.forward + worldUp.Randomize(0.35f, 0.35f, 0.35f)).normalized * UnityEngine.Random.Range(2f, 4f);
                            p.startSize = 0.035f;
                            p.startLifetime = p.lifetime = 2.0f;
                            p.startColor = Color.white;
                            pem[index] = p;
                        }

                        // Particles are written directly, so their count matches the mesh's vertex
                        // count.
                        particles.SetParticles(pem, totalVerts);
                        particles.Play();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns every triangle's centroid followed by all original vertices. For example, 12 indices
    /// and 8 vertices give 4 + 8 = 12 entries.
    /// </summary>
    Vector3[] SubDivideVertices(Mesh mesh)
    {
        int totalTries = mesh.triangles.Length;
        Vector3[] subdividedVertices = new Vector3[mesh.triangles.Length / 3 + mesh.vertices.Length];
        int counter = 0;
        for (int i = 0; i < totalTries; i++)
        {
            // The two pre-increments plus the loop's own increment advance i by 3, consuming one
            // triangle per iteration.
            subdividedVertices[counter] = (mesh.vertices[mesh.triangles[i]] +
                                            mesh.vertices[mesh.triangles[++i]] +
                                            mesh.vertices[mesh.triangles[++i]]) / 3;
            counter++;
        }

        totalTries = mesh.vertices.Length;
        for (int i = 0; i < totalTries; i++)
        {
            subdividedVertices[counter] = mesh.vertices[i];
            counter++;
        }

        return subdividedVertices;
    }

    /// <summary>
    /// Draws each segment from the last point back to the first; paths with fewer than two points
    /// are ignored.
    /// </summary>
    void DebugDrawPath(Vector3[] path, Color color)
    {
        if (path == null || path.Length <= 1) return;

        int index = path.Length;
        while (--index > 0)
        {
            Debug.DrawLine(path[index], path[index - 1], color);
        }
    }


    #endregion
}
