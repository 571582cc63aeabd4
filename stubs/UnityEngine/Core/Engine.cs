// Stands in for the Unity player loop and object registry (engine internals, no public API): the live objects,
// the lifecycle messages (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnGUI, OnDisable, OnDestroy,
// OnApplicationQuit/Pause/Focus) found by name through reflection as Unity does, coroutines, Invoke, deferred
// Destroy and scene loading. UnityEngine.StandIn.Host drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly List<WeakReference> s_Assets = new List<WeakReference>();
        static int s_AssetsPruneAt = 1024;

        // Scenes: builders in build order, requested loads, the active one.
        internal static readonly List<KeyValuePair<string, Action>> s_Scenes = new List<KeyValuePair<string, Action>>();
        static readonly List<KeyValuePair<int, AsyncOperation>> s_SceneLoads = new List<KeyValuePair<int, AsyncOperation>>();
        internal static Scene s_ActiveScene = new Scene("", -1);

        internal static bool s_QuitRequested, s_HasQuit;
        // While a scene builder runs, Awake/OnEnable wait until all its objects exist (as when Unity loads a scene).
        static bool s_BuildingScene;

        // Time, advanced by Frame.
        internal static float s_Time, s_DeltaTime, s_UnscaledDeltaTime, s_UnscaledTime, s_SmoothDeltaTime, s_TimeScale = 1f;
        internal static float s_FixedTime, s_FixedDeltaTime = 0.02f;
        internal static double s_Realtime;
        internal static int s_FrameCount;
        internal static readonly Stopwatch s_FrameClock = Stopwatch.StartNew();

        class InvokeEntry
        {
            public MonoBehaviour Target;
            public string Method;
            public float Time;
            public float Repeat;
            public bool Done;
        }

        // --- registry ----------------------------------------------------------------------------------------

        internal static void RegisterGameObject(GameObject go) { s_GameObjects.Add(go); }

        internal static void RegisterAsset(Object o)
        {
            s_Assets.Add(new WeakReference(o));
            if (s_Assets.Count >= s_AssetsPruneAt)
            {
                s_Assets.RemoveAll(w => !w.IsAlive || ((Object)w.Target).m_Destroyed);
                s_AssetsPruneAt = Math.Max(1024, s_Assets.Count * 2);
            }
        }

        internal static bool IsAsset(GameObject go)
        {
            Transform t = go.m_Transform;
            while (t.m_Parent != null) t = t.m_Parent;
            return t.m_GameObject.m_IsAsset;
        }

        // Live objects in the scene (templates of Resources left out).
        internal static IEnumerable<GameObject> SceneObjects()
        {
            for (int i = 0; i < s_GameObjects.Count; i++)
            {
                GameObject go = s_GameObjects[i];
                if (!go.m_Destroyed && !IsAsset(go)) yield return go;
            }
        }

        // FindObjectOfType(s): active scene objects; with all = true also inactive ones and the Resources templates.
        internal static IEnumerable<Object> FindObjects(Type type, bool all)
        {
            IEnumerable<GameObject> gos = all ? s_GameObjects.Where(g => !g.m_Destroyed).ToList()
                                              : SceneObjects().Where(g => g.activeInHierarchy).ToList();
            if (type == typeof(GameObject) || type == typeof(Object))
                foreach (GameObject go in gos) yield return go;
            if (type != typeof(GameObject))
                foreach (GameObject go in gos)
                    foreach (Component c in go.m_Components.ToArray())
                        if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
                foreach (WeakReference w in s_Assets.ToArray())
                {
                    Object o = w.Target as Object;
                    if (o != null && !o.m_Destroyed && type.IsInstanceOfType(o)) yield return o;
                }
        }

        internal static Object[] ToTypedArray(IEnumerable<Object> objects, Type type)
        {
            List<Object> list = objects.ToList();
            Array a = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), list.Count);
            for (int i = 0; i < list.Count; i++) a.SetValue(list[i], i);
            return (Object[])a;
        }

        // --- components and lifecycle --------------------------------------------------------------------------

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (go.m_Destroyed || type == null) return null;
            if (type == typeof(Transform)) return go.m_Transform;
            if (type == typeof(RectTransform))
            {
                if (!(go.m_Transform is RectTransform)) UseRectTransform(go);
                return go.m_Transform;
            }
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent: '" + type.Name + "' is not a component type that can be added.");
                return null;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && !req.IsAbstract && go.GetComponent(req) == null) AddComponent(go, req);
            Component c = CreateComponent(go, type);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && go.activeInHierarchy) Activate(mb);
            return c;
        }

        // Creates and attaches a component without running any message.
        internal static Component CreateComponent(GameObject go, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) s_Behaviours.Add(mb);
            return c;
        }

        // A UI object gets a RectTransform in place of its Transform, keeping its place in the hierarchy.
        internal static void UseRectTransform(GameObject go)
        {
            Transform old = go.m_Transform;
            RectTransform rt = new RectTransform();
            rt.m_GameObject = go;
            rt.m_Parent = old.m_Parent;
            rt.m_LocalPosition = old.m_LocalPosition;
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            rt.m_Children.AddRange(old.m_Children);
            foreach (Transform c in rt.m_Children) c.m_Parent = rt;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            go.m_Components[0] = rt;
            go.m_Transform = rt;
            old.m_Destroyed = true;
        }

        // The object became active in the hierarchy (or the behaviour was added to an active one).
        internal static void Activate(MonoBehaviour mb)
        {
            if (s_BuildingScene) return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                if (!mb.m_Filled) { mb.m_Filled = true; Placeholders.Fill(mb); }
                Send(mb, "Awake");
            }
            if (mb.m_Enabled && !mb.m_EnableSent && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
            {
                mb.m_EnableSent = true;
                Send(mb, "OnEnable");
            }
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_EnableSent) return;
            mb.m_EnableSent = false;
            Send(mb, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || !mb.m_Awoken || mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) return;
            if (mb.m_Enabled) Activate(mb);
            else Disable(mb);
        }

        // SetActive or SetParent changed (maybe) whether go is active in the hierarchy.
        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            if (now) { FillTree(go); ActivateTree(go); }
            else DeactivateTree(go);
        }

        // A loaded scene or prefab has the serialized fields of all its objects, active or not, before any Awake.
        static void FillTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.m_Filled && !mb.m_Destroyed) { mb.m_Filled = true; Placeholders.Fill(mb); }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) FillTree(child.m_GameObject);
        }

        static void ActivateTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.m_Destroyed) Activate(mb);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                if (child.m_GameObject.activeInHierarchy) ActivateTree(child.m_GameObject);
        }

        static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null) continue;
                Disable(mb);
                StopCoroutines(mb, co => true);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                if (child.m_GameObject.m_ActiveSelf) DeactivateTree(child.m_GameObject);
        }

        // --- calling messages by name ----------------------------------------------------------------------------

        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            Dictionary<string, MethodInfo> cache;
            if (!s_Methods.TryGetValue(type, out cache)) s_Methods[type] = cache = new Dictionary<string, MethodInfo>();
            string key = name + "/" + argCount;
            MethodInfo found;
            if (cache.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argCount) { found = m; break; }
            cache[key] = found;
            return found;
        }

        // Calls the message if the behaviour's class has it; an exception is logged and the loop goes on.
        internal static object Send(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
            if (m == null) return null;
            try
            {
                return m.Invoke(mb, args.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, mb);
            }
            catch (Exception e)
            {
                Debug.LogException(e, mb);
            }
            return null;
        }

        internal static IEnumerator CallForEnumerator(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, value == null ? 0 : 1) ?? FindMethod(mb.GetType(), name, 1);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + name + "' couldn't be started!");
                return null;
            }
            object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
            try { return m.Invoke(mb, args) as IEnumerator; }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, mb); }
            return null;
        }

        // --- coroutines --------------------------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { m_Owner = mb, m_Routine = routine, m_MethodName = methodName };
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }

        // Runs the coroutine to its next yield and notes what it waits for.
        static void Step(Coroutine co)
        {
            while (!co.m_Done)
            {
                bool more;
                try { more = co.m_Routine.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e, co.m_Owner);
                    more = false;
                }
                if (co.m_Done) return;
                if (!more) { Finish(co); return; }
                object y = co.m_Routine.Current;
                co.m_Wait = y;
                co.m_WaitFrame = s_FrameCount;
                co.m_WaitingFor = null;
                if (y is WaitForSeconds) co.m_WaitUntil = s_Time + ((WaitForSeconds)y).m_Seconds;
                Coroutine child = y as Coroutine;
                if (child == null && y is IEnumerator) child = StartCoroutine(co.m_Owner, (IEnumerator)y, null);
                if (child != null)
                {
                    if (child.m_Done) continue;
                    co.m_WaitingFor = child;
                    child.m_Waiters.Add(co);
                }
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            foreach (Coroutine w in co.m_Waiters.ToArray())
                if (!w.m_Done && w.m_WaitingFor == co)
                {
                    w.m_WaitingFor = null;
                    Step(w);
                }
            co.m_Waiters.Clear();
        }

        internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done || co.m_Owner != (object)mb || !which(co)) continue;
                co.m_Done = true;
                // Waiters of other behaviours go on at the next frame.
                foreach (Coroutine w in co.m_Waiters)
                    if (w.m_WaitingFor == co) { w.m_WaitingFor = null; w.m_Wait = null; }
                co.m_Waiters.Clear();
            }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            if (co.m_Done || co.m_WaitingFor != null) return false;
            if (co.m_Wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (s_FrameCount <= co.m_WaitFrame) return false;
            if (co.m_Wait is WaitForSeconds) return s_Time >= co.m_WaitUntil;
            if (co.m_Wait is AsyncOperation) return ((AsyncOperation)co.m_Wait).m_IsDone;
            return true;
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
                if (Ready(co, endOfFrame)) Step(co);
        }

        // --- Invoke --------------------------------------------------------------------------------------------

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            s_Invokes.Add(new InvokeEntry { Target = mb, Method = method, Time = s_Time + time, Repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            foreach (InvokeEntry e in s_Invokes)
                if (e.Target == (object)mb && (method == null || e.Method == method)) e.Done = true;
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (e.Done || e.Target.m_Destroyed) { e.Done = true; continue; }
                if (s_Time < e.Time) continue;
                if (e.Repeat > 0f) e.Time += e.Repeat;
                else e.Done = true;
                if (FindMethod(e.Target.GetType(), e.Method, 0) == null)
                {
                    Debug.LogError("Trying to Invoke method: " + e.Target.GetType().Name + "." + e.Method + " couldn't be called.");
                    e.Done = true;
                }
                else Send(e.Target, e.Method);
            }
            s_Invokes.RemoveAll(e => e.Done);
        }

        // --- destroying --------------------------------------------------------------------------------------

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (!obj.m_Destroyed) s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, s_Time + t));
        }

        static void RunPendingDestroys()
        {
            if (s_PendingDestroy.Count == 0) return;
            List<KeyValuePair<Object, float>> due = s_PendingDestroy.Where(p => p.Value <= s_Time).ToList();
            s_PendingDestroy.RemoveAll(p => p.Value <= s_Time);
            foreach (KeyValuePair<Object, float> p in due) DestroyNow(p.Key);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject) DestroyGameObject((GameObject)obj);
            else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
            else if (obj is Component) DestroyComponent((Component)obj);
            else obj.m_Destroyed = true;
        }

        static void Subtree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform c in go.m_Transform.m_Children) Subtree(c.m_GameObject, into);
        }

        static void DestroyGameObject(GameObject go)
        {
            List<GameObject> all = new List<GameObject>();
            Subtree(go, all);
            if (go.activeInHierarchy) DeactivateTree(go);
            foreach (GameObject g in all)
                foreach (Component c in g.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && mb.m_Awoken && !mb.m_Destroyed) Send(mb, "OnDestroy");
                }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null) { StopCoroutines(mb, co => true); CancelInvoke(mb, null); }
                    c.m_Destroyed = true;
                }
                g.m_Destroyed = true;
            }
            Transform p = go.m_Transform.m_Parent;
            if (p != null) p.m_Children.Remove(go.m_Transform);
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                Disable(mb);
                if (mb.m_Awoken) Send(mb, "OnDestroy");
                StopCoroutines(mb, co => true);
                CancelInvoke(mb, null);
            }
            c.m_GameObject.m_Components.Remove(c);
            c.m_Destroyed = true;
        }

        // --- scenes ------------------------------------------------------------------------------------------

        internal static int SceneIndex(string name) { return s_Scenes.FindIndex(s => s.Key == name); }

        internal static AsyncOperation RequestSceneLoad(int index, string what)
        {
            if (index < 0 || index >= s_Scenes.Count)
            {
                Debug.LogError("Scene '" + what + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            AsyncOperation op = new AsyncOperation();
            s_SceneLoads.Add(new KeyValuePair<int, AsyncOperation>(index, op));
            return op;
        }

        static void RunSceneLoads()
        {
            while (s_SceneLoads.Count > 0)
            {
                KeyValuePair<int, AsyncOperation> load = s_SceneLoads[0];
                if (!load.Value.allowSceneActivation) { load.Value.m_Progress = 0.9f; return; }
                s_SceneLoads.RemoveAt(0);
                LoadSceneNow(load.Key);
                load.Value.m_Progress = 1f;
                load.Value.m_IsDone = true;
            }
        }

        // Destroys the current scene's objects but those kept by DontDestroyOnLoad, then builds the scene.
        internal static void LoadSceneNow(int index)
        {
            foreach (GameObject go in SceneObjects().ToList())
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_DontDestroyOnLoad) DestroyNow(go);
            s_ActiveScene = new Scene(s_Scenes[index].Key, index);
            s_BuildingScene = true;
            try { s_Scenes[index].Value(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { s_BuildingScene = false; }
            foreach (GameObject go in SceneObjects().ToList())
                if (go.m_Transform.m_Parent == null && go.activeInHierarchy) { FillTree(go); ActivateTree(go); }
        }

        // --- the player loop -----------------------------------------------------------------------------------

        static bool Runs(MonoBehaviour mb) { return !mb.m_Destroyed && mb.m_Enabled && mb.m_GameObject.activeInHierarchy; }

        static void CallStart(MonoBehaviour mb)
        {
            mb.m_Started = true;
            IEnumerator routine = Send(mb, "Start") as IEnumerator;
            if (routine != null) StartCoroutine(mb, routine, "Start");
        }

        static void Each(string message, bool needsStart)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (!Runs(mb) || FindMethod(mb.GetType(), message, 0) == null) continue;
                if (needsStart && !mb.m_Started) CallStart(mb);
                if (Runs(mb)) Send(mb, message);
            }
        }

        internal static void Frame(float deltaTime)
        {
            if (deltaTime < 0f) deltaTime = 0f;
            s_FrameCount++;
            s_UnscaledDeltaTime = deltaTime;
            s_UnscaledTime += deltaTime;
            s_DeltaTime = deltaTime * s_TimeScale;
            s_Time += s_DeltaTime;
            s_SmoothDeltaTime = s_FrameCount == 1 ? s_DeltaTime : s_SmoothDeltaTime + (s_DeltaTime - s_SmoothDeltaTime) * 0.2f;
            s_Realtime += deltaTime;
            s_FrameClock.Restart();

            RunSceneLoads();

            // Start for every behaviour that will run this frame, also those created by another's Start.
            for (int pass = 0; pass < 10; pass++)
            {
                MonoBehaviour[] starting = s_Behaviours.Where(mb => !mb.m_Started && Runs(mb)).ToArray();
                if (starting.Length == 0) break;
                foreach (MonoBehaviour mb in starting) if (!mb.m_Started && Runs(mb)) CallStart(mb);
            }

            // Unity caps Time.deltaTime itself at Time.maximumDeltaTime, a third of a second by
            // default; here deltaTime and time take the frame's full length and only the
            // FixedUpdate catch-up is cut, at a fixed 0.3333 s. A 1 s frame thus gives deltaTime 1
            // but at most 16 FixedUpdates, since 16 × 0.02 = 0.32 fits under 0.3333 and 17 × 0.02
            // = 0.34 does not.
            if (s_Time - s_FixedTime > 0.3333f) s_FixedTime = s_Time - 0.3333f;
            while (s_FixedTime + s_FixedDeltaTime <= s_Time)
            {
                s_FixedTime += s_FixedDeltaTime;
                Each("FixedUpdate", true);
            }

            Each("Update", true);
            RunInvokes();
            ResumeCoroutines(false);
            RaiseFrameUpdate();
            Each("LateUpdate", true);
            RunPendingDestroys();
            // OnGUI is sent at most once per frame, and only when the host turns it on, where
            // Unity sends it several times a frame, once per GUI event such as layout and repaint.
            if (StandIn.Host.CallOnGUI) Each("OnGUI", false);
            ResumeCoroutines(true);
            RunPendingDestroys();
            StandIn.InputFeed.EndFrame();
            if (s_QuitRequested && !s_HasQuit) Quit();

            s_Behaviours.RemoveAll(mb => mb.m_Destroyed);
            s_Coroutines.RemoveAll(co => co.m_Done);
            s_GameObjects.RemoveAll(go => go.m_Destroyed);
        }

        static void RaiseFrameUpdate()
        {
            Action handlers = StandIn.Host.FrameUpdateHandlers;
            if (handlers == null) return;
            foreach (Action a in handlers.GetInvocationList())
            {
                try { a(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        // Sends a message with an argument to every behaviour awake in the scene.
        internal static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (mb.m_Awoken && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) Send(mb, message, args);
        }

        internal static void Quit()
        {
            s_QuitRequested = true;
            if (s_HasQuit) return;
            s_HasQuit = true;
            Broadcast("OnApplicationQuit");
        }

        // Forgets every object and all loop state (configuration set through Host stays).
        internal static void Reset()
        {
            foreach (GameObject go in s_GameObjects)
            {
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
                go.m_Destroyed = true;
            }
            foreach (WeakReference w in s_Assets) { Object o = w.Target as Object; if (o != null) o.m_Destroyed = true; }
            s_GameObjects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_PendingDestroy.Clear();
            s_Assets.Clear();
            s_SceneLoads.Clear();
            s_ActiveScene = new Scene("", -1);
            s_QuitRequested = s_HasQuit = s_BuildingScene = false;
            s_Time = s_DeltaTime = s_UnscaledDeltaTime = s_UnscaledTime = s_SmoothDeltaTime = s_FixedTime = 0f;
            s_TimeScale = 1f;
            s_FixedDeltaTime = 0.02f;
            s_Realtime = 0;
            s_FrameCount = 0;
            s_FrameClock.Restart();
            Application.s_TargetFrameRate = -1;
            Resources.s_Cache.Clear();
            PlayerPrefs.s_LoadedFrom = null;
        }
    }
}
