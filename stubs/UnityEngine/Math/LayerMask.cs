// Stands in for UnityEngine.LayerMask (Unity 5 engine API): a bit mask of the 32 layers, and the layer names
// (the project's tag manager). UnityEngine.StandIn.LayerNames lets the start name the project's layers.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

        /// <summary>The layer index of a named layer, or -1.</summary>
        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < 32; i++)
                if (StandIn.LayerNames.names[i] == layerName) return i;
            return -1;
        }

        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer > 31) return "";
            return StandIn.LayerNames.names[layer] ?? "";
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }
    }
}

namespace UnityEngine.StandIn
{
    /// <summary>The layer names that a Unity project sets in its tag manager. Unity's built-in layers are named here;
    /// the start (or a test) names the project's own ones with Set.</summary>
    public static class LayerNames
    {
        internal static readonly string[] names = new string[32];

        static LayerNames()
        {
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
        }

        public static void Set(int layer, string name) { names[layer] = name; }
    }
}
