using System;
using UnityEngine;

/// <summary>
/// Drives the main camera around the globe in the world layer. The camera sits on an orbit around
/// the globe centre, given by a latitude, a longitude and a distance, and always looks at the
/// centre with north up. Drags turn the orbit so the ground follows the finger, pinches change
/// zoomDistance, MoveTo glides to a point, FollowTransform keeps an airplane in view, and
/// ExitWorld/EnterWorld dive to and rise from an airport in step with the GameLayerManager fade.
/// WorldInputManager feeds the gestures; the airport layer has its own AirportCameraController.
/// </summary>
public class WorldCameraController : MonoBehaviour {

    public enum CameraState {
        /// <summary>No input for idleDelay seconds; world activity notifications only show now.</summary>
        idleCamera,
        /// <summary>The player is in control: taps select and drags turn the globe.</summary>
        manualDrag,
        moveTo,
        followTransform,
        exitWorld,
        /// <summary>The airport layer owns the main camera.</summary>
        outsideWorld,
        enterWorld
    }

    [HideInInspector] public CameraState camState = CameraState.manualDrag;
    [HideInInspector] public bool moveToBusy;
    /// <summary>Set while the camera blends into following a transform and while it leaves or enters the world.</summary>
    [HideInInspector] public bool transitionBusy;
    /// <summary>Finger movement in pixels summed over the current (or last) drag.</summary>
    [HideInInspector] public Vector2 dragDelta = Vector2.zero;

    /// <summary>Wanted distance from the globe centre; the camera eases to it within the limits.</summary>
    public float zoomDistance = 250f;
    public float zoomDistanceMin = 125f;
    public float zoomDistanceMax = 320f;

    public float globeRadius = 100f;
    /// <summary>The orbit stays this many degrees away from the poles.</summary>
    public float maxLatitude = 75f;
    public float fieldOfView = 60f;
    public float nearClipPlane = 1f;
    public float farClipPlane = 2000f;

    public float moveToDuration = 1f;
    public float followBlendDuration = 0.75f;
    public float idleDelay = 5f;
    public float pinchZoomSensitivity = 0.5f;
    public float zoomEasingSpeed = 8f;
    /// <summary>Share of the drag-end glide speed left after one second.</summary>
    public float dragEndVelocityFactor = 0.02f;

    /// <summary>Raised at the end of every LateUpdate in which this controller placed the camera; the sender is this controller.</summary>
    public event Action<object> AfterCamUpdate;

    /// <summary>0 at zoomDistanceMin (close to the ground) up to 1 at zoomDistanceMax (space).</summary>
    public float zoomDistanceLerp {
        get { return Mathf.Clamp01((currentDistance - zoomDistanceMin) / (zoomDistanceMax - zoomDistanceMin)); }
    }

    private Camera mainCam;
    private Color worldBackgroundColor;
    private FingerInput fingerInput;

    private float latitude;
    private float longitude = 180f;
    private float currentDistance;

    private bool isDragging;
    private bool isPinching;
    private Vector2 dragVelocity = Vector2.zero;   // degrees per second: x longitude, y latitude
    private float lastInputTime;

    private float animationTime;
    private float fromLatitude;
    private float fromLongitude;
    private float toLatitude;
    private float toLongitude;
    private Transform followTarget;

    private Vector3 transitionStartPosition;
    private Quaternion transitionStartRotation;
    private Vector3 transitionNearPosition;

    private void Awake() {
        currentDistance = Mathf.Clamp(zoomDistance, zoomDistanceMin, zoomDistanceMax);
    }

    private void Start() {
        mainCam = Camera.main;
        worldBackgroundColor = mainCam.backgroundColor;
        SetCameraOptics();

        // The orbit starts above the point the camera was placed over in the scene.
        Vector3 startPosition = mainCam.transform.position;
        if (startPosition != Vector3.zero) {
            DirectionToLatLong(startPosition, out latitude, out longitude);
        }

        lastInputTime = Time.time;

        fingerInput = FindObjectOfType<FingerInput>();
        if (fingerInput != null) {
            fingerInput.OnFingerDown += OnFingerDown;
        }
    }

    private void OnDestroy() {
        if (fingerInput != null) {
            fingerInput.OnFingerDown -= OnFingerDown;
        }
    }

