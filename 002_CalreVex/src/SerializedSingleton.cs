using Sirenix.OdinInspector;

/// <summary>
/// Singleton for Odin-serialized components. A duplicate sets continueAwake to false, so the
/// subclass's Awake stops after base.Awake().
/// </summary>
public class SerializedSingleton<T> : SerializedMonoBehaviour where T : UnityEngine.MonoBehaviour
{
    private static T instance;

    protected bool continueAwake;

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
        continueAwake = SingletonAttribute.Claim(ref instance, this as T);
    }

    public virtual void OnDestroy()
    {
        if (ReferenceEquals(instance, this))
            instance = null;
    }
}
