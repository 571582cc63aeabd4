// Stand-in for the FingerGestures library: the gesture classes the recognizers hand to their OnGesture listeners
// (TapGesture, LongPressGesture, DragGesture, PinchGesture, TwistGesture), their phase enum and the finger list.
using System.Collections.Generic;
using UnityEngine;

public enum ContinuousGesturePhase
{
    None,
    Started,
    Updated,
    Ended
}

public static class FingerGestures
{
    /// <summary>One finger (a touch, or the left mouse button) that is down.</summary>
    public class Finger
    {
        public int Index;
        public Vector2 Position;
        public Vector2 StartPosition;
    }

    public class FingerList : List<Finger>
    {
    }
}

public abstract class Gesture
{
    /// <summary>Where the gesture is now (the centre of its fingers).</summary>
    public Vector2 Position;
    /// <summary>Where the gesture began.</summary>
    public Vector2 StartPosition;
    /// <summary>The fingers taking part.</summary>
    public FingerGestures.FingerList Fingers = new FingerGestures.FingerList();
    public GestureRecognizer Recognizer;
    public float StartTime;

    public float ElapsedTime { get { return Time.realtimeSinceStartup - StartTime; } }

    public override string ToString()
    {
        return GetType().Name + " at " + Position + " (" + Fingers.Count + " finger(s))";
    }
}

public abstract class ContinuousGesture : Gesture
{
    public ContinuousGesturePhase Phase;
}

public class TapGesture : Gesture
{
}

public class LongPressGesture : Gesture
{
}

public class DragGesture : ContinuousGesture
{
    /// <summary>Movement since the previous event of this drag, in pixels.</summary>
    public Vector2 DeltaMove;
}

public class PinchGesture : ContinuousGesture
{
    /// <summary>Change of the gap between the two fingers since the previous event, in pixels (positive = apart).</summary>
    public float Delta;
}

public class TwistGesture : ContinuousGesture
{
    /// <summary>Turn of the line between the two fingers since the previous event, in degrees (positive = counter-clockwise on screen).</summary>
    public float DeltaRotation;
}
