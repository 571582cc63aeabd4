// Stands in for UnityEngine.GameObject (Unity 5 engine API): a named object holding components (the first is always its
// Transform), with tag, layer, active state (SetActive runs OnEnable/OnDisable down the hierarchy), AddComponent
// (honours [RequireComponent], runs Awake/OnEnable on an active object), GetComponent(s)(InChildren), Find and
// FindGameObjectsWithTag over active objects, CreatePrimitive; plus PrimitiveType.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's GameObject: a component list that starts with the Transform made in the
    /// constructor, an active flag whose hierarchy state walks up the parents, component lookups
    /// that skip destroyed components, and searches over the engine's scene objects.
    /// </summary>
    public enum PrimitiveType { Sphere = 0, Capsule = 1, Cylinder = 2, Cube = 3, Plane = 4, Quad = 5 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_DontDestroyOnLoad;
        // A template that is not in the scene (a Resources prefab): never active in the hierarchy, never updated.
        internal bool m_IsAsset;
        string m_Name;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, null) { }

        public GameObject(string name, params Type[] components)
        {
            m_Name = name;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            Engine.RegisterGameObject(this);
            if (components != null)
                foreach (Type t in components) AddComponent(t);
        }

        internal override string GetNameInternal() { return m_Name; }
        internal override void SetNameInternal(string value) { m_Name = value; }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }

        /// <summary>
        /// Any string is accepted here, while Unity throws a UnityException when the tag is not
        /// defined in the Tag Manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept, while Unity accepts only layers 0 to 31 and logs an error for others.
        /// </summary>
        public int layer { get; set; }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public bool isStatic { get; set; }

        // The active scene; DontDestroyOnLoad objects are in their own scene; a Resources template in none.
        public SceneManagement.Scene scene
        {
            get
            {
                if (Engine.IsAsset(this)) return default(SceneManagement.Scene);
                return m_Transform.root.gameObject.m_DontDestroyOnLoad ? new SceneManagement.Scene("DontDestroyOnLoad", -1) : Engine.s_ActiveScene;
            }
        }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                Transform t = m_Transform;
                while (true)
                {
                    GameObject go = t.m_GameObject;
                    if (!go.m_ActiveSelf || go.m_Destroyed) return false;
                    if (t.m_Parent == null) return !go.m_IsAsset;
                    t = t.m_Parent;
                }
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed) return;
            bool before = activeInHierarchy;
            m_ActiveSelf = value;
            Engine.ActiveChanged(this, before);
        }

        // --- components ----------------------------------------------------------------------------------------

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType); }

        static bool Fits(Component c, Type type) { return !c.m_Destroyed && type.IsInstanceOfType(c); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components) if (Fits(c, type)) return c;
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component[] GetComponents(Type type) { return m_Components.Where(c => Fits(c, type)).ToArray(); }

        public T[] GetComponents<T>() { return m_Components.Where(c => Fits(c, typeof(T))).Cast<T>().ToArray(); }

        // Depth first over this object and its children; without includeInactive only objects active in the hierarchy.
        internal IEnumerable<Component> ComponentsInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            foreach (Component c in m_Components.ToArray()) if (Fits(c, type)) yield return c;
            foreach (Transform child in m_Transform.m_Children.ToArray())
                foreach (Component c in child.m_GameObject.ComponentsInChildren(type, includeInactive)) yield return c;
        }

        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            return ComponentsInChildren(type, includeInactive).FirstOrDefault();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            return ComponentsInChildren(type, includeInactive).ToArray();
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return ComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        // --- finding objects in the scene ------------------------------------------------------------------------

        // Active objects only; a name with '/' is a path whose last part is the object and the rest its parents.
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            string[] parts = name.Split('/');
            bool rooted = name.StartsWith("/");
            List<string> path = parts.Where(p => p.Length > 0).ToList();
            if (path.Count == 0) return null;
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (go.m_Name != path[path.Count - 1] || !go.activeInHierarchy) continue;
                Transform t = go.m_Transform;
                bool ok = true;
                for (int i = path.Count - 2; i >= 0 && ok; i--)
                {
                    t = t.m_Parent;
                    ok = t != null && t.m_GameObject.m_Name == path[i];
                }
                if (ok && rooted && t.m_Parent != null) ok = false;
                if (ok) return go;
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws
        /// a UnityException.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.SceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }

        // Adds the usual renderer, filter and collider by name (they are written beside this stand-in).
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject go = new GameObject(type.ToString());
            string collider = type == PrimitiveType.Sphere ? "SphereCollider"
                : type == PrimitiveType.Cube ? "BoxCollider"
                : type == PrimitiveType.Plane || type == PrimitiveType.Quad ? "MeshCollider" : "CapsuleCollider";
            foreach (string n in new[] { "MeshFilter", "MeshRenderer", collider })
            {
                // A component type missing from this assembly is silently skipped, unlike Unity,
                // which always adds the renderer, filter and collider.
                Type t = typeof(GameObject).Assembly.GetType("UnityEngine." + n);
                if (t != null) go.AddComponent(t);
            }
            return go;
        }
    }
}
