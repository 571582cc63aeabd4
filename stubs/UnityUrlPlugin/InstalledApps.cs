// Stands in for the Java side of the game's Android plugin com.you.UnityUrlPlugin: getActivities answers the names of
// the apps installed on the device, one a line (the game's UnityUrlPlugin.cs reads them for its GPS-spoof check). The
// apps are the ones the start or a test installs; none at first, and none again after Host.Reset.
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    public static class InstalledApps
    {
        public const string JavaClass = "com.you.UnityUrlPlugin";

        static readonly List<string> apps = new List<string>();

        static InstalledApps()
        {
            Host.Resetting += apps.Clear;
        }

        public static void Install(string appName) { apps.Add(appName); }

        // AndroidJavaClass(JavaClass).CallStatic<string>("getActivities", activity).
        internal static object CallStatic(string method, object[] args)
        {
            return method == "getActivities" ? string.Join("\n", apps) : null;
        }
    }
}
