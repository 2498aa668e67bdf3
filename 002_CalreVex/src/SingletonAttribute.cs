using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Names the GameObject a singleton creates for itself when none exists, and whether the instance
/// survives scene loads. Also holds the lookup shared by Singleton and SerializedSingleton.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = true)]
public class SingletonAttribute : Attribute
{
    public string Name { get; }
    public bool Persistent { get; }

    public SingletonAttribute(string name, bool persistent)
    {
        Name = name;
        Persistent = persistent;
    }

    /// <summary>
    /// The one in the scene, else, for a persistent [Singleton], a new GameObject carrying T (its Awake
    /// registers it); any other lives only in its scene, so outside it there is none.
    /// </summary>
    internal static T Find<T>() where T : MonoBehaviour
    {
        T found = UnityEngine.Object.FindObjectOfType<T>();
        if (found != null)
            return found;
        SingletonAttribute attribute = typeof(T).GetCustomAttribute<SingletonAttribute>();
        return attribute?.Persistent != true ? null : new GameObject(attribute.Name).AddComponent<T>();
    }

    /// <summary>
    /// Registers self as the instance. A duplicate destroys its own GameObject and returns false.
    /// </summary>
    internal static bool Claim<T>(ref T instance, T self) where T : MonoBehaviour
    {
        if (instance != null && !ReferenceEquals(instance, self))
        {
            UnityEngine.Object.Destroy(self.gameObject);
            return false;
        }
        instance = self;
        if (typeof(T).GetCustomAttribute<SingletonAttribute>()?.Persistent == true)
            UnityEngine.Object.DontDestroyOnLoad(self.gameObject);
        return true;
    }
}