    // ------------- GESTURES (from WorldInputManager) ------------- //

    /// <summary>
    /// A touch wakes an idle camera, so the tap that follows it can select.
    /// </summary>
    private void OnFingerDown(Vector2 fingerPos) {
        if (camState == CameraState.idleCamera) {
            camState = CameraState.manualDrag;
        }
        dragVelocity = Vector2.zero;
        lastInputTime = Time.time;
    }

    /// <summary>
    /// A drag takes the camera back from a move or a follow.
    /// </summary>
    public void StartDrag(Vector2 fingerPos) {
        if (!IsOrbiting()) return;

        followTarget = null;
        moveToBusy = false;
        transitionBusy = false;
        camState = CameraState.manualDrag;

        isDragging = true;
        dragDelta = Vector2.zero;
        dragVelocity = Vector2.zero;
        lastInputTime = Time.time;
    }

    public void Dragging(Vector2 fingerPos, Vector2 delta) {
        if (!isDragging) return;

        dragDelta += delta;

        // Finger right turns the orbit east, finger up turns it south, so the ground moves with
        // the finger. A degree of longitude is shorter by the cosine of the latitude.
        float degrees = DegreesPerPixel();
        Vector2 turn = new Vector2(delta.x * degrees / Mathf.Cos(latitude * Mathf.Deg2Rad), -delta.y * degrees);
        Turn(turn.x, turn.y);

        dragVelocity = turn / Mathf.Max(Time.deltaTime, 0.001f);
        lastInputTime = Time.time;
    }

    /// <summary>
    /// The last drag speed carries on as a glide that dies out.
    /// </summary>
    public void StopDrag() {
        if (!isDragging) return;

        isDragging = false;
        lastInputTime = Time.time;
    }

    public void StartPinch() {
        if (!IsOrbiting()) return;

        if (camState == CameraState.idleCamera) {
            camState = CameraState.manualDrag;
        }
        isPinching = true;
        dragVelocity = Vector2.zero;
        lastInputTime = Time.time;
    }

    /// <summary>
    /// Spreading the fingers (positive delta) zooms in.
    /// </summary>
    public void Pinching(float delta) {
        if (!isPinching) return;

        zoomDistance = Mathf.Clamp(zoomDistance - delta * pinchZoomSensitivity, zoomDistanceMin, zoomDistanceMax);
        lastInputTime = Time.time;
    }

    public void StopPinch() {
        isPinching = false;
        lastInputTime = Time.time;
    }

    // ------------- MOVES ------------- //

    /// <summary>
    /// Glides the orbit over the given world position, keeping the zoom. moveToBusy stays set until
    /// the camera is there (or a drag or another move takes over). Ignored outside the world layer.
    /// </summary>
    public void MoveTo(Vector3 worldPosition) {
        if (!IsOrbiting()) return;

        followTarget = null;
        transitionBusy = false;
        isDragging = false;
        dragVelocity = Vector2.zero;

        fromLatitude = latitude;
        fromLongitude = longitude;
        DirectionToLatLong(worldPosition, out toLatitude, out toLongitude);
        animationTime = 0f;

        moveToBusy = true;
        camState = CameraState.moveTo;
    }

    /// <summary>
    /// Blends the orbit onto the target (transitionBusy meanwhile) and then keeps it above the
    /// target every frame.
    /// </summary>
    public void FollowTransform(Transform target) {
        if (!IsOrbiting()) return;

        followTarget = target;
        fromLatitude = latitude;
        fromLongitude = longitude;
        animationTime = 0f;

        moveToBusy = false;
        isDragging = false;
        dragVelocity = Vector2.zero;
        transitionBusy = true;
        camState = CameraState.followTransform;
    }

    /// <summary>
    /// Does nothing unless a transform is followed; the camera then stays where it is.
    /// </summary>
    public void StopFollowingTransform() {
        if (camState != CameraState.followTransform) return;

        followTarget = null;
        transitionBusy = false;
        camState = CameraState.manualDrag;
        lastInputTime = Time.time;
    }

