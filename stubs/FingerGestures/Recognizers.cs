// Stand-in for the FingerGestures library: the recognizer components (TapRecognizer, LongPressRecognizer,
// DragRecognizer, PinchRecognizer, TwistRecognizer). Each one reads UnityEngine.Input in its Update (touches, or the
// left mouse button as one finger when there are no touches) and raises its OnGesture event:
//  - tap: one finger down and up again within MaxDuration, moving no more than MoveTolerance pixels;
//  - long press: one finger held Duration seconds without moving more than MoveTolerance;
//  - drag: the fingers' centre moved more than MoveTolerance -> Started, then Updated on each move, Ended on lift
//    (a change in the number of fingers ends the drag);
//  - pinch: two fingers whose gap changed by MinDistance -> Started/Updated (Delta = change of gap), Ended on lift;
//  - twist: two fingers whose line turned by MinRotation degrees -> Started/Updated (DeltaRotation), Ended on lift.
using System;
using System.Collections.Generic;
using UnityEngine;

public delegate void GestureEventHandler<T>(T gesture) where T : Gesture;

public abstract class GestureRecognizer : MonoBehaviour
{
    protected void Update()
    {
        Step(ReadFingers());
    }

    internal abstract void Step(List<FingerGestures.Finger> fingers);

    /// <summary>The fingers down this frame: the touches still on the screen, else the left mouse button.</summary>
    internal static List<FingerGestures.Finger> ReadFingers()
    {
        var fingers = new List<FingerGestures.Finger>();
        int touches = Input.touchCount;
        if (touches > 0)
        {
            for (int i = 0; i < touches; i++)
            {
                Touch touch = Input.GetTouch(i);
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) continue;
                // Finger.StartPosition is never set here, so it stays at zero, while a
                // FingerGestures finger's StartPosition is where that finger first touched down.
                fingers.Add(new FingerGestures.Finger { Index = touch.fingerId, Position = touch.position });
            }
            fingers.Sort((a, b) => a.Index.CompareTo(b.Index));
        }
        else if (Input.GetMouseButton(0) || Input.GetMouseButtonDown(0))
        {
            Vector3 mouse = Input.mousePosition;
            fingers.Add(new FingerGestures.Finger { Index = 0, Position = new Vector2(mouse.x, mouse.y) });
        }
        return fingers;
    }

    internal static Vector2 Centre(List<FingerGestures.Finger> fingers)
    {
        float x = 0f, y = 0f;
        foreach (var f in fingers) { x += f.Position.x; y += f.Position.y; }
        return new Vector2(x / fingers.Count, y / fingers.Count);
    }

    internal static float Distance(Vector2 a, Vector2 b)
    {
        float dx = a.x - b.x, dy = a.y - b.y;
        return (float)Math.Sqrt(dx * dx + dy * dy);
    }

    internal static float Now { get { return Time.realtimeSinceStartup; } }
}

public abstract class GestureRecognizerTS<T> : GestureRecognizer where T : Gesture, new()
{
    public event GestureEventHandler<T> OnGesture;

    internal readonly T gesture = new T();

    internal void Raise(List<FingerGestures.Finger> fingers)
    {
        gesture.Recognizer = this;
        gesture.Fingers.Clear();
        gesture.Fingers.AddRange(fingers);
        var handler = OnGesture;
        if (handler != null) handler(gesture);
    }
}

public class TapRecognizer : GestureRecognizerTS<TapGesture>
{
    public float MaxDuration = 0.8f;
    public float MoveTolerance = 20f;

    private int lastCount;
    private bool tracking, failed;
    private List<FingerGestures.Finger> lastFingers;

    internal override void Step(List<FingerGestures.Finger> fingers)
    {
        int count = fingers.Count;
        if (!tracking)
        {
            if (lastCount == 0 && count == 1)
            {
                tracking = true;
                failed = false;
                gesture.StartTime = Now;
                gesture.StartPosition = gesture.Position = fingers[0].Position;
                lastFingers = fingers;
            }
        }
        else if (count == 0)
        {
            tracking = false;
            if (!failed && Now - gesture.StartTime <= MaxDuration) Raise(lastFingers);
        }
        else
        {
            if (count > 1 || Distance(fingers[0].Position, gesture.StartPosition) > MoveTolerance) failed = true;
            else { gesture.Position = fingers[0].Position; lastFingers = fingers; }
        }
        lastCount = count;
    }
}

public class LongPressRecognizer : GestureRecognizerTS<LongPressGesture>
{
    public float Duration = 1f;
    public float MoveTolerance = 20f;

    private int lastCount;
    private bool tracking, done;

