// Stand-in for PlayMaker (HutongGames.PlayMaker): a small working FSM runtime with only the members the
// game's scripts call. PlayMakerFSM is a component; its graph is plain text in the public field `graph`
// (a prefab view sets it: `. PlayMakerFSM.graph = <<END` ... `END`), read in Awake.
//
// GRAPH TEXT FORM (one directive a line; blank lines and lines starting with # are ignored; leading
// spaces are only for reading):
//
//   name Enemy AI                       optional name of the FSM
//   start Idle                          the start state (default: the first state)
//   restartOnEnable false               optional; default true (PlayMaker's "reset on disable"): switched
//                                       off, the FSM exits its state and ignores events; switched on
//                                       again, it starts over at the start state
//   var FsmFloat speed = 3              an FSM variable: FsmInt FsmFloat FsmBool FsmString FsmGameObject
//                                       FsmObject FsmVector3 (or int float bool string GameObject Object
//                                       Vector3); the value is optional
//   state Idle                          begins a state (the rest of the line is its name)
//     action EnemyIdleState             adds an action: an FsmStateAction class by name, global, in
//                                       HutongGames.PlayMaker.Actions, or namespace-qualified
//     set m_fRange = 5                  sets a field of the last action (public or private)
//     on FIND_PLAYER -> MoveTo          a transition of this state on an event
//   global DIE -> Die                   a global transition: taken from any state (also from the target
//                                       itself, which is then entered again); checked before the state's own
//
// Values in `set` and `var`: numbers, true/false, "a string" (or bare text), an enum member name,
// (x, y, z) for a Vector3, `$name` for an FSM variable (the action shares the variable), `none` for an
// Fsm* value that is None (FsmFloat.IsNone), `null`, an event name for an FsmEvent field, `owner` for an
// FsmOwnerDefault (the default), and `@path` for a GameObject (or a component of the field's type) at
// that path under the FSM's object (`@.` is the object itself, `@/Root/Child` searches from the scene
// root).
//
// Runtime (as PlayMaker does it): at build every action is created, its Reset() runs (as when added in
// the editor), Fsm* fields it left null get a fresh variable (FsmEvent fields stay null), the `set`
// lines apply, then Awake() runs for every action. The start state is entered in Start (or at the first
// event, if one comes between Awake and Start; an FSM whose object was never active takes no events).
// Entering a state runs each action's OnEnter in order; Update runs OnUpdate of the unfinished actions;
// when every action of the state has called Finish() (or it has none) the FSM gets FINISHED.
// Fsm.Event / PlayMakerFSM.SendEvent switch at once: the old state's actions get OnExit, the new
// state's OnEnter; an action that sends an event stops the rest of its state's pass, and what an action
// throws goes to whoever sent the event. Events with no transition from the active state are dropped.
// OnTriggerEnter/Stay/Exit go to the active state's unfinished actions' DoTriggerEnter/Stay/Exit when
// an action set Fsm.HandleTriggerEnter/Stay/Exit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>The FSM component (global namespace, as in PlayMaker).</summary>
public class PlayMakerFSM : MonoBehaviour
{
    /// <summary>The graph text (see the top of this file).</summary>
    public string graph;

    [NonSerialized] private Fsm m_Fsm;
    [NonSerialized] private bool m_Awake;

    /// <summary>Awake has run: an FSM on an object that was never active takes no events (as in Unity).</summary>
    internal bool IsAwake { get { return m_Awake; } }

    public Fsm Fsm { get { EnsureFsm(); return m_Fsm; } }

    public string ActiveStateName { get { return m_Fsm == null ? "" : m_Fsm.ActiveStateName; } }

    public void SendEvent(string eventName) { Fsm.Event(eventName); }

    private void EnsureFsm()
    {
        if (m_Fsm != null) return;
        m_Fsm = new Fsm(this);
        m_Fsm.Build(graph);
    }

    private void Awake() { m_Awake = true; EnsureFsm(); }

    private void Start() { Fsm.Start(); }

    // PlayMaker's "reset on disable": switched off, the FSM leaves its state and takes no events; switched on
    // again, it starts over at the start state.
    private void OnEnable()
    {
        if (m_Fsm != null && m_Fsm.Stopped) m_Fsm.Start();
    }

    private void OnDisable()
    {
        if (m_Fsm != null && m_Fsm.Started && m_Fsm.RestartOnEnable) m_Fsm.Stop();
    }

    private void Update() { if (m_Fsm != null) m_Fsm.Update(); }

