// Stand-in for Odin Inspector/Serializer (Sirenix): inspector attributes (no effect outside the editor), the
// Odin-serialized base classes (their [OdinSerialize] fields are read by the engine stand-in's asset loader) and
// the collection helpers the game calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sirenix.Serialization
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class OdinSerializeAttribute : Attribute { }
}

namespace Sirenix.OdinInspector
{
    public class SerializedMonoBehaviour : MonoBehaviour { }
    public class SerializedScriptableObject : ScriptableObject { }

    /// <summary>
    /// The attribute constructors here discard their arguments, so these stub attributes expose no
    /// condition, title, order or range. Odin's attributes keep those values in public fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class OnValueChangedAttribute : Attribute { public OnValueChangedAttribute(string action) { } }
    [AttributeUsage(AttributeTargets.All)]
    public sealed class TitleAttribute : Attribute { public TitleAttribute(string title) { } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class ShowIfAttribute : Attribute { public ShowIfAttribute(string condition, bool animate = true) { } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class DisableIfAttribute : Attribute { public DisableIfAttribute(string condition) { } }
    [AttributeUsage(AttributeTargets.All)]
    public sealed class PropertyOrderAttribute : Attribute { public PropertyOrderAttribute(float order) { } }
    [AttributeUsage(AttributeTargets.All)]
    public sealed class ValueDropdownAttribute : Attribute { public ValueDropdownAttribute(string valuesGetter) { } }
    [AttributeUsage(AttributeTargets.All)]
    public sealed class ShowInInspectorAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All)]
    public sealed class DisableInEditorModeAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ButtonAttribute : Attribute { public ButtonAttribute(string name) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ShowOdinSerializedPropertiesInInspectorAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All)]
    public sealed class MinMaxSliderAttribute : Attribute { public MinMaxSliderAttribute(float minValue, float maxValue, bool showFields = false) { } }
}

namespace Sirenix.Utilities
{
    public static class CollectionExtensions
    {
        public static bool IsNullOrEmpty<T>(this IList<T> list) => list == null || list.Count == 0;
    }
}
