// Stands in for UnityEngine.Input, Touch, TouchPhase, LocationService, LocationInfo and LocationServiceStatus
// (Unity 5 engine API). Everything answers from what UnityEngine.StandIn.InputFeed was fed; the "Down"/"Up" states
// and touch phases Began/Ended last one frame (InputFeed.EndFrame, called by the player loop, ends them).
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum LocationServiceStatus
    {
        Stopped = 0,
        Initializing = 1,
        Running = 2,
        Failed = 3
    }

    public struct LocationInfo
    {
        public float latitude { get; internal set; }
        public float longitude { get; internal set; }
        public float altitude { get; internal set; }
        public float horizontalAccuracy { get; internal set; }
        public float verticalAccuracy { get; internal set; }
        /// <summary>Seconds since 1970-01-01 UTC when the location was fed.</summary>
        public double timestamp { get; internal set; }
    }

    /// <summary>The device's location service: Start turns it on (Running once a location is fed, Failed when the
    /// user has it switched off), Stop turns it off.</summary>
    public class LocationService
    {
        internal bool m_EnabledByUser;
        internal bool m_HasFix;
        internal LocationServiceStatus m_Status = LocationServiceStatus.Stopped;
        internal LocationInfo m_Data;

        public bool isEnabledByUser { get { return m_EnabledByUser; } }
        public LocationServiceStatus status { get { return m_Status; } }
        public LocationInfo lastData { get { return m_Data; } }

        public void Start() { Start(10f, 10f); }
        public void Start(float desiredAccuracyInMeters) { Start(desiredAccuracyInMeters, 10f); }

        public void Start(float desiredAccuracyInMeters, float updateDistanceInMeters)
        {
            if (!m_EnabledByUser) m_Status = LocationServiceStatus.Failed;
            else m_Status = m_HasFix ? LocationServiceStatus.Running : LocationServiceStatus.Initializing;
        }

        public void Stop() { m_Status = LocationServiceStatus.Stopped; }
    }

    public sealed class Input
    {
        static readonly LocationService s_Location = new LocationService();

        public static LocationService location { get { return s_Location; } }

        public static bool multiTouchEnabled { get; set; } = true;

        /// <summary>When on (as on a device), the first touch also drives mouse button 0 and the mouse position.</summary>
        public static bool simulateMouseWithTouches { get; set; } = true;

        public static Vector3 mousePosition { get { return InputFeed.s_MousePosition; } }

        public static bool GetMouseButton(int button) { return InputFeed.s_MouseHeld[button]; }
        public static bool GetMouseButtonDown(int button) { return InputFeed.s_MouseDown[button]; }
        public static bool GetMouseButtonUp(int button) { return InputFeed.s_MouseUp[button]; }

        public static bool GetKey(KeyCode key) { return InputFeed.s_KeysHeld.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return InputFeed.s_KeysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return InputFeed.s_KeysUp.Contains(key); }

        public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(KeyFromName(name)); }

        /// <summary>Any key or mouse button held.</summary>
        public static bool anyKey
        {
            get
            {
                return InputFeed.s_KeysHeld.Count > 0 || InputFeed.s_MouseHeld[0] || InputFeed.s_MouseHeld[1] || InputFeed.s_MouseHeld[2];
            }
        }

        public static int touchCount { get { return InputFeed.s_Touches.Count; } }

        public static Touch[] touches { get { return InputFeed.s_Touches.ToArray(); } }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= InputFeed.s_Touches.Count)
                throw new ArgumentException("Index out of bounds.");
            return InputFeed.s_Touches[index];
        }

        public static Vector3 acceleration { get { return InputFeed.s_Acceleration; } }

        // Unity's key names: "a".."z", "0".."9", "space", "return", "escape", "backspace", "tab", "delete",
        // "up"/"down"/"left"/"right", "f1".."f12", "left shift", "right shift", "left ctrl", "right ctrl",
        // "left alt", "right alt", "mouse 0".."mouse 2".
        static Dictionary<string, KeyCode> s_Names;

        static KeyCode KeyFromName(string name)
        {
            if (s_Names == null)
            {
                var d = new Dictionary<string, KeyCode>();
                for (KeyCode k = KeyCode.A; k <= KeyCode.Z; k++) d[((char)k).ToString()] = k;
                for (KeyCode k = KeyCode.Alpha0; k <= KeyCode.Alpha9; k++) d[((char)k).ToString()] = k;
                for (int i = 1; i <= 12; i++) d["f" + i] = KeyCode.F1 + (i - 1);
                d["space"] = KeyCode.Space; d["return"] = KeyCode.Return; d["escape"] = KeyCode.Escape;
                d["backspace"] = KeyCode.Backspace; d["tab"] = KeyCode.Tab; d["delete"] = KeyCode.Delete;
                d["up"] = KeyCode.UpArrow; d["down"] = KeyCode.DownArrow; d["left"] = KeyCode.LeftArrow; d["right"] = KeyCode.RightArrow;
                d["left shift"] = KeyCode.LeftShift; d["right shift"] = KeyCode.RightShift;
                d["left ctrl"] = KeyCode.LeftControl; d["right ctrl"] = KeyCode.RightControl;
                d["left alt"] = KeyCode.LeftAlt; d["right alt"] = KeyCode.RightAlt;
                d["mouse 0"] = KeyCode.Mouse0; d["mouse 1"] = KeyCode.Mouse1; d["mouse 2"] = KeyCode.Mouse2;
                s_Names = d;
            }
            KeyCode key;
            if (name == null || !s_Names.TryGetValue(name, out key))
                throw new ArgumentException("Input Key named: " + name + " is unknown");
            return key;
        }
    }
}
