// Stands in for UnityEngine.AndroidJavaObject and AndroidJavaClass. There is no Java VM here: the static calls of the
// Java classes that a stand-in plays (JavaSide: the game's Gigya binding, its app-list plugin, UnityPlayer's activity) are
// answered by it; any other call is logged and answers default(T).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : System.IDisposable
    {
        static readonly Dictionary<string, Func<string, object[], object>> JavaSide = new Dictionary<string, Func<string, object[], object>>
        {
            { "com.unity3d.player.UnityPlayer", (member, args) => member == "currentActivity" ? new AndroidJavaObject("android.app.Activity") : null },
            { StandIn.GigyaFeed.JavaClass, StandIn.GigyaFeed.CallStatic },
            { StandIn.InstalledApps.JavaClass, StandIn.InstalledApps.CallStatic },
        };

        protected readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Debug.Log("[AndroidJava] new " + className + " (no Java VM here)");
        }

        public void Call(string methodName, params object[] args) { Log("Call", methodName); }
        public T Call<T>(string methodName, params object[] args) { Log("Call", methodName); return default(T); }
        public T Get<T>(string fieldName) { Log("Get", fieldName); return default(T); }
        public void CallStatic(string methodName, params object[] args) { CallStatic<object>(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Static<T>("CallStatic", methodName, args); }
        public T GetStatic<T>(string fieldName) { return Static<T>("GetStatic", fieldName, new object[0]); }

        public void Dispose() { }

        T Static<T>(string kind, string member, object[] args)
        {
            Func<string, object[], object> java;
            if (JavaSide.TryGetValue(className, out java)) return (T)java(member, args);
            Log(kind, member);
            return default(T);
        }

        void Log(string kind, string member) { Debug.Log("[AndroidJava] " + kind + " " + className + "." + member + " ignored (no Java VM here)"); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