    /// <summary>
    /// Starts the dive from the current view down to targetPosition (just above an airport). It runs
    /// on GameLayerManager.transitionProgression and ends when the airport layer is entered.
    /// </summary>
    public void ExitWorld(Vector3 targetPosition) {
        followTarget = null;
        moveToBusy = false;
        isDragging = false;
        isPinching = false;
        dragVelocity = Vector2.zero;

        transitionStartPosition = mainCam.transform.position;
        transitionStartRotation = mainCam.transform.rotation;
        transitionNearPosition = targetPosition;

        transitionBusy = true;
        camState = CameraState.exitWorld;
    }

    /// <summary>
    /// Puts the orbit over the airport being left and rises from just above it back to the zoom
    /// distance while GameLayerManager fades the world in.
    /// </summary>
    public void EnterWorld(AirportWO airport) {
        Vector3 airportPosition = airport.WorldPosition;
        DirectionToLatLong(airportPosition, out latitude, out longitude);
        transitionNearPosition = airportPosition + airportPosition.normalized * 5f;

        // The airport camera leaves its own field of view, clip planes and sky colour behind.
        SetCameraOptics();

        transitionBusy = true;
        camState = CameraState.enterWorld;
    }

    // ------------- UPDATE ------------- //

    private void LateUpdate() {
        float dt = Time.deltaTime;

        switch (camState) {
            case CameraState.outsideWorld:
                return;

            case CameraState.exitWorld:
                UpdateExitWorld();
                break;

            case CameraState.enterWorld:
                UpdateEnterWorld(dt);
                break;

            case CameraState.moveTo:
                UpdateMoveTo(dt);
                PlaceOnOrbit(dt);
                break;

            case CameraState.followTransform:
                UpdateFollow(dt);
                PlaceOnOrbit(dt);
                break;

            default:
                UpdateManual(dt);
                PlaceOnOrbit(dt);
                break;
        }

        if (AfterCamUpdate != null) {
            AfterCamUpdate(this);
        }
    }

    private void UpdateManual(float dt) {
        // A finger held still stops the globe, so lifting it after a pause leaves no glide.
        if (isDragging && Time.time > lastInputTime) {
            dragVelocity = Vector2.zero;
        }

        // Drag-end glide: the speed keeps dragEndVelocityFactor of itself per second.
        if (!isDragging && dragVelocity.sqrMagnitude > 0.01f) {
            Turn(dragVelocity.x * dt, dragVelocity.y * dt);
            dragVelocity *= Mathf.Pow(dragEndVelocityFactor, dt);
        }

        if (camState == CameraState.manualDrag && !isDragging && !isPinching && Time.time - lastInputTime > idleDelay) {
            camState = CameraState.idleCamera;
        }
    }

    private void UpdateMoveTo(float dt) {
        animationTime += dt;
        float t = Mathf.Clamp01(animationTime / moveToDuration);
        float eased = MathHelper.EaseInOutQ(t, 0f, 1f);

        latitude = Mathf.Lerp(fromLatitude, toLatitude, eased);
        longitude = fromLongitude + ShortestAngle(fromLongitude, toLongitude) * eased;

        if (t >= 1f) {
            moveToBusy = false;
            camState = CameraState.manualDrag;
            lastInputTime = Time.time;
        }
    }

    private void UpdateFollow(float dt) {
        // The followed object went away (airplane removed): let go of it.
        if (followTarget == null) {
            StopFollowingTransform();
            return;
        }

        DirectionToLatLong(followTarget.position, out toLatitude, out toLongitude);

        if (transitionBusy) {
            animationTime += dt;
            float t = Mathf.Clamp01(animationTime / followBlendDuration);
            float eased = MathHelper.EaseInOutQ(t, 0f, 1f);
            latitude = Mathf.Lerp(fromLatitude, toLatitude, eased);
            longitude = fromLongitude + ShortestAngle(fromLongitude, toLongitude) * eased;

            if (t >= 1f) {
                transitionBusy = false;
            }
        } else {
            latitude = toLatitude;
            longitude = toLongitude;
        }

        latitude = Mathf.Clamp(latitude, -maxLatitude, maxLatitude);
    }

