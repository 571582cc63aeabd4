// Stands in for Unity's serialization (engine internals, no public API). Two jobs:
// - Placeholders: a scene or prefab arrives with its inspector references set; the stand-in has no assets, so before a
//   game MonoBehaviour's Awake every serialized field that is still null gets what Unity's loader would give: an empty
//   string/array/list, a new [Serializable] data object, and for an object reference a blank placeholder (an engine
//   component or GameObject on a child object named after the field, that child's own if it has one; for a game
//   MonoBehaviour type the one the scene already holds, else a blank child with that component; other engine objects a
//   blank instance).
// - Instantiate: clones a GameObject hierarchy with its components; serialized fields are copied (lists and
//   [Serializable] data deep, references into the cloned hierarchy pointed at the clones), then Awake/OnEnable run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class SerializedData
    {
        internal static readonly Assembly s_StandIn = typeof(Object).Assembly;

        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        static bool IsSystemType(Type t) { return t.Namespace != null && t.Namespace.StartsWith("System"); }

        // Types Unity 5 serializes in a field.
        internal static bool IsSerializableType(Type t, bool allowContainer)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsPointer) return false;
            if (t.IsArray) return allowContainer && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
            if (t.IsGenericType)
                return allowContainer && t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializableType(t.GetGenericArguments()[0], false);
            if (IsSystemType(t)) return false;
            if (t.IsValueType) return t.Assembly == s_StandIn || t.IsSerializable;
            return t.IsSerializable && !t.IsAbstract;
        }

        // The serialized fields of a game class: public or [SerializeField], not static, readonly or [NonSerialized].
        internal static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] result;
            if (s_Fields.TryGetValue(type, out result)) return result;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t.Assembly != s_StandIn; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    if (IsSerializableType(f.FieldType, true)) list.Add(f);
                }
            return s_Fields[type] = list.ToArray();
        }

        // Every instance field declared by the classes between type and the core base classes.
        internal static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        // Copies a field value for a clone: engine objects remapped into the clone, containers and
        // [Serializable] data copied, anything else shared.
        internal static object Copy(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            object mapped;
            if (map.TryGetValue(value, out mapped)) return mapped;
            Type t = value.GetType();
            if (value is Object || value is string || value is Delegate || t.IsPrimitive || t.IsEnum) return value;
            // Listeners added at run time are not serialized: a clone's events start without them.
            if (value is Events.UnityEventBase) return map[value] = Activator.CreateInstance(t);
            if (t.IsArray)
            {
                Array src = (Array)value;
                if (src.Rank != 1) return src.Clone();
                Array dst = Array.CreateInstance(t.GetElementType(), src.Length);
                map[value] = dst;
                for (int i = 0; i < src.Length; i++) dst.SetValue(Copy(src.GetValue(i), map), i);
                return dst;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList src = (IList)value;
                IList dst = (IList)Activator.CreateInstance(t);
                map[value] = dst;
                foreach (object o in src) dst.Add(Copy(o, map));
                return dst;
            }
            if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(Dictionary<,>) || t.GetGenericTypeDefinition() == typeof(HashSet<>)))
                return map[value] = Activator.CreateInstance(t, value);
            if (t.IsValueType || !t.IsSerializable || IsSystemType(t)) return value;
            object copy = s_MemberwiseClone.Invoke(value, null);
            map[value] = copy;
            for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(copy, Copy(f.GetValue(value), map));
            return copy;
        }
    }

    internal sealed class RefComparer : IEqualityComparer<object>
    {
        public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
        public int GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
    }

    internal static class Placeholders
    {
        static int s_Depth;

        internal static void Fill(MonoBehaviour mb)
        {
            Type type = mb.GetType();
            if (!StandIn.Host.Placeholders || type.Assembly == SerializedData.s_StandIn) return;
            if (StandIn.Host.NoPlaceholders.Contains(type.Name) || StandIn.Host.NoPlaceholders.Contains(type.FullName)) return;
            List<Component> made = new List<Component>();
            foreach (FieldInfo f in SerializedData.SerializedFields(type))
            {
                if (f.GetValue(mb) != null || StandIn.Host.NoPlaceholders.Contains(type.Name + "." + f.Name)) continue;
                object v;
                if (typeof(Object).IsAssignableFrom(f.FieldType))
                    v = f.IsDefined(typeof(HideInInspector), true) ? null : MakeObject(mb, f.FieldType, f.Name, made);
                else
                    v = MakeData(f.FieldType, 0);
                int count;
                if (v is IList && StandIn.Host.PlaceholderAssets.TryGetValue(type.Name + "." + f.Name, out count))
                    v = BlankAssets(f.FieldType, count);
                if (v != null) f.SetValue(mb, v);
            }
        }

        // A list (or array) of count blank assets, for the asset lists of a view that the host names.
        static IList BlankAssets(Type listType, int count)
        {
            Type element = listType.IsArray ? listType.GetElementType() : listType.GetGenericArguments()[0];
            IList list = listType.IsArray ? Array.CreateInstance(element, count) : (IList)Activator.CreateInstance(listType);
            for (int i = 0; i < count; i++)
            {
                Object asset = (Object)Activator.CreateInstance(element, true);
                asset.name = element.Name + i;
                if (listType.IsArray) list[i] = asset; else list.Add(asset);
            }
            return list;
        }

        // What Unity's loader gives an unset serialized data field: "", an empty array or list, a new data object.
        static object MakeData(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType) return Activator.CreateInstance(t);
            if (t.IsValueType || depth > 5 || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                return null;
            object o = Activator.CreateInstance(t, true);
            foreach (FieldInfo f in SerializedData.SerializedFields(t))
                if (!typeof(Object).IsAssignableFrom(f.FieldType) && f.GetValue(o) == null)
                {
                    object v = MakeData(f.FieldType, depth + 1);
                    if (v != null) f.SetValue(o, v);
                }
            return o;
        }

        static GameObject NewChild(MonoBehaviour owner, string name)
        {
            GameObject go = owner.transform is RectTransform ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            go.transform.SetParent(owner.transform, false);
            return go;
        }

        // A button or toggle of a scene draws with an Image on its object, its target graphic: for a placeholder that
        // is (or requires) one, the Image comes first. A button carries its label, a Text child, as Unity's UI Button.
        static GameObject NewChild(MonoBehaviour owner, string name, Type t)
        {
            GameObject go = NewChild(owner, name);
            if (typeof(UI.Selectable).IsAssignableFrom(t) || t.GetCustomAttributes(typeof(RequireComponent), true).Cast<RequireComponent>()
                .Any(r => new[] { r.m_Type0, r.m_Type1, r.m_Type2 }.Any(x => x != null && typeof(UI.Selectable).IsAssignableFrom(x))))
                go.AddComponent<UI.Image>();
            if (t == typeof(UI.Button))
                new GameObject("Text", typeof(RectTransform), typeof(UI.Text)).transform.SetParent(go.transform, false);
            return go;
        }

        // made: the placeholders already made for the owner's other fields (each field gets its own, not a sibling's).
        static object MakeObject(MonoBehaviour owner, Type t, string name, List<Component> made)
        {
            if (t == typeof(GameObject)) return NewChild(owner, name);
            if (t == typeof(Transform)) return NewChild(owner, name).transform;
            if (t.IsAbstract || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour))
                return null;
            if (typeof(Component).IsAssignableFrom(t))
            {
                if (t.Assembly == SerializedData.s_StandIn)
                {
                    // A child named after the field that holds one (as a prefab file gives it) is the one meant.
                    Transform named = owner.transform.Find(name);
                    Component own = named != null ? named.GetComponent(t) : null;
                    return own != null ? own : NewChild(owner, name, t).AddComponent(t);
                }
                Object held = StandIn.Host.OwnPlaceholders.Contains(t.Name) ? null
                    : Engine.FindObjects(t, true).FirstOrDefault(o => !Engine.IsAsset(((Component)o).gameObject) && !made.Contains((Component)o));
                if (held != null || s_Depth >= 6) return held;
                s_Depth++;
                try { Component c = NewChild(owner, name, t).AddComponent(t); made.Add(c); return c; }
                finally { s_Depth--; }
            }
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
            Object asset = (Object)Activator.CreateInstance(t, true);
            asset.name = name;
            return asset;
        }
    }

    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || original.m_Destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject;
            if (src == null && original is Component) src = ((Component)original).m_GameObject;
            if (src == null)
            {
                Object copy = original.CloneShallow();
                Dictionary<object, object> m = new Dictionary<object, object>(new RefComparer());
                m[original] = copy;
                foreach (FieldInfo f in AllObjectFields(original.GetType()))
                    f.SetValue(copy, SerializedData.Copy(f.GetValue(original), m));
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<object, object> map = new Dictionary<object, object>(new RefComparer());
            GameObject root = CloneTree(src, map);
            root.name = src.name + "(Clone)";
            root.m_ActiveSelf = false;
            foreach (KeyValuePair<object, object> pair in map.ToArray())
            {
                Component from = pair.Key as Component;
                if (from == null || from is Transform) continue;
                CopyFields(from, (Component)pair.Value, map);
            }

            Transform rt = root.m_Transform, st = src.m_Transform;
            rt.m_LocalPosition = st.position;
            rt.m_LocalRotation = st.rotation;
            rt.m_LocalScale = st.lossyScale;
            if (parent != null)
            {
                rt.SetParent(parent, worldPositionStays);
                if (!worldPositionStays)
                {
                    rt.m_LocalPosition = st.m_LocalPosition;
                    rt.m_LocalRotation = st.m_LocalRotation;
                    rt.m_LocalScale = st.m_LocalScale;
                }
            }
            if (position.HasValue) rt.position = position.Value;
            if (rotation.HasValue) rt.rotation = rotation.Value;

            root.m_ActiveSelf = src.m_ActiveSelf;
            Engine.ActiveChanged(root, false);
            return (Object)map[original];
        }

        static IEnumerable<FieldInfo> AllObjectFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        // Objects and components first (no messages), so that fields can then point into the clone.
        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(src.name);
            go.tag = src.tag;
            go.layer = src.layer;
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.hideFlags = src.hideFlags;
            map[src] = go;
            Transform st = src.m_Transform;
            if (st is RectTransform)
            {
                Engine.UseRectTransform(go);
                RectTransform s = (RectTransform)st, d = (RectTransform)go.m_Transform;
                d.m_AnchorMin = s.m_AnchorMin;
                d.m_AnchorMax = s.m_AnchorMax;
                d.m_Pivot = s.m_Pivot;
                d.m_SizeDelta = s.m_SizeDelta;
            }
            Transform t = go.m_Transform;
            t.m_LocalPosition = st.m_LocalPosition;
            t.m_LocalRotation = st.m_LocalRotation;
            t.m_LocalScale = st.m_LocalScale;
            map[st] = t;
            foreach (Component c in src.m_Components)
                if (!(c is Transform) && !c.m_Destroyed) map[c] = Engine.CreateComponent(go, c.GetType());
            foreach (Transform child in st.m_Children)
            {
                if (child.m_GameObject.m_Destroyed) continue;
                GameObject cc = CloneTree(child.m_GameObject, map);
                cc.m_Transform.m_Parent = t;
                t.m_Children.Add(cc.m_Transform);
            }
            return go;
        }

        // Engine stand-in components copy all their fields; the game's components their serialized fields.
        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            Behaviour b = from as Behaviour;
            if (b != null) ((Behaviour)to).m_Enabled = b.m_Enabled;
            if (from is MonoBehaviour) ((MonoBehaviour)to).m_Filled = ((MonoBehaviour)from).m_Filled;
            to.hideFlags = from.hideFlags;
            IEnumerable<FieldInfo> fields = from.GetType().Assembly == SerializedData.s_StandIn
                ? SerializedData.AllFields(from.GetType())
                : SerializedData.SerializedFields(from.GetType()).Concat(SerializedData.AllFields(from.GetType()).Where(f => f.DeclaringType.Assembly == SerializedData.s_StandIn));
            foreach (FieldInfo f in fields)
                f.SetValue(to, SerializedData.Copy(f.GetValue(from), map));
        }
    }
}