    private void OnTriggerEnter(Collider other) { if (m_Fsm != null && m_Fsm.HandleTriggerEnter) m_Fsm.Trigger(0, other); }
    private void OnTriggerStay(Collider other) { if (m_Fsm != null && m_Fsm.HandleTriggerStay) m_Fsm.Trigger(1, other); }
    private void OnTriggerExit(Collider other) { if (m_Fsm != null && m_Fsm.HandleTriggerExit) m_Fsm.Trigger(2, other); }
}

namespace HutongGames.PlayMaker
{
    /// <summary>The state machine behind a PlayMakerFSM.</summary>
    public class Fsm
    {
        private readonly PlayMakerFSM m_Owner;
        private readonly List<FsmState> m_States = new List<FsmState>();
        private readonly List<FsmTransition> m_Global = new List<FsmTransition>();
        private readonly Dictionary<string, NamedVariable> m_Variables = new Dictionary<string, NamedVariable>();
        private FsmState m_Active;
        private FsmState m_Start;
        private int m_Depth;

        internal Fsm(PlayMakerFSM owner) { m_Owner = owner; RestartOnEnable = true; Name = "FSM"; }

        internal string Name { get; set; }
        internal PlayMakerFSM Owner { get { return m_Owner; } }
        public GameObject GameObject { get { return m_Owner == null ? null : m_Owner.gameObject; } }
        internal bool Started { get; private set; }
        /// <summary>Stopped by its object being switched off (events are ignored until it is switched on again).</summary>
        internal bool Stopped { get; private set; }
        internal bool RestartOnEnable { get; set; }
        public bool HandleTriggerEnter { get; set; }
        public bool HandleTriggerStay { get; set; }
        public bool HandleTriggerExit { get; set; }
        internal FsmState ActiveState { get { return m_Active; } }
        internal string ActiveStateName { get { return m_Active == null ? "" : m_Active.Name; } }
        internal FsmState GetState(string name)
        {
            foreach (var s in m_States) if (s.Name == name) return s;
            return null;
        }

        internal NamedVariable GetVariable(string name)
        {
            NamedVariable v;
            return m_Variables.TryGetValue(name, out v) ? v : null;
        }

        public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
        {
            if (ownerDefault == null) return null;
            return ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner
                ? GameObject
                : (ownerDefault.GameObject == null ? null : ownerDefault.GameObject.Value);
        }

        public void Event(FsmEvent fsmEvent)
        {
            if (fsmEvent == null) return;
            Event(fsmEvent.Name);
        }

        public void Event(string eventName)
        {
            if (string.IsNullOrEmpty(eventName) || Stopped || (m_Owner != null && !m_Owner.IsAwake)) return;
            if (!Started) Start();
            FsmState target = null;
            foreach (var t in m_Global) if (t.EventName == eventName) { target = t.ToFsmState; break; }
            if (target == null && m_Active != null)
                foreach (var t in m_Active.Transitions) if (t.EventName == eventName) { target = t.ToFsmState; break; }
            if (target == null) return;
            SwitchState(target, eventName);
        }

        internal void Start()
        {
            if (Started) return;
            Started = true;
            Stopped = false;
            if (m_Start != null) SwitchState(m_Start, null);
        }

        internal void Stop()
        {
            if (!Started) return;
            var old = m_Active;
            m_Active = null;
            Started = false;
            Stopped = true;
            if (old != null) ExitState(old);
        }

        internal void Update()
        {
            var state = m_Active;
            if (state == null) return;
            foreach (var a in state.ActionList)
            {
                if (a.Finished || !a.Enabled) continue;
                a.OnUpdate();
                if (m_Active != state) return;
            }
            CheckFinished(state);
        }

        internal void Trigger(int kind, Collider other)
        {
            var state = m_Active;
            if (state == null) return;
            foreach (var a in state.ActionList)
            {
                if (a.Finished || !a.Enabled) continue;
                if (kind == 0) a.DoTriggerEnter(other);
                else if (kind == 1) a.DoTriggerStay(other);
                else a.DoTriggerExit(other);
                if (m_Active != state) return;
            }
        }

