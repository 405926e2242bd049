// Stand-in for PlayMaker (HutongGames.PlayMaker): the editor attributes the game's actions carry (they
// do nothing at run time), the ActionCategory and UIHint enums, TriggerType and ActionHelpers.
using System;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    /// <summary>Action categories; `Brancing` is the game's spelling (BoolTest.cs).</summary>
    public enum ActionCategory
    {
        Audio,
        Brancing,
        Logic,
        Texture
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ActionCategoryAttribute : Attribute
    {
        public ActionCategoryAttribute(string category) { Category = category; }
        public ActionCategoryAttribute(ActionCategory category) { Category = category.ToString(); }
        public string Category { get; private set; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string text) { Text = text; }
        public string Text { get; private set; }
    }

    /// <summary>
    /// PlayMaker's UIHint has many more values than the three kept in this stub.
    /// </summary>
    public enum UIHint
    {
        None,
        Variable,
        Tag
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class UIHintAttribute : Attribute
    {
        public UIHintAttribute(UIHint hint) { Hint = hint; }
        public UIHint Hint { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class RequiredFieldAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class CheckForComponentAttribute : Attribute
    {
        /// <summary>
        /// PlayMaker also has constructors for two and three component types, exposed as Type1 and
        /// Type2. This stub takes only one type.
        /// </summary>
        public CheckForComponentAttribute(Type type) { Type0 = type; }
        public Type Type0 { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class HasFloatSliderAttribute : Attribute
    {
        public HasFloatSliderAttribute(float minValue, float maxValue) { MinValue = minValue; MaxValue = maxValue; }
        public float MinValue { get; private set; }
        public float MaxValue { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class ObjectTypeAttribute : Attribute
    {
        public ObjectTypeAttribute(Type objectType) { ObjectType = objectType; }
        public Type ObjectType { get; private set; }
    }

    public enum TriggerType
    {
        OnTriggerEnter,
        OnTriggerStay,
        OnTriggerExit
    }

    public static class ActionHelpers
    {
        /// <summary>An error text when the owner can get no trigger calls (no collider and no rigidbody), else empty.</summary>
        public static string CheckOwnerPhysicsSetup(GameObject gameObject)
        {
            if (gameObject != null && gameObject.collider == null && gameObject.rigidbody == null)
                return "Owner requires a RigidBody or Collider component!\n";
            return string.Empty;
        }
    }
}
