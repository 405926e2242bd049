// Part of the stand-in for the Unity engine: the live components of one kind that physics and the per-frame tick
// walk (cheaper than searching the whole scene each query).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Every component of a kind ever made, registered by its constructor; destroyed ones drop out when the
    /// list is read, and only those whose object is in the scene and active are handed out.</summary>
    internal static class Registry<T> where T : Component
    {
        static readonly List<T> s_All = new List<T>();

        internal static void Add(T c) { s_All.Add(c); }

        /// <summary>Every one not destroyed (in the scene or not, active or not).</summary>
        internal static List<T> All()
        {
            s_All.RemoveAll(c => c == null);
            return s_All;
        }

        internal static List<T> Live()
        {
            s_All.RemoveAll(c => c == null);
            var live = new List<T>(s_All.Count);
            foreach (T c in s_All)
            {
                GameObject go = c.gameObject;
                if (go != null && go.IsLive) live.Add(c);
            }
            return live;
        }
    }
}
