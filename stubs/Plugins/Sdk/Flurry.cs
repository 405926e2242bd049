// Plain stand-in for the Flurry analytics plugin (namespace Analytics, as Tracking.cs imports it):
// MonoSingleton<T> and Flurry with StartSession and LogEvent. Nothing is sent; each event is logged.
using System.Collections;
using System.Text;
using UnityEngine;

namespace Analytics
{
    /// <summary>One instance of T on a hidden object, made on first use and kept across scenes.</summary>
    public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T s_Instance;

        public static T Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = (T)FindObjectOfType(typeof(T));
                    if (s_Instance == null)
                    {
                        var go = new GameObject(typeof(T).Name);
                        DontDestroyOnLoad(go);
                        s_Instance = go.AddComponent<T>();
                    }
                }
                return s_Instance;
            }
        }
    }

    public class Flurry : MonoSingleton<Flurry>
    {
        public void StartSession(string iosApiKey, string androidApiKey)
        {
            Debug.Log("[Flurry] StartSession (stand-in: nothing is sent)");
        }

        public void LogEvent(string eventName, Hashtable parameters)
        {
            var sb = new StringBuilder("[Flurry] ").Append(eventName);
            if (parameters != null)
                foreach (DictionaryEntry e in parameters) sb.Append(' ').Append(e.Key).Append('=').Append(e.Value);
            Debug.Log(sb.ToString());
        }
    }
}
