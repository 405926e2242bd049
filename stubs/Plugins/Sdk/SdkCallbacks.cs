// Part of the SDK stand-ins (stubs/Plugins/Sdk): the deferred callback queue they share. A real SDK or
// Java plugin answers later (from its own thread, or by UnitySendMessage), never inside the call that
// asked; the stand-ins queue their answers here and a hidden object delivers them on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

internal sealed class SdkCallbacks : MonoBehaviour
{
    private static readonly List<Action> s_Queue = new List<Action>();
    private static SdkCallbacks s_Pump;

    /// <summary>Runs the action on the next frame.</summary>
    internal static void Later(Action action)
    {
        if (action == null) return;
        lock (s_Queue) s_Queue.Add(action);
        EnsurePump();
    }

    /// <summary>UnitySendMessage as the Java side does it: the method on the object of that name, next frame.</summary>
    internal static void SendMessageLater(string objectName, string method, string message)
    {
        Later(delegate
        {
            var go = GameObject.Find(objectName);
            if (go == null) { Debug.Log("[SDK] UnitySendMessage: no object '" + objectName + "' for " + method + "(" + message + ")"); return; }
            go.SendMessage(method, message, SendMessageOptions.DontRequireReceiver);
        });
    }

    private static void EnsurePump()
    {
        if (s_Pump != null) return;
        var go = new GameObject("SdkCallbacks");
        DontDestroyOnLoad(go);
        s_Pump = go.AddComponent<SdkCallbacks>();
    }

    private void Update()
    {
        Action[] batch;
        lock (s_Queue)
        {
            if (s_Queue.Count == 0) return;
            batch = s_Queue.ToArray();
            s_Queue.Clear();
        }
        foreach (var a in batch)
        {
            try { a(); }
            catch (Exception e) { Debug.LogError("[SDK] callback threw: " + e); }
        }
    }

    private void OnDestroy() { if (s_Pump == this) s_Pump = null; }
}
