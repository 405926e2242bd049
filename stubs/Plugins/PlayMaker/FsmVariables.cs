// Stand-in for PlayMaker (HutongGames.PlayMaker): the FSM variable types (.Value), FsmEvent and
// FsmOwnerDefault. A graph's `var` line makes a named variable that actions share; a literal in a
// `set` line makes an unnamed one. See Fsm.cs for the graph form.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    /// <summary>Base of the Fsm* variables: a name and whether it is None.</summary>
    public abstract class NamedVariable
    {
        internal string Name { get; set; }
        /// <summary>True when the field refers to a variable rather than holding a constant.</summary>
        internal bool UseVariable { get; set; }
        /// <summary>A variable reference with no name: "None" in the editor.</summary>
        public bool IsNone { get { return UseVariable && string.IsNullOrEmpty(Name); } }

        internal abstract Type ValueType { get; }
        internal abstract object RawValue { get; set; }

        public override string ToString() { var v = RawValue; return v == null ? "" : v.ToString(); }
    }

    public class FsmInt : NamedVariable
    {
        public int Value { get; set; }
        internal override Type ValueType { get { return typeof(int); } }
        internal override object RawValue { get { return Value; } set { Value = (int)value; } }
    }

    public class FsmFloat : NamedVariable
    {
        public float Value { get; set; }
        internal override Type ValueType { get { return typeof(float); } }
        internal override object RawValue { get { return Value; } set { Value = (float)value; } }
        public static implicit operator FsmFloat(float value) { return new FsmFloat { Value = value }; }
    }

    public class FsmBool : NamedVariable
    {
        public bool Value { get; set; }
        internal override Type ValueType { get { return typeof(bool); } }
        internal override object RawValue { get { return Value; } set { Value = (bool)value; } }
        public static implicit operator FsmBool(bool value) { return new FsmBool { Value = value }; }
    }

    public class FsmString : NamedVariable
    {
        private string m_Value = "";
        public string Value { get { return m_Value; } set { m_Value = value ?? ""; } }
        internal override Type ValueType { get { return typeof(string); } }
        internal override object RawValue { get { return Value; } set { Value = (string)value; } }
        public override string ToString() { return Value; }
    }

    public class FsmGameObject : NamedVariable
    {
        public GameObject Value { get; set; }
        internal override Type ValueType { get { return typeof(GameObject); } }
        internal override object RawValue { get { return Value; } set { Value = (GameObject)value; } }
        public override string ToString() { return Value == null ? "None" : Value.name; }
    }

    public class FsmObject : NamedVariable
    {
        public UnityEngine.Object Value { get; set; }
        internal override Type ValueType { get { return typeof(UnityEngine.Object); } }
        internal override object RawValue { get { return Value; } set { Value = (UnityEngine.Object)value; } }
        public override string ToString() { return Value == null ? "None" : Value.name; }
    }

    public class FsmVector3 : NamedVariable
    {
        public Vector3 Value { get; set; }
        internal override Type ValueType { get { return typeof(Vector3); } }
        internal override object RawValue { get { return Value; } set { Value = (Vector3)value; } }
    }

    internal enum OwnerDefaultOption
    {
        UseOwner,
        SpecifyGameObject
    }

    /// <summary>"The FSM's own object, or this one": Fsm.GetOwnerDefaultTarget resolves it.</summary>
    public class FsmOwnerDefault
    {
        internal OwnerDefaultOption OwnerOption { get; set; }
        internal FsmGameObject GameObject { get; set; }
        public FsmOwnerDefault() { OwnerOption = OwnerDefaultOption.UseOwner; GameObject = new FsmGameObject(); }
    }

    /// <summary>An event by name. One instance per name.</summary>
    public class FsmEvent
    {
        private static readonly Dictionary<string, FsmEvent> s_Events = new Dictionary<string, FsmEvent>();

        public static FsmEvent Finished { get { return GetFsmEvent("FINISHED"); } }

        public string Name { get; private set; }

        internal FsmEvent(string name) { Name = name; }

        internal static FsmEvent GetFsmEvent(string name)
        {
            if (name == null) return null;
            lock (s_Events)
            {
                FsmEvent e;
                if (!s_Events.TryGetValue(name, out e)) { e = new FsmEvent(name); s_Events[name] = e; }
                return e;
            }
        }

        public override string ToString() { return Name; }
    }
}
