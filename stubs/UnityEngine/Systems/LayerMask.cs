// Part of the stand-in for the Unity engine: LayerMask, over Unity's built-in layers plus a settable table.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        // The project's layer table (the TagManager asset) is not here: names Unity does not define are
        // given the next free user layer (8..31) the first time they are asked for, and keep it.
        static readonly string[] s_Names = new string[32];
        static readonly object s_Lock = new object();

        static LayerMask()
        {
            s_Names[0] = "Default";
            s_Names[1] = "TransparentFX";
            s_Names[2] = "Ignore Raycast";
            s_Names[4] = "Water";
            s_Names[5] = "UI";
        }

        int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

        /// <summary>Names a layer (the start or a scene may set the project's table).</summary>
        public static void SetLayerName(int layer, string layerName)
        {
            lock (s_Lock) { if (layer >= 0 && layer < 32) s_Names[layer] = layerName; }
        }

        public static string LayerToName(int layer)
        {
            lock (s_Lock) { return layer >= 0 && layer < 32 ? (s_Names[layer] ?? "") : ""; }
        }

        public static int NameToLayer(string layerName)
        {
            // "Everything" and "Nothing" are the editor's names for the all/none masks, never layers.
            if (string.IsNullOrEmpty(layerName) || layerName == "Everything" || layerName == "Nothing") return -1;
            lock (s_Lock)
            {
                for (int i = 0; i < 32; i++) if (s_Names[i] == layerName) return i;
                for (int i = 8; i < 32; i++)
                {
                    if (s_Names[i] == null)
                    {
                        s_Names[i] = layerName;
                        return i;
                    }
                }
                return -1;
            }
        }
    }
}
