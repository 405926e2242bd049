// Stand-in for the iTween tweening add-on, with the members the game calls: MoveTo (position over
// time, local or world, with easing, delay and the onstart/oncomplete messages), LookTo (turn to face
// a point over time), ShakePosition (random shake that dies down, then back to the start), Stop and
// Hash. A tween is an iTween component on the moved object that works in its Update and removes itself
// when done; `ignoretimescale` tweens run on real time.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>The easing curves the game uses.</summary>
    public enum EaseType
    {
        /// <summary>
        /// iTween defines many more easing curves than these two. Here, any other name given as a
        /// string falls back to easeOutExpo through ParseEase.
        /// </summary>
        linear,
        easeOutExpo
    }

    private enum Kind { Move, Look, Shake }

    private Kind m_Kind;
    private Hashtable m_Args;
    private float m_Time, m_Delay, m_Elapsed;
    private bool m_Local, m_RealTime, m_Started;
    private EaseType m_Ease;
    private Vector3 m_From, m_To, m_Amount;
    private Quaternion m_FromRot, m_ToRot;
    private Vector3 m_LookTarget;
    private float m_LastReal;

    // ------------------------------------------------------------------ the calls

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(args.Length / 2);
        if (args.Length % 2 != 0) { Debug.LogError("iTween.Hash: an odd number of arguments"); return null; }
        for (int i = 0; i < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        if (target == null || args == null) return;
        var tw = Launch(target, Kind.Move, args, 1f);
        tw.m_Local = GetBool(args, "islocal", false);
    }

    public static void LookTo(GameObject target, Vector3 looktarget, float time)
    {
        if (target == null) return;
        var tw = Launch(target, Kind.Look, new Hashtable(), time);
        tw.m_LookTarget = looktarget;
    }

    public static void ShakePosition(GameObject target, Hashtable args)
    {
        if (target == null || args == null) return;
        var tw = Launch(target, Kind.Shake, args, 1f);
        tw.m_Local = GetBool(args, "islocal", false);
        object amount = Get(args, "amount");
        tw.m_Amount = amount is Vector3 ? (Vector3)amount : Vector3.zero;
        tw.m_Ease = EaseType.linear;
    }

    /// <summary>Stops every tween on the object (not its children).</summary>
    public static void Stop(GameObject target)
    {
        if (target == null) return;
        foreach (var tw in target.GetComponentsInChildren<iTween>(true))
            if (tw.gameObject == target) tw.Finish(false);
    }

    private static iTween Launch(GameObject target, Kind kind, Hashtable args, float defaultTime)
    {
        // Every call adds another iTween component, so two MoveTo calls on one object both run and
        // fight over the position. Real iTween checks for a running tween of the same kind on the
        // object and drops one of them.
        var tw = target.AddComponent<iTween>();
        tw.m_Kind = kind;
        tw.m_Args = args;
        tw.m_Time = Mathf.Max(0f, GetFloat(args, "time", defaultTime));
        tw.m_Delay = Mathf.Max(0f, GetFloat(args, "delay", 0f));
        tw.m_RealTime = GetBool(args, "ignoretimescale", false);
        object ease = Get(args, "easetype");
        tw.m_Ease = ease is EaseType ? (EaseType)ease : (ease is string ? ParseEase((string)ease) : EaseType.easeOutExpo);
        tw.m_LastReal = Time.realtimeSinceStartup;
        return tw;
    }

    // ------------------------------------------------------------------ running

    private void Update()
    {
        float now = Time.realtimeSinceStartup;
        float dt = m_RealTime ? Mathf.Max(0f, now - m_LastReal) : Time.deltaTime;
        m_LastReal = now;
        if (m_Delay > 0f) { m_Delay -= dt; if (m_Delay > 0f) return; dt = -m_Delay; m_Delay = 0f; }
        if (!m_Started) Begin();
        m_Elapsed += dt;
        float t = m_Time <= 0f ? 1f : Mathf.Clamp01(m_Elapsed / m_Time);
        Apply(t);
        if (t >= 1f) Finish(true);
    }

    private void Begin()
    {
        m_Started = true;
        var tf = transform;
        switch (m_Kind)
        {
            case Kind.Move:
                m_From = m_Local ? tf.localPosition : tf.position;
                // Only the position argument is read. iTween's MoveTo also takes x, y, z, speed,
                // path, looptype and look arguments, which this stub ignores. If position is
                // missing, m_To equals m_From and the object stays where it is.
                object to = Get(m_Args, "position");
                if (to is Transform) m_To = m_Local ? ((Transform)to).localPosition : ((Transform)to).position;
                else m_To = to is Vector3 ? (Vector3)to : m_From;
                break;
            case Kind.Look:
                m_FromRot = tf.rotation;
                Vector3 dir = m_LookTarget - tf.position;
                m_ToRot = dir.sqrMagnitude > 1e-8f ? Quaternion.LookRotation(dir) : tf.rotation;
                break;
            case Kind.Shake:
                m_From = m_Local ? tf.localPosition : tf.position;
                break;
        }
        Message("onstart", "onstarttarget", "onstartparams");
    }

    private void Apply(float t)
    {
        var tf = transform;
        float e = Ease(m_Ease, t);
        switch (m_Kind)
        {
            case Kind.Move:
                SetPos(tf, m_From + (m_To - m_From) * e);
                break;
            case Kind.Look:
                tf.rotation = Quaternion.Slerp(m_FromRot, m_ToRot, e);
                break;
            case Kind.Shake:
                if (t >= 1f) { SetPos(tf, m_From); break; }
                float left = 1f - t;
                var offset = new Vector3(
                    UnityEngine.Random.Range(-m_Amount.x, m_Amount.x) * left,
                    UnityEngine.Random.Range(-m_Amount.y, m_Amount.y) * left,
                    UnityEngine.Random.Range(-m_Amount.z, m_Amount.z) * left);
                SetPos(tf, m_From + offset);
                break;
        }
    }

    private void SetPos(Transform tf, Vector3 p)
    {
        if (m_Local) tf.localPosition = p; else tf.position = p;
    }

    private void Finish(bool completed)
    {
        if (this == null || !enabled) return;
        enabled = false;
        Destroy(this);
        if (completed) Message("oncomplete", "oncompletetarget", "oncompleteparams");
    }

    private void Message(string methodKey, string targetKey, string paramsKey)
    {
        object method = Get(m_Args, methodKey);
        if (!(method is string) || ((string)method).Length == 0) return;
        object target = Get(m_Args, targetKey);
        GameObject go = target as GameObject ?? gameObject;
        object param = Get(m_Args, paramsKey);
        if (param != null) go.SendMessage((string)method, param, SendMessageOptions.DontRequireReceiver);
        else go.SendMessage((string)method, SendMessageOptions.DontRequireReceiver);
    }

    // ------------------------------------------------------------------ helpers

    private static float Ease(EaseType type, float t)
    {
        switch (type)
        {
            case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            default: return t;
        }
    }

    private static EaseType ParseEase(string s)
    {
        try { return (EaseType)Enum.Parse(typeof(EaseType), s, true); }
        catch (ArgumentException) { return EaseType.easeOutExpo; }
    }

    // iTween reads its argument names without regard to case.
    private static object Get(Hashtable args, string key)
    {
        if (args == null) return null;
        if (args.ContainsKey(key)) return args[key];
        foreach (DictionaryEntry e in args)
            if (e.Key is string && string.Equals((string)e.Key, key, StringComparison.OrdinalIgnoreCase)) return e.Value;
        return null;
    }

    private static float GetFloat(Hashtable args, string key, float def)
    {
        object v = Get(args, key);
        if (v == null) return def;
        try { return Convert.ToSingle(v, System.Globalization.CultureInfo.InvariantCulture); }
        catch (Exception) { return def; }
    }

    private static bool GetBool(Hashtable args, string key, bool def)
    {
        object v = Get(args, key);
        return v is bool ? (bool)v : def;
    }
}
