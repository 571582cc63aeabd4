// Stand-in host API (no Unity counterpart): how the start or a test feeds the device's input to UnityEngine.Input
// and UnityEngine.Screen: taps/touches, the mouse, keys, tilt, location, the screen size and clicks on OnGUI buttons.
// The player loop calls EndFrame once at the end of each frame, so "Down"/"Up" states and touch phases
// Began/Moved/Ended last exactly one frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    public static class InputFeed
    {
        internal static Vector3 s_MousePosition;
        internal static readonly bool[] s_MouseHeld = new bool[3];
        internal static readonly bool[] s_MouseDown = new bool[3];
        internal static readonly bool[] s_MouseUp = new bool[3];
        internal static readonly HashSet<KeyCode> s_KeysHeld = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> s_KeysUp = new HashSet<KeyCode>();
        internal static readonly List<Touch> s_Touches = new List<Touch>();
        internal static Vector3 s_Acceleration = new Vector3(0f, 0f, -1f);

        // --- screen ------------------------------------------------------------------------------------------

        /// <summary>Sets the screen (and display) size in pixels.</summary>
        public static void SetScreen(int width, int height)
        {
            Screen.s_Width = width;
            Screen.s_Height = height;
            Screen.s_Display = new Resolution { width = width, height = height, refreshRate = Screen.s_Display.refreshRate };
        }

        public static void SetScreen(int width, int height, float dpi)
        {
            SetScreen(width, height);
            Screen.s_Dpi = dpi;
        }

        // --- mouse ---------------------------------------------------------------------------------------------

        /// <summary>Moves the mouse to pos (pixels, origin bottom left) and holds or releases the left button.</summary>
        public static void SetMouse(Vector2 position, bool down)
        {
            s_MousePosition = new Vector3(position.x, position.y, 0f);
            SetMouseButton(0, down);
        }

        public static void SetMousePosition(Vector2 position)
        {
            s_MousePosition = new Vector3(position.x, position.y, 0f);
        }

        /// <summary>Holds or releases a mouse button (0 left, 1 right, 2 middle); a change is seen as Down/Up this frame.</summary>
        public static void SetMouseButton(int button, bool down)
        {
            if (down && !s_MouseHeld[button]) s_MouseDown[button] = true;
            if (!down && s_MouseHeld[button]) s_MouseUp[button] = true;
            s_MouseHeld[button] = down;
        }

        // --- touches -------------------------------------------------------------------------------------------

        /// <summary>The touches of this frame. After EndFrame, Began and Moved touches go on as Stationary (no delta)
        /// and Ended/Canceled ones are gone. With Input.simulateMouseWithTouches, the first touch drives mouse
        /// button 0.</summary>
        public static void SetTouches(params Touch[] touches)
        {
            s_Touches.Clear();
            if (touches != null) s_Touches.AddRange(touches);
            if (Input.simulateMouseWithTouches && s_Touches.Count > 0)
            {
                Touch t = s_Touches[0];
                SetMouse(t.position, t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled);
            }
        }

        /// <summary>One touch: a shorthand for SetTouches(new Touch { ... }).</summary>
        public static void SetTouch(int fingerId, Vector2 position, TouchPhase phase, Vector2 deltaPosition)
        {
            SetTouches(new Touch { fingerId = fingerId, position = position, phase = phase, deltaPosition = deltaPosition, tapCount = 1, deltaTime = Time.deltaTime });
        }

        // --- keys ----------------------------------------------------------------------------------------------

        public static void PressKey(KeyCode key)
        {
            if (s_KeysHeld.Add(key)) s_KeysDown.Add(key);
        }

        public static void ReleaseKey(KeyCode key)
        {
            if (s_KeysHeld.Remove(key)) s_KeysUp.Add(key);
        }

        // --- tilt and location ---------------------------------------------------------------------------------

        /// <summary>The accelerometer reading in g (a device lying flat, face up, reads (0, 0, -1)).</summary>
        public static void SetAcceleration(Vector3 acceleration)
        {
            s_Acceleration = acceleration;
        }

        /// <summary>A location fix; the user's location setting is then on, and a started service is Running.</summary>
        public static void SetLocation(float latitude, float longitude, float altitude = 0f)
        {
            LocationService s = Input.location;
            s.m_EnabledByUser = true;
            s.m_HasFix = true;
            s.m_Data = new LocationInfo
            {
                latitude = latitude,
                longitude = longitude,
                altitude = altitude,
                horizontalAccuracy = 10f,
                verticalAccuracy = 10f,
                timestamp = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds
            };
            if (s.m_Status == LocationServiceStatus.Initializing) s.m_Status = LocationServiceStatus.Running;
        }

        /// <summary>Whether the user lets apps use the location (off by default: Start then fails).</summary>
        public static void SetLocationEnabled(bool enabledByUser)
        {
            Input.location.m_EnabledByUser = enabledByUser;
        }

        /// <summary>Forces the location service's status (e.g. Failed while it runs).</summary>
        public static void SetLocationStatus(LocationServiceStatus status)
        {
            Input.location.m_Status = status;
        }

        // --- OnGUI buttons -------------------------------------------------------------------------------------

        static readonly List<string> s_GUIClicks = new List<string>();

        /// <summary>A click, in this frame's OnGUI, on the first button (GUI/GUILayout.Button) whose text begins with text.</summary>
        public static void ClickGUIButton(string text) { s_GUIClicks.Add(text); }

        internal static bool TakeGUIClick(string text)
        {
            int i = s_GUIClicks.FindIndex(t => text != null && text.StartsWith(t, StringComparison.Ordinal));
            if (i < 0) return false;
            s_GUIClicks.RemoveAt(i);
            return true;
        }

        // --- frame ---------------------------------------------------------------------------------------------

        /// <summary>Ends the frame's one-frame states. The player loop calls this once at the end of every frame.</summary>
        public static void EndFrame()
        {
            for (int i = 0; i < 3; i++) { s_MouseDown[i] = false; s_MouseUp[i] = false; }
            s_KeysDown.Clear();
            s_KeysUp.Clear();
            s_GUIClicks.Clear();
            for (int i = s_Touches.Count - 1; i >= 0; i--)
            {
                Touch t = s_Touches[i];
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
                {
                    s_Touches.RemoveAt(i);
                    continue;
                }
                t.phase = TouchPhase.Stationary;
                t.deltaPosition = Vector2.zero;
                s_Touches[i] = t;
            }
            Camera.SampleVelocities();
        }

        /// <summary>Back to no input: nothing held, no touches, flat tilt, location off; the screen back to the display's
        /// own size (the display, a device answer, stays).</summary>
        public static void Reset()
        {
            s_MousePosition = Vector3.zero;
            for (int i = 0; i < 3; i++) { s_MouseHeld[i] = false; s_MouseDown[i] = false; s_MouseUp[i] = false; }
            s_KeysHeld.Clear();
            s_KeysDown.Clear();
            s_KeysUp.Clear();
            s_Touches.Clear();
            s_Acceleration = new Vector3(0f, 0f, -1f);
            LocationService s = Input.location;
            s.m_EnabledByUser = false;
            s.m_HasFix = false;
            s.m_Status = LocationServiceStatus.Stopped;
            s.m_Data = new LocationInfo();
            s_GUIClicks.Clear();
            SetScreen(Screen.s_Display.width, Screen.s_Display.height, Screen.s_Dpi);
        }
    }
}
