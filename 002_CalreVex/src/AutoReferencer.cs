using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Fills the component's unset serialized reference fields from its children: a field named
/// "score" takes the child object named "score" (case ignored), or the component of the field's
/// type on it.
/// </summary>
public class AutoReferencer<T> : MonoBehaviour where T : AutoReferencer<T>
{
    protected virtual void Awake()
    {
        Transform[] children = GetComponentsInChildren<Transform>(true);
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        foreach (FieldInfo field in typeof(T).GetFields(flags))
        {
            bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField), true);
            if (!serialized || field.GetValue(this) as UnityEngine.Object != null)
                continue;
            Transform child = Array.Find(children, c => string.Equals(c.name, field.Name, StringComparison.OrdinalIgnoreCase));
            if (child == null)
                continue;
            if (field.FieldType == typeof(GameObject))
                field.SetValue(this, child.gameObject);
            else if (typeof(Component).IsAssignableFrom(field.FieldType))
                field.SetValue(this, child.GetComponent(field.FieldType));
        }
    }
}