    internal override void Step(List<FingerGestures.Finger> fingers)
    {
        int count = fingers.Count;
        if (count != 1) tracking = false;
        else if (!tracking)
        {
            if (lastCount == 0)
            {
                tracking = true;
                done = false;
                gesture.StartTime = Now;
                gesture.StartPosition = gesture.Position = fingers[0].Position;
            }
        }
        else if (!done)
        {
            if (Distance(fingers[0].Position, gesture.StartPosition) > MoveTolerance) done = true;
            else if (Now - gesture.StartTime >= Duration)
            {
                done = true;
                gesture.Position = fingers[0].Position;
                Raise(fingers);
            }
        }
        lastCount = count;
    }
}

public class DragRecognizer : GestureRecognizerTS<DragGesture>
{
    public float MoveTolerance = 10f;

    private int trackedCount;
    private bool active;
    private Vector2 lastPosition;
    private List<FingerGestures.Finger> lastFingers = new List<FingerGestures.Finger>();

    internal override void Step(List<FingerGestures.Finger> fingers)
    {
        if (fingers.Count != trackedCount)
        {
            if (active)
            {
                active = false;
                gesture.Phase = ContinuousGesturePhase.Ended;
                gesture.Position = lastPosition;
                gesture.DeltaMove = Vector2.zero;
                Raise(lastFingers);
            }
            trackedCount = fingers.Count;
            if (trackedCount > 0)
            {
                gesture.StartTime = Now;
                gesture.StartPosition = lastPosition = Centre(fingers);
            }
            lastFingers = fingers;
            return;
        }
        if (trackedCount == 0) return;

        Vector2 centre = Centre(fingers);
        if (!active)
        {
            if (Distance(centre, gesture.StartPosition) <= MoveTolerance) return;
            active = true;
            gesture.Phase = ContinuousGesturePhase.Started;
        }
        else
        {
            if (centre.x == lastPosition.x && centre.y == lastPosition.y) return;
            gesture.Phase = ContinuousGesturePhase.Updated;
        }
        gesture.Position = centre;
        gesture.DeltaMove = new Vector2(centre.x - lastPosition.x, centre.y - lastPosition.y);
        lastPosition = centre;
        lastFingers = fingers;
        Raise(fingers);
    }
}

public class PinchRecognizer : GestureRecognizerTS<PinchGesture>
{
    public float MinDistance = 5f;

    private bool tracking, active;
    private float startGap, lastGap;
    private List<FingerGestures.Finger> lastFingers;

    internal override void Step(List<FingerGestures.Finger> fingers)
    {
        if (fingers.Count != 2)
        {
            if (active)
            {
                gesture.Phase = ContinuousGesturePhase.Ended;
                gesture.Delta = 0f;
                Raise(lastFingers);
            }
            tracking = active = false;
            return;
        }
        float gap = Distance(fingers[0].Position, fingers[1].Position);
        gesture.Position = Centre(fingers);
        lastFingers = fingers;
        if (!tracking)
        {
            tracking = true;
            startGap = lastGap = gap;
            gesture.StartTime = Now;
            gesture.StartPosition = gesture.Position;
            return;
        }
        if (!active)
        {
            if (Math.Abs(gap - startGap) < MinDistance) return;
            active = true;
            gesture.Phase = ContinuousGesturePhase.Started;
        }
        else
        {
            if (gap == lastGap) return;
            gesture.Phase = ContinuousGesturePhase.Updated;
        }
        gesture.Delta = gap - lastGap;
        lastGap = gap;
        Raise(fingers);
    }
}

public class TwistRecognizer : GestureRecognizerTS<TwistGesture>
{
    public float MinRotation = 2f;

    private bool tracking, active;
    private float startAngle, lastAngle;
    private List<FingerGestures.Finger> lastFingers;

    internal override void Step(List<FingerGestures.Finger> fingers)
    {
        if (fingers.Count != 2)
        {
            if (active)
            {
                gesture.Phase = ContinuousGesturePhase.Ended;
                gesture.DeltaRotation = 0f;
                Raise(lastFingers);
            }
            tracking = active = false;
            return;
        }
        Vector2 a = fingers[0].Position, b = fingers[1].Position;
        float angle = (float)(Math.Atan2(b.y - a.y, b.x - a.x) * 180.0 / Math.PI);
        gesture.Position = Centre(fingers);
        lastFingers = fingers;
        if (!tracking)
        {
            tracking = true;
            startAngle = lastAngle = angle;
            gesture.StartTime = Now;
            gesture.StartPosition = gesture.Position;
            return;
        }
        if (!active)
        {
            if (Math.Abs(AngleStep(startAngle, angle)) < MinRotation) return;
            active = true;
            gesture.Phase = ContinuousGesturePhase.Started;
        }
        else
        {
            if (angle == lastAngle) return;
            gesture.Phase = ContinuousGesturePhase.Updated;
        }
        gesture.DeltaRotation = AngleStep(lastAngle, angle);
        lastAngle = angle;
        Raise(fingers);
    }

    /// <summary>Signed turn from one angle to another, in -180..180 degrees.</summary>
    private static float AngleStep(float from, float to)
    {
        float d = (to - from) % 360f;
        if (d > 180f) d -= 360f;
        if (d < -180f) d += 360f;
        return d;
    }
}
