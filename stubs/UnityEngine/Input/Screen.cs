// Stands in for UnityEngine.Screen, Resolution, ScreenOrientation and SleepTimeout (Unity 5 engine API).
// The screen is what the start or a test sets through UnityEngine.StandIn.InputFeed.SetScreen (default 1280x720, 300 dpi).
using System;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString() { return string.Format("{0} x {1} @ {2}Hz", width, height, refreshRate); }
    }

    public enum ScreenOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        Landscape = 3,
        LandscapeRight = 4,
        AutoRotation = 5
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public sealed class Screen
    {
        internal static int s_Width = 1280;
        internal static int s_Height = 720;
        internal static float s_Dpi = 300f;
        internal static Resolution s_Display = new Resolution { width = 1280, height = 720, refreshRate = 60 };

        public static int width { get { return s_Width; } }
        public static int height { get { return s_Height; } }
        public static float dpi { get { return s_Dpi; } }

        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

        /// <summary>The display's own resolution (SetResolution changes the game's width and height, not this).</summary>
        public static Resolution currentResolution { get { return s_Display; } }

        public static Resolution[] resolutions { get { return new[] { s_Display }; } }

        public static bool fullScreen { get; set; } = true;

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        /// <summary>
        /// Width and height change at once in this stub, unlike Unity, which applies a resolution
        /// switch only when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            s_Width = width;
            s_Height = height;
            fullScreen = fullscreen;
        }

        /// <summary>
        /// preferredRefreshRate is ignored in this stub, whereas Unity uses it as the refresh rate
        /// to switch to.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            SetResolution(width, height, fullscreen);
        }
    }
}
