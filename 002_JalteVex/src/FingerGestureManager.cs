/*
 * A persistent singleton that hooks the drag, pinch, twist, tap and long-press recognizers on its
 * own GameObject and re-exposes each one as a public delegate for game code. Awake keeps the first
 * instance across scene loads and destroys later copies, so only the kept instance subscribes to
 * its recognizers. Drags with more than one finger and taps over a UI element are filtered out
 * before forwarding. The other gestures pass straight through to any subscribers.
 */
using BRAROZA;
using UnityEngine;
using UnityEngine.EventSystems;

public class FingerGestureManager : MonoBehaviour {

    //====================================================================================================================//

    private static FingerGestureManager _instance;
    private GameObject myGameObject;
    private DragRecognizer dragRecognizer;
    private PinchRecognizer pinchRecognizer;
    private TwistRecognizer twistRecognizer;
    private TapRecognizer tapRecognizer;
    private LongPressRecognizer longPressRecognizer;

    public delegate void DragGestureEvent(DragGesture gesture);

    public delegate void PinchGestureEvent(PinchGesture gesture);

    public delegate void TwistGestureEvent(TwistGesture gesture);

    public delegate void TapGestureEvent(TapGesture gesture);

    public delegate void LongPressGestureEvent(LongPressGesture gesture);

    public DragGestureEvent OnDrag;

    public PinchGestureEvent OnPinch;

    public TwistGestureEvent OnTwist;

    public TapGestureEvent OnTap;

    public LongPressGestureEvent OnLongPress;

    //====================================================================================================================//

    public static FingerGestureManager Instance {
        get {
            // Returns null until the first instance's Awake has run, so callers that read it early
            // must handle that.
            return _instance;
        }
    }

    //====================================================================================================================//

    private void Awake() {
        // A second manager loaded with a later scene destroys its whole GameObject, so the
        // recognizers on that object are never wired up.
        if(_instance != null && _instance != this) {
            Destroy(gameObject);
        }
        else {
            _instance = this;
            DontDestroyOnLoad(gameObject);

            Init();
        }
    }

    //====================================================================================================================//

    private void Init() {
        myGameObject = gameObject;
        // All five recognizers are expected on this same GameObject. If one is missing,
        // GetComponent returns null and the subscription below throws.
        dragRecognizer = myGameObject.GetComponent<DragRecognizer>();
        pinchRecognizer = myGameObject.GetComponent<PinchRecognizer>();
        twistRecognizer = myGameObject.GetComponent<TwistRecognizer>();
        tapRecognizer = myGameObject.GetComponent<TapRecognizer>();
        longPressRecognizer = myGameObject.GetComponent<LongPressRecognizer>();

        dragRecognizer.OnGesture += dragOnGesture;
        pinchRecognizer.OnGesture += pinchOnGesture;
        twistRecognizer.OnGesture += twistOnGesture;
        tapRecognizer.OnGesture += tapOnGesture;
        longPressRecognizer.OnGesture += longOnGesture;
    }

    //====================================================================================================================//

    private void dragOnGesture(DragGesture gesture) {
        // Only single-finger drags are forwarded; e.g. a two-finger drag has Fingers.Count 2 and
        // is dropped here.
        if (gesture.Fingers.Count > 1) return;
        if(OnDrag != null) {
            OnDrag(gesture);
        }
    }


    //====================================================================================================================//

    private void pinchOnGesture(PinchGesture gesture) {
        if (OnPinch != null) {
            OnPinch(gesture);
        }
    }

    //====================================================================================================================//

    private void twistOnGesture(TwistGesture gesture) {
        if (OnTwist != null) {
            OnTwist(gesture);
        }
    }

    //====================================================================================================================//

    private void tapOnGesture(TapGesture gesture) {
        // Taps over a UI element known to the current EventSystem are not forwarded, which leaves
        // them to the UI alone.
        if (EventSystem.current.IsPointerOverGameObject()) return;
        if (OnTap != null) {
            OnTap(gesture);
        }
    }

    //====================================================================================================================//

    private void longOnGesture(LongPressGesture gesture) {
        // Long presses are logged and then forwarded to OnLongPress listeners.
        Log.Do(DebugPriority.Low, "longOnGesture: " + gesture, null);
        if (OnLongPress != null) {
            OnLongPress(gesture);
        }
    }
}