        private void SwitchState(FsmState target, string eventName)
        {
            if (m_Depth > 64)
            {
                Debug.LogError("PlayMaker: " + Describe() + ": more than 64 nested state changes (loop?); event " + eventName + " to " + target.Name + " dropped");
                return;
            }
            m_Depth++;
            try
            {
                var old = m_Active;
                m_Active = target;
                if (old != null) ExitState(old);
                if (m_Active != target) return;
                foreach (var a in target.ActionList) a.Finished = false;
                foreach (var a in target.ActionList)
                {
                    if (!a.Enabled) { a.Finished = true; continue; }
                    a.OnEnter();
                    if (m_Active != target) return;
                }
                CheckFinished(target);
            }
            finally { m_Depth--; }
        }

        private static void ExitState(FsmState state)
        {
            foreach (var a in state.ActionList) if (a.Enabled) a.OnExit();
        }

        private void CheckFinished(FsmState state)
        {
            if (m_Active != state) return;
            foreach (var a in state.ActionList) if (!a.Finished) return;
            Event(FsmEvent.Finished.Name);
        }

        private string Describe()
        {
            var go = GameObject;
            return (go == null ? "?" : go.name) + "/" + Name;
        }

        // ---------------------------------------------------------------- building from the graph text

        internal void Build(string text)
        {
            var pendingTransitions = new List<KeyValuePair<FsmTransition, int>>();
            string startName = null;
            FsmState current = null;
            FsmStateAction lastAction = null;
            var lines = (text ?? "").Replace("\r\n", "\n").Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                if (line.Length == 0 || line[0] == '#') continue;
                string word = FirstWord(line, out string rest);
                try
                {
                    switch (word)
                    {
                        case "name": Name = rest; break;
                        case "start": startName = rest; break;
                        case "restartOnEnable": RestartOnEnable = ParseBool(rest); break;
                        case "var": AddVariable(rest); break;
                        case "state":
                            current = new FsmState(this, rest);
                            m_States.Add(current);
                            lastAction = null;
                            break;
                        case "action":
                            if (current == null) throw new FormatException("action outside a state");
                            lastAction = CreateAction(rest, current);
                            break;
                        case "set":
                            if (lastAction == null) throw new FormatException("set with no action before it");
                            SetField(lastAction, rest);
                            break;
                        case "on":
                        case "global":
                            {
                                int arrow = rest.IndexOf("->", StringComparison.Ordinal);
                                if (arrow < 0) throw new FormatException("expected EVENT -> STATE");
                                var t = new FsmTransition
                                {
                                    EventName = rest.Substring(0, arrow).Trim(),
                                    ToState = rest.Substring(arrow + 2).Trim()
                                };
                                if (word == "global") m_Global.Add(t);
                                else if (current == null) throw new FormatException("on outside a state");
                                else current.AddTransition(t);
                                pendingTransitions.Add(new KeyValuePair<FsmTransition, int>(t, i + 1));
                                break;
                            }
                        default:
                            throw new FormatException("unknown directive '" + word + "'");
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError("PlayMaker graph " + Describe() + " line " + (i + 1) + ": " + e.Message + " [" + line + "]");
                }
            }
            foreach (var p in pendingTransitions)
            {
                p.Key.ToFsmState = GetState(p.Key.ToState);
                if (p.Key.ToFsmState == null)
                    Debug.LogError("PlayMaker graph " + Describe() + " line " + p.Value + ": no state '" + p.Key.ToState + "'");
            }
            // Drop transitions that lead nowhere so an event never switches to null.
            m_Global.RemoveAll(t => t.ToFsmState == null);
            foreach (var s in m_States) s.RemoveBrokenTransitions();
            m_Start = startName != null ? GetState(startName) : (m_States.Count > 0 ? m_States[0] : null);
            if (startName != null && m_Start == null) Debug.LogError("PlayMaker graph " + Describe() + ": no start state '" + startName + "'");
            foreach (var s in m_States)
                foreach (var a in s.ActionList)
                {
                    a.Awake();
                    string err = a.ErrorCheck();
                    if (!string.IsNullOrEmpty(err))
                        Debug.LogWarning("PlayMaker " + Describe() + " state " + s.Name + " " + a.GetType().Name + ": " + err.Trim());
                }
        }

        private static string FirstWord(string line, out string rest)
        {
            int sp = 0;
            while (sp < line.Length && !char.IsWhiteSpace(line[sp])) sp++;
            rest = line.Substring(sp).Trim();
            return line.Substring(0, sp);
        }

        private static bool ParseBool(string s)
        {
            return s.Trim().Equals("true", StringComparison.OrdinalIgnoreCase) || s.Trim() == "1";
        }

