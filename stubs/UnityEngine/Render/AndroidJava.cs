// Stands in for UnityEngine.AndroidJavaObject and AndroidJavaClass. There is no Java VM here: each call is logged and
// answers default(T).
namespace UnityEngine
{
    public class AndroidJavaObject : System.IDisposable
    {
        protected readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Debug.Log("[AndroidJava] new " + className + " (no Java VM here)");
        }

        public void Call(string methodName, params object[] args) { Log("Call", methodName); }
        public T Call<T>(string methodName, params object[] args) { Log("Call", methodName); return default(T); }
        public T Get<T>(string fieldName) { Log("Get", fieldName); return default(T); }
        public void CallStatic(string methodName, params object[] args) { Log("CallStatic", methodName); }
        public T CallStatic<T>(string methodName, params object[] args) { Log("CallStatic", methodName); return default(T); }
        public T GetStatic<T>(string fieldName) { Log("GetStatic", fieldName); return default(T); }

        public void Dispose() { }

        void Log(string kind, string member) { Debug.Log("[AndroidJava] " + kind + " " + className + "." + member + " ignored (no Java VM here)"); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
