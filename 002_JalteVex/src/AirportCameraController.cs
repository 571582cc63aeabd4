/*
 * Drives the main camera in the airport view from finger gestures and a per-frame mode switch.
 * Most gesture callbacks only update panOffset, distance, a fling velocity and a gestureState.
 * That state is held for a short gestureTime, so one gesture type blocks conflicting ones until
 * the time lapses. LateUpdate counts the time down and then acts on cameraMode. It eases the
 * camera toward panOffset backed off by distance along its view direction, follows a dragged
 * placement object, plays the enter/exit fly animation from the game layer's transition progress,
 * or looks at a target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AirportEntities;
using DG.Tweening;

public class AirportCameraController : MonoBehaviour {

    [HideInInspector]
    public static float dt;

    /// <summary>
    /// Static gate that most gesture handlers check; LockGestures clears it for a while.
    /// </summary>
    [HideInInspector]
    public static bool allowGestures = true;
    /// <summary>
    /// Extra gate that only tap and long-press check.
    /// </summary>
    [HideInInspector]
    public static bool allowTap = true;

    /// <summary>
    /// True while lockGesturesCoroutine is waiting, so OnDisable knows to lift the lock itself.
    /// </summary>
    bool gestureLockPending = false;

    public enum PanMode {
        Disabled,
        OneFinger,
        TwoFingers
    };

    /// <summary>
    /// Selects what LateUpdate does each frame; every gesture handler that reaches its mode check
    /// switches LOOKAT back to DEFAULT.
    /// </summary>
    [HideInInspector]
    public CameraMode cameraMode = CameraMode.DEFAULT;

    /// <summary>
    /// The gesture type currently owning input; handleGestureStates resets it to READY once
    /// gestureTime runs out.
    /// </summary>
    [HideInInspector]
    public GestureState gestureState = GestureState.READY;

    /// <summary>
    /// Yaw applied by RestoreCameraToDefaultMode; AirportPopulator.InitAirport sets it per airport.
    /// </summary>
    public float defaultRotationY = 0f;
    /// <summary>
    /// Seconds left before gestureState falls back to READY; each accepted gesture event refreshes
    /// it.
    /// </summary>
    float gestureTime = 0f;

    /// <summary>
    /// Yaw degrees requested by the latest twist event; handleCamRotation consumes it and sets it
    /// back to zero.
    /// </summary>
    float rotationAmount = 0;
    float easedRotationAmount = 0;
    /// <summary>
    /// Screen-space length of the last drag move. On drag end it is compared with
    /// minimumDeltaToAddOnDragEndVelocity to decide whether to fling.
    /// </summary>
    float deltaOnDragEnd = 0f;

    /// <summary>
    /// Set on pinch end when distance sits exactly at maxDistance; cleared on restore and when the
    /// enter/exit animations finish.
    /// </summary>
    public bool maxZoomReached = false;

    Camera mainCam;

    public LayerMask SlotsLayerMask;

    // Camera Look At
    Transform cameraLookAtTarget;

    [HideInInspector]
    public bool steppedOutOfDeadArea;
    [HideInInspector]
    public bool returningToDeadArea;

    // Placement
    float easedRatio = 0.0f;
    /// <summary>
    /// Base zoom in placement mode, seeded by InitCameraForBuildingPlacement and changed by
    /// pinches. Each frame the follow zoom-out is added on top of it.
    /// </summary>
    float distanceForPlacement;

    // Enter / Exit Airport
    public float enterExitStartFOV = 110f;
    /// <summary>
    /// The far pose of the fly animation sits this far from areaCenter along the center-to-camera
    /// direction, then enterExitStartHeight higher.
    /// </summary>
    public float enterExitStartDistance = 1000.0f;
    public float enterExitStartHeight = 1000.0f;

    /// <summary>
    /// FOV at the in-airport end of the fly animation; the far end uses enterExitStartFOV.
    /// </summary>
    float enterExitTargetFOV = 60f;
    /// <summary>
    /// The target is the in-airport pose (progress 0) and the start is the far, high pose (progress
    /// 1); SetEnterExitAnimationPositions fills both.
    /// </summary>
    Vector3 enterExitTargetPos = Vector3.zero;
    Quaternion enterExitTargetRot = Quaternion.identity;
    Vector3 enterExitStartPos = Vector3.zero;
    Quaternion enterExitStartRot = Quaternion.identity;

	/// <summary>
	/// distance starts at initialDistance on enable and on restore. Pinch and placement zoom clamp
	/// it to minDistance..maxDistance.
	/// </summary>
	public float initialDistance = 600f;
	public float minDistance = 400f;
	public float maxDistance = 1500f;

    /// <summary>
    /// How far the camera backs off from panOffset against its forward direction.
    /// </summary>
    [HideInInspector]
    public float distance = 600f;

    /// <summary>
    /// World point the camera aims at in DEFAULT and PLACEMENT modes. Drags keep its y at zero, and
    /// keepCamWithinBoundaries confines it to an ellipse.
    /// </summary>
    [HideInInspector]
    public Vector3 panOffset = Vector3.zero;

    /// <summary>
    /// Drag anchor: the world point under the first touch moved forward by distance, in x and z
    /// only. OnDragMove uses it to keep that point under the finger.
    /// </summary>
    [HideInInspector]
    public Vector3 touchDownOffset = Vector3.zero;

	/// <summary>
	/// Pan limit is an ellipse around areaCenter. A point is inside while its offset, with x scaled
	/// by ellipseStretchX and z by ellipseStretchZ, is at most areaRadius long, so a stretch above
	/// 1 narrows that axis.
	/// </summary>
	public Vector3 areaCenter = new Vector3(0f, 0f, 0f);
	public float areaRadius = 1600f;
	public float ellipseStretchZ = 1f;
	public float ellipseStretchX = 1f;
    public float placementRotationX = 70.0f;
    public float defaultRotationX = 40.0f;
    /// <summary>
    /// How long a tap, long press, pinch, twist or drag end holds gestureState; an active drag
    /// holds it for gestureAfterDuration_DRAG instead.
    /// </summary>
    float gestureAfterDuration = 0.05f;
    float gestureAfterDuration_DRAG = 0.13f;

    /// <summary>
    /// Remaining gap from the camera to its goal position, recomputed by camEaseToPosition.
    /// </summary>
    [HideInInspector]
    public Vector3 cameraVelocity = Vector3.zero;

	/// <summary>
	/// camRotYSensitivity multiplies twist degrees. camPosEasingFactor times Time.deltaTime is the
	/// per-frame lerp fraction. pinchZoomSensitivity converts pinch delta into distance.
	/// </summary>
	float camRotYSensitivity = 2f;
	float camPosEasingFactor = 20f;
	float pinchZoomSensitivity = 4f;

	/// <summary>
	/// A drag end flings only when the last move exceeded this many screen units. The factor both
	/// scales camera velocity into the fling and sets its decay, leaving 1% of the fling after one
	/// second.
	/// </summary>
	float minimumDeltaToAddOnDragEndVelocity = 5f;
	float cameraDragEndVelocityFactor = 0.01f;

    /// <summary>
    /// Pan added to panOffset each frame after a fling; cleared whenever another gesture is
    /// accepted.
    /// </summary>
    Vector3 cameraDragEndVelocity = Vector3.zero;

    /// <summary>
    /// Caches Camera.main, resets zoom, sets clip planes and background, and subscribes the gesture
    /// handlers; OnDisable removes the subscriptions.
    /// </summary>
    void OnEnable () {

        mainCam = Camera.main;

        this.distance = this.initialDistance;

        mainCam.nearClipPlane = 20.0f;
        mainCam.farClipPlane = 10000.0f;

        mainCam.backgroundColor = ColorHelper.HexToColor("5acef7");

        FingerGestureManager.Instance.OnDrag += new FingerGestureManager.DragGestureEvent(OnDrag);
        FingerGestureManager.Instance.OnPinch += new FingerGestureManager.PinchGestureEvent(OnPinch);
        FingerGestureManager.Instance.OnTap += new FingerGestureManager.TapGestureEvent(OnTap);
        FingerGestureManager.Instance.OnLongPress += new FingerGestureManager.LongPressGestureEvent(OnLongPress);
		FingerGestureManager.Instance.OnTwist += new FingerGestureManager.TwistGestureEvent (OnTwist);

    }

    void OnDisable() {

        // Removing fresh delegate instances works because C# delegate equality compares target and
        // method.
        FingerGestureManager.Instance.OnDrag -= new FingerGestureManager.DragGestureEvent(OnDrag);
        FingerGestureManager.Instance.OnPinch -= new FingerGestureManager.PinchGestureEvent(OnPinch);
        FingerGestureManager.Instance.OnTap -= new FingerGestureManager.TapGestureEvent(OnTap);
        FingerGestureManager.Instance.OnLongPress -= new FingerGestureManager.LongPressGestureEvent(OnLongPress);
		FingerGestureManager.Instance.OnTwist -= new FingerGestureManager.TwistGestureEvent (OnTwist);

        // A running lock coroutine stops on disable, so the lock it holds is released here.
        if (this.gestureLockPending) {
            this.gestureLockPending = false;
            allowGestures = true;
        }
    }

    /// <summary>
    /// Treats any EventSystem raycast hit at the position as UI, so gestures over UI are ignored.
    /// It needs an EventSystem in the scene.
    /// </summary>
    bool IsPointOverUIObject(Vector2 screenPosition) {
        var eventData = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        eventData.position = screenPosition;
        var results = new List<UnityEngine.EventSystems.RaycastResult>();
        UnityEngine.EventSystems.EventSystem.current.RaycastAll(eventData, results);
        return results.Count != 0;
    }


    void Update () {

        // Clamped in Update, which Unity runs before LateUpdate reads it in the same frame.
        dt = Mathf.Clamp(Time.deltaTime, 0f, 0.06f);

    }

    void LateUpdate () {

        handleGestureStates();

		// ENTER and EXIT set pose and FOV outright, LOOKAT only turns the camera, and
		// SWITCH_AIRPORT leaves the camera untouched by this component.
		switch(cameraMode) {
			case CameraMode.DEFAULT:
    			handleCamTranslation();
                this.HandleCamDistancePitch ();
			break;

			case CameraMode.PLACEMENT:
				handleCamTranslationForPlacement();
                this.HandleCamDistancePitch ();
			break;

            case CameraMode.ENTER_AIRPORT:
                this.handleEnterAirport();
            break;

            case CameraMode.EXIT_AIRPORT:
                this.handleExitAirport();
            break;

            case CameraMode.LOOKAT:
                if(this.cameraLookAtTarget != null) {
                    Camera.main.transform.LookAt(this.cameraLookAtTarget);
                }
            break;

            case CameraMode.SWITCH_AIRPORT:
            break;
		}

    }

    void CameraSetLookAtTarget(Transform t) {
        this.cameraMode = CameraMode.LOOKAT;
        this.cameraLookAtTarget = t;
    }

    /// <summary>
    /// Pitch drops as the camera zooms in below 700 units: target pitch = defaultRotationX - (1 -
    /// distance/700)*13. With default 40 and distance 350 that is 40 - 0.5*13 = 33.5, and at 700 or
    /// more it stays at 40. Euler angles lerp toward it at Time.deltaTime*20 per frame, keeping yaw
    /// and roll.
    /// </summary>
    private void HandleCamDistancePitch () {
        float x = 700.0f;
        float newPitchY = this.defaultRotationX;
        if (this.distance < x) {
            float elev = (this.distance / x);
            newPitchY = this.defaultRotationX - ((1f - elev) * 13f);
        }

        Camera.main.transform.eulerAngles = Vector3.Lerp (Camera.main.transform.eulerAngles, new Vector3 (newPitchY, Camera.main.transform.eulerAngles.y, Camera.main.transform.eulerAngles.z), Time.deltaTime * 20f);
    }

    /// <summary>
    /// Orbits the camera about world up around the ground point under the screen center, by the
    /// pending rotationAmount in degrees. For example, a 5 degree twist at sensitivity 2 turns it
    /// 10 degrees.
    /// </summary>
    void handleCamRotation() {

        // Rotation should always apply, no matter which mode the camera is in at the moment
        if(Mathf.Abs(this.rotationAmount) != 0) {

            this.easedRotationAmount = this.rotationAmount;

            mainCam.transform.RotateAround(this.getScreenToWorldCoordinates(new Vector2(Screen.width / 2, Screen.height / 2)), Vector3.up, easedRotationAmount);
        }
        this.rotationAmount = 0.0f;
    }

    /// <summary>
    /// DEFAULT-mode pan: applies and decays any fling, confines panOffset, then eases the camera
    /// toward it.
    /// </summary>
    void handleCamTranslation() {

        // A new press stops a running fling at once.
        if(Input.GetMouseButtonDown(0)) {
            this.cameraDragEndVelocity = Vector3.zero;
        }

        // Below 0.1 the fling no longer moves panOffset but keeps decaying. Decay uses the clamped
        // dt: at dt 0.06 each frame keeps 0.01^0.06, about 76%.
        if(this.cameraDragEndVelocity.magnitude > 0.1f) {
            this.panOffset += this.cameraDragEndVelocity;
        }
        this.cameraDragEndVelocity *= Mathf.Pow(this.cameraDragEndVelocityFactor, dt);

        this.keepCamWithinBoundaries ();

        this.camEaseToPosition ();
    }

    /// <summary>
    /// Moves an out-of-bounds panOffset back onto the ellipse edge on the same side of areaCenter.
    /// Subtracting 90 degrees turns the Sin/Cos pair into minus cos and minus sin of the offset
    /// angle, and the offset points from panOffset toward the center. Example with center 0,
    /// stretches 1, radius 1600 and panOffset x 2000: the offset is (-2000, 0) at 180 degrees,
    /// minus 90 gives sin 1 and cos 0, so panOffset becomes (1600, 0).
    /// </summary>
    void keepCamWithinBoundaries () {

        float offsetFromCenterX = (this.areaCenter.x - this.panOffset.x) * this.ellipseStretchX;
        float offsetFromCenterZ = (this.areaCenter.z - this.panOffset.z) * this.ellipseStretchZ;
        float offsetFromCenter = Mathf.Sqrt (offsetFromCenterX * offsetFromCenterX + offsetFromCenterZ * offsetFromCenterZ);
        if (offsetFromCenter > this.areaRadius) {
            float offsetAngle = Mathf.Atan2 (offsetFromCenterZ, offsetFromCenterX) - 90 * Mathf.Deg2Rad;
            this.panOffset.x = this.areaCenter.x + Mathf.Sin (offsetAngle) * (this.areaRadius / this.ellipseStretchX);
            this.panOffset.z = this.areaCenter.z + -1f * Mathf.Cos (offsetAngle) * (this.areaRadius / this.ellipseStretchZ);
        }
    }

    /// <summary>
    /// The goal is panOffset backed off by distance against the current forward direction, so pitch
    /// and yaw decide where the camera sits. Gaps of 1 unit or less are left alone; larger ones
    /// close by Time.deltaTime*20 of the gap per frame.
    /// </summary>
    void camEaseToPosition () {

        Vector3 goalPosition = this.panOffset - this.distance * mainCam.transform.forward;

        cameraVelocity = goalPosition - mainCam.transform.position;

        if (this.cameraVelocity.magnitude > 1f) {
            mainCam.transform.position = Vector3.Lerp (mainCam.transform.position, goalPosition, Time.deltaTime * camPosEasingFactor);
        }
    }

    /// <summary>
    /// Call before switching to PLACEMENT mode so the placement zoom starts from the current
    /// distance.
    /// </summary>
    public void InitCameraForBuildingPlacement () {
        this.distanceForPlacement = this.distance;
    }

    /// <summary>
    /// Follows the object being placed. Pan speed grows with the object's pixel distance d from the
    /// screen center, clamped to 1..250, through a factor of (d/250)^4. An object 125 px off center
    /// gives 0.0625, and 250 px or more gives 1, so panOffset closes 3*deltaTime of the world gap
    /// per frame.
    /// </summary>
    void handleCamTranslationForPlacement() {

        if (AirportHelper.placementObject != null) {
            DraggableObject draggableObject = AirportHelper.placementObject.GetComponent<DraggableObject> ();
            // Without a draggable that has entity data, the camera position is not updated this
            // frame.
            if (draggableObject == null || draggableObject.myAirportEntityData == null) {
                return;
            }
            float maxFollowSpeed_x = 3f;

            float delta_x = draggableObject.transform.position.x - this.panOffset.x;
            float delta_z = draggableObject.transform.position.z - this.panOffset.z;

            Vector3 draggableObjectInScreenCoordinates = Camera.main.WorldToViewportPoint (draggableObject.transform.position);
            float x = draggableObjectInScreenCoordinates.x * Screen.width;
            float z = draggableObjectInScreenCoordinates.y * Screen.height;
            float denominator = 250.0f;
            float x3 = x - Screen.width / 2;
            float z3 = z - Screen.height / 2;
            float x4 = Mathf.Sqrt(x3 * x3 + z3 * z3);
            float num = Mathf.Clamp (x4, 1f, denominator);
            float ratio = Mathf.Pow (num / denominator, 2);
            float fl = Mathf.Pow (ratio, 2);

            float maxOffsetMagn = 1500f;
            Vector2 vector2 = new Vector2((float)delta_x, (float)delta_z);
            float num2 = Mathf.Clamp(vector2.magnitude, 1f, maxOffsetMagn);
            float maximumDeviationFactor = num2 / maxOffsetMagn;
            // The extra zoom-out target is 400 times the world gap over 1500, with the gap clamped
            // to 1..1500, eased at 3.5 per second. A gap of 750 aims for 200 units beyond
            // distanceForPlacement.
            this.easedRatio = this.easedRatio + (maximumDeviationFactor * 400f - this.easedRatio) * (Time.deltaTime * 3.5f);

            this.distance = Mathf.Clamp(this.distanceForPlacement + this.easedRatio, this.minDistance, this.maxDistance);

            this.panOffset.x += delta_x * Time.deltaTime * (maxFollowSpeed_x * fl);
            this.panOffset.z += delta_z * Time.deltaTime * (maxFollowSpeed_x * fl);

            this.keepCamWithinBoundaries ();

            this.camEaseToPosition ();
        }
    }

    /// <summary>
    /// Times out the current gesture: once gestureTime reaches zero the state returns to READY and
    /// other gesture types are accepted again.
    /// </summary>
    void handleGestureStates() {
        if(this.gestureState != GestureState.READY) {
            this.gestureTime -= Time.deltaTime;
            if(this.gestureTime <= 0) {
                this.gestureState = GestureState.READY;
            }
        }
    }

    /// <summary>
    /// Full reset to the initial view: zoom, pan to the origin, default pitch and yaw, and DEFAULT
    /// mode.
    /// </summary>
    public void RestoreCameraToDefaultMode() {
        this.distance = initialDistance;
        this.panOffset = Vector3.zero;
        this.touchDownOffset = Vector3.zero;
        this.cameraVelocity = Vector3.zero;
        this.maxZoomReached = false;
        mainCam.transform.eulerAngles = new Vector3(this.defaultRotationX, this.defaultRotationY, mainCam.transform.eulerAngles.z);
        this.cameraMode = CameraMode.DEFAULT;
    }

    /// <summary>
    /// Switches to DEFAULT while keeping pan, zoom and yaw; only pitch is reset.
    /// </summary>
    public void SetCameraDefaultValues () {
        this.touchDownOffset = Vector3.zero;
        this.cameraVelocity = Vector3.zero;
        mainCam.transform.eulerAngles = new Vector3(this.defaultRotationX, Camera.main.transform.eulerAngles.y, Camera.main.transform.eulerAngles.z);

        this.cameraMode = CameraMode.DEFAULT;
    }

    /// <summary>
    /// In DEFAULT mode a tap clears the selection, then selects the entity under the finger. In
    /// PLACEMENT mode taps do nothing. A tap within the hold of a drag, pinch or twist is dropped
    /// because gestureState is then neither READY nor TAP.
    /// </summary>
    private void OnTap(TapGesture gesture) {
        if (IsPointOverUIObject (gesture.Position)) {
            return;
        }
        if(AMCore.Instance.gameLayerManager.transitionBusy) {
            return;
        }

        // Leaving LOOKAT first lets the DEFAULT check below pass for this same tap.
        if (this.cameraMode == CameraMode.LOOKAT) {
            this.SetCameraDefaultValues ();
        }

        if(allowGestures && allowTap) {
            if(this.gestureState == GestureState.READY || this.gestureState == GestureState.TAP) {
                if (cameraMode != CameraMode.PLACEMENT) {
                    AirportHelper.UnselectEntity ();
                    this.gestureState = GestureState.TAP;
                    this.gestureTime = gestureAfterDuration;
                    this.cameraDragEndVelocity = Vector3.zero;
                    GameObject gameObject = PickObject (gesture.Position);
                    if (gameObject != null && this.cameraMode == CameraMode.DEFAULT) {

                        AirportEntity airportEntity = AirportHelper.GetAirportEntity (gameObject);
                        if (airportEntity != null) {
                            // SelectEntity runs as a coroutine on this component, so disabling the
                            // component stops it.
                            StartCoroutine (AirportHelper.SelectEntity (airportEntity));
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Splits a continuous drag into begin, move and end; any phase whose position is over UI is
    /// skipped.
    /// </summary>
    void OnDrag(DragGesture gesture) {
        if (IsPointOverUIObject (gesture.Position)) {
            return;
        }
        switch(gesture.Phase) {
            case ContinuousGesturePhase.Started:
                OnDragBegin(gesture.StartPosition);
            break;

            case ContinuousGesturePhase.Updated:
                OnDragMove(gesture.Position, gesture.DeltaMove);
            break;

            case ContinuousGesturePhase.Ended:
                OnDragEnd();
            break;
        }
    }

    void OnDragBegin(Vector2 startPos) {
        if(AMCore.Instance.gameLayerManager.transitionBusy) {
            return;
        }

        if (this.cameraMode == CameraMode.LOOKAT) {
            this.SetCameraDefaultValues ();
        }

        if (this.gestureState != GestureState.ZOOM && this.gestureState != GestureState.ROTATE) {
            this.gestureState = GestureState.DRAG;
            this.gestureTime = gestureAfterDuration_DRAG;
            this.cameraDragEndVelocity = Vector3.zero;

			// Anchor = grabbed ground point moved forward by distance. OnDragMove sets panOffset =
			// anchor + (camera - point under finger), which shifts the camera goal by (grabbed
			// point - current point), so the grabbed ground stays under the finger.
			Vector3 screenWorldPos = this.getScreenToWorldCoordinates (startPos);
			touchDownOffset.x = screenWorldPos.x + this.distance*mainCam.transform.forward.x;
			touchDownOffset.z = screenWorldPos.z + this.distance*mainCam.transform.forward.z;
        }
    }

    void OnDragMove(Vector2 fingerPos, Vector2 delta) {

        if(AMCore.Instance.gameLayerManager.transitionBusy) {
            return;
        }

        if (this.cameraMode == CameraMode.LOOKAT) {
            this.SetCameraDefaultValues ();
        }

        // Drags never pan in PLACEMENT mode and are ignored while a pinch or twist holds the
        // state.
        if(allowGestures && cameraMode != CameraMode.PLACEMENT && gestureState != GestureState.ZOOM && gestureState != GestureState.ROTATE) {
            gestureState = GestureState.DRAG;
            gestureTime = gestureAfterDuration_DRAG;
            cameraDragEndVelocity = Vector3.zero;

            Vector3 screenWorldPos = this.getScreenToWorldCoordinates(fingerPos);
            this.panOffset = new Vector3(touchDownOffset.x+(mainCam.transform.position.x - screenWorldPos.x), 0, touchDownOffset.z+(mainCam.transform.position.z - screenWorldPos.z));
            this.deltaOnDragEnd = delta.magnitude;
        }
    }

    void OnDragEnd() {
        if(AMCore.Instance.gameLayerManager.transitionBusy) {
            return;
        }

        if (this.cameraMode == CameraMode.LOOKAT) {
            this.SetCameraDefaultValues ();
        }

        if(allowGestures) {
            if(this.gestureState == GestureState.READY || this.gestureState == GestureState.DRAG) {
                this.gestureState = GestureState.DRAG;
                // A drag end shortens the hold to gestureAfterDuration.
                this.gestureTime = gestureAfterDuration;

                // Fling only if the last move exceeded 5 screen units. The fling is the camera's
                // current x/z velocity times 0.01, added to panOffset each frame.
                if (this.deltaOnDragEnd > minimumDeltaToAddOnDragEndVelocity) {
                    this.cameraDragEndVelocity = new Vector3 (mainCam.velocity.x * cameraDragEndVelocityFactor, 0, mainCam.velocity.z * cameraDragEndVelocityFactor);
                }
                this.deltaOnDragEnd = 0f;
            }
        }
    }

    void OnPinch(PinchGesture gesture) {
        if (IsPointOverUIObject (gesture.Position)) {
            return;
        }
        switch(gesture.Phase) {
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

    void OnPinchBegin() {
        if(AMCore.Instance.gameLayerManager.transitionBusy) {
            return;
        }

        if (this.cameraMode == CameraMode.LOOKAT) {
            this.SetCameraDefaultValues ();
        }

        // A pinch cannot start during a drag hold, and claiming ZOOM stops any fling.
        if(allowGestures && gestureState != GestureState.DRAG) {
            gestureState = GestureState.ZOOM;
            gestureTime = gestureAfterDuration;
            cameraDragEndVelocity = Vector3.zero;
        }
    }

    void OnPinchMove(float delta) {
        if(AMCore.Instance.gameLayerManager.transitionBusy) {
            return;
        }

        if (this.cameraMode == CameraMode.LOOKAT) {
            this.SetCameraDefaultValues ();
        }

        if (allowGestures && gestureState != GestureState.DRAG) {
            gestureState = GestureState.ZOOM;
            gestureTime = gestureAfterDuration;
            cameraDragEndVelocity = Vector3.zero;

            if(cameraMode != CameraMode.PLACEMENT) {
                // Positive delta zooms in: delta 10 at sensitivity 4 takes distance from 600 to
                // 560, clamped to min..max.
                distance -= delta * this.pinchZoomSensitivity;
                distance = Mathf.Clamp(distance, minDistance, maxDistance);
            }
            else {
                distanceForPlacement -= delta*this.pinchZoomSensitivity;
                distanceForPlacement = Mathf.Clamp(distanceForPlacement, minDistance, maxDistance);
            }
        }
    }

    void OnPinchEnd() {

        // Exact equality holds because clamping stores maxDistance itself.
        this.maxZoomReached = this.distance == this.maxDistance;
    }

    void OnLongPress(LongPressGesture gesture) {
        if (IsPointOverUIObject (gesture.Position)) {
            return;
        }
        if(AMCore.Instance.gameLayerManager.transitionBusy) {
            return;
        }

        if (this.cameraMode == CameraMode.LOOKAT) {
            this.SetCameraDefaultValues ();
        }

        if(allowGestures && allowTap) {
            if(this.gestureState == GestureState.READY || this.gestureState == GestureState.LONG_PRESS) {
                if (this.cameraMode != CameraMode.PLACEMENT) {
                    AirportHelper.UnselectEntity ();
                }
                this.gestureState = GestureState.LONG_PRESS;
                this.gestureTime = gestureAfterDuration;
                this.cameraDragEndVelocity = Vector3.zero;

                // In DEFAULT mode the picked object is selected if it maps to an entity and is
                // then passed to AirportHelper.EntitySetDeletion.
                if (cameraMode == CameraMode.DEFAULT) {
                    AirportHelper.UnselectEntity ();
                    GameObject gameObject = PickObject(gesture.Position);
                    AirportEntity airportEntity = AirportHelper.GetAirportEntity (gameObject);
                    if (airportEntity != null) {
                        StartCoroutine (AirportHelper.SelectEntity (airportEntity));
                    }
                    AirportHelper.EntitySetDeletion (gameObject);
                }

            }
        }

    }

    void OnTwoFingerDragMove(Vector2 fingerPos, Vector2 delta) {

        if(AMCore.Instance.gameLayerManager.transitionBusy) {
            return;
        }

        if (this.cameraMode == CameraMode.LOOKAT) {
            this.SetCameraDefaultValues ();
        }

        if(allowGestures) {
            if(gestureState == GestureState.READY || gestureState == GestureState.ROTATE) {
                gestureState = GestureState.ROTATE;
                gestureTime = gestureAfterDuration;
                cameraDragEndVelocity = Vector3.zero;
                rotationAmount = delta.x*camRotYSensitivity;
                this.handleCamRotation();
            }
        }
    }

    void OnTwist(TwistGesture gesture) {

        if (IsPointOverUIObject (gesture.Position)) {
            return;
        }

         // Only twist updates rotate; the start and end phases do nothing.
         switch(gesture.Phase) {
             case ContinuousGesturePhase.Started:
             break;

             case ContinuousGesturePhase.Updated:
                 OnRotationMove(gesture.DeltaRotation);
             break;

             case ContinuousGesturePhase.Ended:
             break;
         }
     }

     void OnRotationMove(float rotationAngleDelta) {

         if(AMCore.Instance.gameLayerManager.transitionBusy) {
             return;
         }

         if (this.cameraMode == CameraMode.LOOKAT) {
             this.SetCameraDefaultValues ();
         }

         // Twists are refused while a drag holds the state. They rotate immediately rather than
         // waiting for LateUpdate.
         if(allowGestures && gestureState != GestureState.DRAG) {
             gestureState = GestureState.ROTATE;
             gestureTime = gestureAfterDuration;
             cameraDragEndVelocity = Vector3.zero;
             rotationAmount = rotationAngleDelta*camRotYSensitivity;
             this.handleCamRotation();
         }
     }

    /// <summary>
    /// Overload that discards the surface normal.
    /// </summary>
    public Vector3 getScreenToWorldCoordinates(Vector2 screenCoords) {
        Vector3 unusedUpAxis = Vector3.up;
        return this.getScreenToWorldCoordinates(screenCoords, out unusedUpAxis);
    }

    /// <summary>
    /// Raycasts only layer 8, up to 100000 units. A hit on the object named CameraRefPlane returns
    /// the exact point; other hits are lifted nonRefPlaneOffsetY along the surface normal. With no
    /// hit the result is Vector3.zero, which callers use unchanged.
    /// </summary>
    public Vector3 getScreenToWorldCoordinates(Vector2 screenCoords, out Vector3 upAxis, float nonRefPlaneOffsetY=2f) {
        upAxis = Vector3.up;

        RaycastHit hit;
        int layerMask = 1 << 8; // what layer to raycast
        Ray ray = mainCam.ScreenPointToRay((Vector3)screenCoords);
        if (Physics.Raycast(ray, out hit, 100000f, layerMask)) {
            upAxis = hit.normal;
            if(hit.collider.transform.name == "CameraRefPlane") {
                return hit.point;
            }
            else {
                Vector3 projectedPoint = hit.point + hit.normal.normalized*(nonRefPlaneOffsetY);
                return projectedPoint;
            }
        }

        return Vector3.zero;
    }

    /// <summary>
    /// Returns the collider's own GameObject for the nearest hit on any layer, or null.
    /// </summary>
    public GameObject PickObject(Vector2 screenPos) {
        Vector2 touchPoint = new Vector2(screenPos.x, screenPos.y);

        Ray ray = mainCam.ScreenPointToRay(touchPoint);

        RaycastHit hit;
        if(Physics.Raycast(ray, out hit)) {
            return hit.collider.gameObject;
        }

        return null;
    }

    /// <summary>
    /// Same, restricted to the given layers with no distance limit.
    /// </summary>
    public GameObject PickObject(Vector2 screenPos, LayerMask layerMask) {
        Vector2 touchPoint = new Vector2(screenPos.x, screenPos.y);

        Ray ray = mainCam.ScreenPointToRay(touchPoint);

        RaycastHit hit;
        if(Physics.Raycast(ray, out hit, float.MaxValue, (int)layerMask)) {
            return hit.collider.gameObject;
        }

        return null;
    }

    /// <summary>
    /// Blocks gestures for duration seconds of scaled time through the static allowGestures.
    /// Nothing happens on an inactive object, where a coroutine cannot start. Overlapping calls run
    /// separate coroutines, and each sets allowGestures back to true when its own wait ends.
    /// </summary>
    public void LockGestures(float duration=0.3f) {
        if(!this.gameObject.activeInHierarchy) {
            return;
        }
        allowGestures = false;
        StartCoroutine(lockGesturesCoroutine(duration));
    }

    private IEnumerator lockGesturesCoroutine(float duration) {
        allowGestures = false;
        this.gestureLockPending = true;

        yield return new WaitForSeconds(duration);

        allowGestures = true;
        this.gestureLockPending = false;
    }

    /// <summary>
    /// Restores defaults and places the camera distance units back from areaCenter along the reset
    /// view direction. That pose is recorded as the landing pose, the far pose becomes the other
    /// end, and ENTER mode starts.
    /// </summary>
    public void EnterAirport () {
        this.RestoreCameraToDefaultMode ();

        mainCam.transform.position = this.areaCenter - this.distance * mainCam.transform.forward;

        SetEnterExitAnimationPositions ();

        this.cameraMode = CameraMode.ENTER_AIRPORT;
    }

    /// <summary>
    /// The current pose becomes the near end, so the exit flies out from wherever the camera is.
    /// </summary>
    public void ExitAirport () {

        SetEnterExitAnimationPositions ();

        this.cameraMode = CameraMode.EXIT_AIRPORT;
    }

    /// <summary>
    /// Far pose example with areaCenter at the origin and camera at (0, 300, -500): the direction
    /// normalizes to about (0, 0.51, -0.86), and times 1000 plus 1000 in y gives about (0, 1514,
    /// -857). Its rotation looks straight down, with screen-up pointing from the near pose toward
    /// areaCenter.
    /// </summary>
    void SetEnterExitAnimationPositions () {

        this.enterExitTargetPos = mainCam.transform.position;
        this.enterExitTargetRot = mainCam.transform.rotation;

        this.enterExitStartPos = this.areaCenter + (enterExitTargetPos - this.areaCenter).normalized * this.enterExitStartDistance;//default 1000
        this.enterExitStartPos.y += this.enterExitStartHeight; //default 1000
        this.enterExitStartRot = Quaternion.LookRotation (Vector3.down, (enterExitTargetPos - this.areaCenter)*-1f);
    }

    /// <summary>
    /// Returns to DEFAULT once eased progress reaches 1, with the camera at the far pose.
    /// </summary>
    void handleExitAirport () {

        float progress = MathHelper.EaseInQ (AMCore.Instance.gameLayerManager.transitionProgression, 0.0f, 1.0f);

        this.doEnterExitAnimation (progress);

        if (progress >= 1.0f) {
            this.maxZoomReached = false;
            this.cameraMode = CameraMode.DEFAULT;
        }
    }

    /// <summary>
    /// Returns to DEFAULT only when eased progress reaches 0, the in-airport pose.
    /// </summary>
    void handleEnterAirport () {

        float progress = MathHelper.EaseInQ (AMCore.Instance.gameLayerManager.transitionProgression, 0.0f, 1.0f);

        this.doEnterExitAnimation (progress);

        if (progress <= 0.0f) {
            this.maxZoomReached = false;
            this.cameraMode = CameraMode.DEFAULT;
        }
    }

    /// <summary>
    /// Progress 0 gives the near pose and FOV 60; progress 1 gives the far pose and
    /// enterExitStartFOV. FOV passes progress through EaseInQ a second time.
    /// </summary>
    void doEnterExitAnimation (float progress) {

        Transform cameraTransform = mainCam.transform;
        cameraTransform.position = Vector3.Lerp (enterExitTargetPos, enterExitStartPos, progress);
        cameraTransform.rotation = Quaternion.Lerp (enterExitTargetRot, enterExitStartRot, progress);

        mainCam.fieldOfView = Mathf.Lerp (enterExitTargetFOV, enterExitStartFOV, MathHelper.EaseInQ (progress, 0.0f, 1.0f));
    }
}