        private void AddVariable(string rest)
        {
            string typeName = FirstWord(rest, out string nameAndValue);
            string name = nameAndValue, value = null;
            int eq = nameAndValue.IndexOf('=');
            if (eq >= 0) { name = nameAndValue.Substring(0, eq).Trim(); value = nameAndValue.Substring(eq + 1).Trim(); }
            Type t = VariableType(typeName);
            if (t == null) throw new FormatException("unknown variable type '" + typeName + "'");
            var v = (NamedVariable)Activator.CreateInstance(t);
            v.Name = name;
            if (value != null && value != "none") v.RawValue = ConvertValue(value, v.ValueType, name);
            m_Variables[name] = v;
        }

        private static Type VariableType(string name)
        {
            switch (name)
            {
                case "FsmInt": case "int": return typeof(FsmInt);
                case "FsmFloat": case "float": return typeof(FsmFloat);
                case "FsmBool": case "bool": return typeof(FsmBool);
                case "FsmString": case "string": return typeof(FsmString);
                case "FsmGameObject": case "GameObject": return typeof(FsmGameObject);
                case "FsmObject": case "Object": return typeof(FsmObject);
                case "FsmVector3": case "Vector3": return typeof(FsmVector3);
            }
            return null;
        }

        private static readonly Dictionary<string, Type> s_ActionTypes = new Dictionary<string, Type>();

        private static Type FindActionType(string name)
        {
            Type found;
            if (s_ActionTypes.TryGetValue(name, out found)) return found;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = null;
                try { t = asm.GetType(name, false) ?? asm.GetType("HutongGames.PlayMaker.Actions." + name, false); }
                catch (Exception) { }
                if (t != null && typeof(FsmStateAction).IsAssignableFrom(t) && !t.IsAbstract) { found = t; break; }
            }
            s_ActionTypes[name] = found;
            return found;
        }

        private FsmStateAction CreateAction(string className, FsmState state)
        {
            Type t = FindActionType(className);
            if (t == null) throw new FormatException("no FsmStateAction class '" + className + "'");
            var a = (FsmStateAction)Activator.CreateInstance(t, true);
            a.Fsm = this;
            a.State = state;
            a.Reset();
            FillNullVariables(a);
            state.AddAction(a);
            return a;
        }

        // What the editor does for a field left empty: a fresh value (an event field stays empty).
        private static void FillNullVariables(FsmStateAction a)
        {
            foreach (var f in AllFields(a.GetType()))
            {
                if (f.IsInitOnly) continue;
                if (!typeof(NamedVariable).IsAssignableFrom(f.FieldType) && f.FieldType != typeof(FsmOwnerDefault)) continue;
                if (f.FieldType.IsAbstract || f.GetValue(a) != null) continue;
                f.SetValue(a, Activator.CreateInstance(f.FieldType));
            }
        }

