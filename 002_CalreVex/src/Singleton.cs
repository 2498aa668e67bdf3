using UnityEngine;

/// <summary>
/// One live component of type T. Instance is the one that woke first, else one found in the scene,
/// else, for a persistent [Singleton], a new GameObject named by it.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
                instance = SingletonAttribute.Find<T>();
            return instance;
        }
    }

    public virtual void Awake()
    {
        SingletonAttribute.Claim(ref instance, this as T);
    }

    public virtual void OnDestroy()
    {
        if (ReferenceEquals(instance, this))
            instance = null;
    }
}
