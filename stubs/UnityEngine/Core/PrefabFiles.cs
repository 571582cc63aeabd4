// Stands in for Unity's prefab assets (engine internals, no public API): a prefab under Resources is read from
// "<path>.prefab", a JSON tree of objects: {"name", "tag", "layer", "position", "scale", "primitive" ("Cube": a unit cube
// mesh, its renderer and collider), "components": [type names], "materials" (how many blank materials its renderer has),
// "children": [...]}.
// Resources.Load gives it as a template outside the scene, as it does a placeholder.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    internal static class PrefabFiles
    {
        internal static GameObject Load(string path)
        {
            if (string.IsNullOrEmpty(Host.ResourcesPath)) return null;
            string file = Path.Combine(Host.ResourcesPath, path + ".prefab");
            if (!File.Exists(file)) return null;
            return Build(JObject.Parse(File.ReadAllText(file)), null, Path.GetFileName(path));
        }

        static GameObject Build(JObject o, Transform parent, string name)
        {
            GameObject go = new GameObject((string)o["name"] ?? name);
            if (parent == null) go.m_IsAsset = true;
            else go.transform.SetParent(parent, false);
            if (o["tag"] != null) go.tag = (string)o["tag"];
            if (o["layer"] != null) go.layer = (int)o["layer"];
            go.transform.localPosition = Vector(o["position"], Vector3.zero);
            go.transform.localScale = Vector(o["scale"], Vector3.one);
            if ((string)o["primitive"] == "Cube")
            {
                go.AddComponent<MeshFilter>().sharedMesh = UnitCube();
                go.AddComponent<MeshRenderer>();
                go.AddComponent(typeof(GameObject).Assembly.GetType("UnityEngine.BoxCollider"));
            }
            foreach (JToken c in o["components"] ?? new JArray())
            {
                Type t = FindType((string)c);
                if (t == null) Debug.LogError("Prefab " + name + ": no component type " + c);
                else go.AddComponent(t);
            }
            if (o["materials"] != null)
                go.GetComponent<Renderer>().materials = Enumerable.Range(0, (int)o["materials"]).Select(i => new Material(Shader.Find("Standard"))).ToArray();
            foreach (JToken child in o["children"] ?? new JArray())
                Build((JObject)child, go.transform, "GameObject");
            return go;
        }

        static Vector3 Vector(JToken v, Vector3 otherwise)
        {
            return v == null ? otherwise : new Vector3((float)v[0], (float)v[1], (float)v[2]);
        }

        // Unity's cube primitive: a mesh of side 1 around the object's origin.
        internal static Mesh UnitCube()
        {
            Mesh mesh = new Mesh();
            mesh.vertices = Enumerable.Range(0, 8).Select(i => new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f)).ToArray();
            return mesh;
        }

        static Type FindType(string name)
        {
            Type t = typeof(GameObject).Assembly.GetType("UnityEngine." + name);
            if (t != null) return t;
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                if ((t = a.GetType(name)) != null) return t;
            return null;
        }
    }
}