        private static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (var t = type; t != null && t != typeof(FsmStateAction) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        private static FieldInfo FindField(Type type, string name)
        {
            foreach (var f in AllFields(type)) if (f.Name == name) return f;
            return null;
        }

        private void SetField(FsmStateAction a, string rest)
        {
            int eq = rest.IndexOf('=');
            if (eq < 0) throw new FormatException("expected FIELD = VALUE");
            string fieldName = rest.Substring(0, eq).Trim();
            string value = rest.Substring(eq + 1).Trim();
            var f = FindField(a.GetType(), fieldName);
            if (f == null) throw new FormatException(a.GetType().Name + " has no field '" + fieldName + "'");
            f.SetValue(a, ConvertField(value, f.FieldType, fieldName));
        }

        private object ConvertField(string value, Type type, string what)
        {
            if (value == "null") return null;
            if (type == typeof(FsmEvent)) return value == "none" ? null : FsmEvent.GetFsmEvent(Unquote(value));
            if (type == typeof(FsmOwnerDefault))
            {
                var od = new FsmOwnerDefault();
                if (value == "owner") return od;
                od.OwnerOption = OwnerDefaultOption.SpecifyGameObject;
                od.GameObject = (FsmGameObject)ConvertField(value, typeof(FsmGameObject), what);
                return od;
            }
            if (typeof(NamedVariable).IsAssignableFrom(type))
            {
                if (value.StartsWith("$", StringComparison.Ordinal))
                {
                    var v = GetVariable(value.Substring(1));
                    if (v == null) throw new FormatException("no FSM variable '" + value.Substring(1) + "'");
                    if (!type.IsInstanceOfType(v)) throw new FormatException("variable " + v.Name + " is " + v.GetType().Name + ", field " + what + " wants " + type.Name);
                    return v;
                }
                var nv = (NamedVariable)Activator.CreateInstance(type);
                if (value == "none") { nv.UseVariable = true; return nv; }
                nv.RawValue = ConvertValue(value, nv.ValueType, what);
                return nv;
            }
            return ConvertValue(value, type, what);
        }

        private object ConvertValue(string value, Type type, string what)
        {
            var inv = CultureInfo.InvariantCulture;
            if (type == typeof(string)) return Unquote(value);
            if (type == typeof(int)) return int.Parse(value, inv);
            if (type == typeof(float)) return float.Parse(value.TrimEnd('f', 'F'), inv);
            if (type == typeof(double)) return double.Parse(value, inv);
            if (type == typeof(long)) return long.Parse(value, inv);
            if (type == typeof(bool)) return ParseBool(value);
            if (type.IsEnum) return Enum.Parse(type, value.Trim(), true);
            if (type == typeof(Vector3))
            {
                var parts = value.Trim('(', ')', ' ').Split(',');
                if (parts.Length != 3) throw new FormatException("expected (x, y, z) for " + what);
                return new Vector3(float.Parse(parts[0].Trim(), inv), float.Parse(parts[1].Trim(), inv), float.Parse(parts[2].Trim(), inv));
            }
            if (value.StartsWith("@", StringComparison.Ordinal) && typeof(UnityEngine.Object).IsAssignableFrom(type))
            {
                var go = FindObject(value.Substring(1));
                if (go == null) { Debug.LogWarning("PlayMaker graph " + Describe() + ": no object at '" + value + "' for " + what); return null; }
                if (type == typeof(GameObject) || type == typeof(UnityEngine.Object)) return go;
                if (typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            }
            throw new FormatException("cannot read '" + value + "' as " + type.Name + " for " + what);
        }

        private GameObject FindObject(string path)
        {
            if (path == "." || path.Length == 0) return GameObject;
            if (path.StartsWith("/", StringComparison.Ordinal)) return GameObject.Find(path);
            var go = GameObject;
            if (go == null) return null;
            var t = go.transform.Find(path);
            return t == null ? null : t.gameObject;
        }

        private static string Unquote(string s)
        {
            s = s.Trim();
            if (s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"') return s.Substring(1, s.Length - 2).Replace("\\n", "\n").Replace("\\\"", "\"");
            return s;
        }
    }

    /// <summary>A state: its actions in order and its transitions.</summary>
    internal class FsmState
    {
        private readonly List<FsmStateAction> m_Actions = new List<FsmStateAction>();
        private readonly List<FsmTransition> m_Transitions = new List<FsmTransition>();

        public FsmState(Fsm fsm, string name) { Fsm = fsm; Name = name; }

        public Fsm Fsm { get; private set; }
        public string Name { get; private set; }
        public List<FsmTransition> Transitions { get { return m_Transitions; } }

        internal List<FsmStateAction> ActionList { get { return m_Actions; } }
        internal void AddAction(FsmStateAction a) { m_Actions.Add(a); }
        internal void AddTransition(FsmTransition t) { m_Transitions.Add(t); }
        internal void RemoveBrokenTransitions() { m_Transitions.RemoveAll(t => t.ToFsmState == null); }
    }

    /// <summary>An event name and the state it leads to.</summary>
    internal class FsmTransition
    {
        public string EventName { get; set; }
        public string ToState { get; set; }
        public FsmState ToFsmState { get; set; }
    }

    /// <summary>Base of every action. The runtime calls Reset/Awake once, then OnEnter/OnUpdate/OnExit.</summary>
    public abstract class FsmStateAction
    {
        protected FsmStateAction() { Enabled = true; }

        public Fsm Fsm { get; set; }
        internal FsmState State { get; set; }
        public GameObject Owner { get { return Fsm == null ? null : Fsm.GameObject; } }
        internal bool Finished { get; set; }
        internal bool Enabled { get; set; }

        public virtual void Reset() { }
        public virtual void Awake() { }
        public virtual string ErrorCheck() { return string.Empty; }
        public virtual void OnEnter() { }
        public virtual void OnUpdate() { }
        public virtual void OnExit() { }
        public virtual void DoTriggerEnter(Collider other) { }
        public virtual void DoTriggerStay(Collider other) { }
        public virtual void DoTriggerExit(Collider other) { }

        public void Finish() { Finished = true; }
    }
}
