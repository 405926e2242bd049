// Part of the stand-in for the Unity engine: Debug writes to the player's output (standard output); drawing calls do nothing.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static void Write(string level, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Player.Log(level == null ? text : level + text);
        }

        public static void Log(object message) { Write(null, message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }
}