    private void UpdateExitWorld() {
        GameLayerManager gameLayerManager = AMCore.Instance.gameLayerManager;

        // Once the airport layer is in, its camera controller takes over the main camera.
        if (gameLayerManager.currentGameLayer == GameLayerType.airport) {
            transitionBusy = false;
            camState = CameraState.outsideWorld;
            return;
        }

        float progress = MathHelper.EaseInQ(gameLayerManager.transitionProgression, 0f, 1f);
        Quaternion nearRotation = Quaternion.LookRotation(-transitionNearPosition.normalized, Vector3.up);

        mainCam.transform.position = Vector3.Lerp(transitionStartPosition, transitionNearPosition, progress);
        mainCam.transform.rotation = Quaternion.Slerp(transitionStartRotation, nearRotation, progress);
    }

    private void UpdateEnterWorld(float dt) {
        GameLayerManager gameLayerManager = AMCore.Instance.gameLayerManager;

        // The progression falls from 1 to 0 while the world fades in.
        float progress = MathHelper.EaseInQ(gameLayerManager.transitionProgression, 0f, 1f);
        currentDistance = Mathf.Clamp(zoomDistance, zoomDistanceMin, zoomDistanceMax);

        Vector3 direction = LatLongToDirection(latitude, longitude);
        mainCam.transform.position = Vector3.Lerp(direction * currentDistance, transitionNearPosition, progress);
        mainCam.transform.rotation = Quaternion.LookRotation(-direction, Vector3.up);

        if (!gameLayerManager.transitionBusy) {
            transitionBusy = false;
            camState = CameraState.manualDrag;
            lastInputTime = Time.time;
        }
    }

    private void PlaceOnOrbit(float dt) {
        float wantedDistance = Mathf.Clamp(zoomDistance, zoomDistanceMin, zoomDistanceMax);
        currentDistance = Mathf.Lerp(currentDistance, wantedDistance, Mathf.Clamp01(dt * zoomEasingSpeed));

        Vector3 direction = LatLongToDirection(latitude, longitude);
        mainCam.transform.position = direction * currentDistance;
        mainCam.transform.rotation = Quaternion.LookRotation(-direction, Vector3.up);
    }

    // ------------- HELPERS ------------- //

    private bool IsOrbiting() {
        return camState != CameraState.exitWorld && camState != CameraState.outsideWorld && camState != CameraState.enterWorld;
    }

    private void SetCameraOptics() {
        mainCam.fieldOfView = fieldOfView;
        mainCam.nearClipPlane = nearClipPlane;
        mainCam.farClipPlane = farClipPlane;
        mainCam.backgroundColor = worldBackgroundColor;
    }

    private void Turn(float longitudeDegrees, float latitudeDegrees) {
        longitude = (longitude + longitudeDegrees) % 360f;
        latitude = Mathf.Clamp(latitude + latitudeDegrees, -maxLatitude, maxLatitude);
    }

    /// <summary>
    /// Degrees of globe arc per screen pixel at the current height: the ground visible over the
    /// screen height is 2 * height * tan(fov / 2).
    /// </summary>
    private float DegreesPerPixel() {
        float height = currentDistance - globeRadius;
        float visibleGround = 2f * height * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        return visibleGround / globeRadius * Mathf.Rad2Deg / Screen.height;
    }

    private static Vector3 LatLongToDirection(float latitude, float longitude) {
        float lat = latitude * Mathf.Deg2Rad;
        float lon = longitude * Mathf.Deg2Rad;
        return new Vector3(Mathf.Cos(lat) * Mathf.Sin(lon), Mathf.Sin(lat), Mathf.Cos(lat) * Mathf.Cos(lon));
    }

    private void DirectionToLatLong(Vector3 position, out float lat, out float lon) {
        Vector3 direction = position.normalized;
        // Clamped first: a normalized vector can come out a hair longer than 1, and Asin of that is NaN.
        lat = Mathf.Clamp((float)Math.Asin(Mathf.Clamp(direction.y, -1f, 1f)) * Mathf.Rad2Deg, -maxLatitude, maxLatitude);
        lon = Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// Signed difference from one longitude to another the short way round, -180 to 180.
    /// </summary>
    private static float ShortestAngle(float from, float to) {
        float difference = (to - from) % 360f;
        if (difference > 180f) difference -= 360f;
        if (difference < -180f) difference += 360f;
        return difference;
    }
}
