// Stand-in for the FastPool plug-in (global namespace): one pool per source prefab. FastInstantiate reuses an
// inactive cached instance or instantiates the prefab; FastDestroy deactivates an object and caches it under the
// scene's FastPoolManager object.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FastPool
{
    private readonly GameObject source;
    private readonly Transform holder;
    private readonly int capacity;
    private readonly Stack<GameObject> cache = new Stack<GameObject>();

    internal FastPool(GameObject source, Transform holder, int capacity)
    {
        this.source = source;
        this.holder = holder;
        this.capacity = capacity;
    }

    /// <summary>Inactive instances waiting for reuse.</summary>
    public int Cached => cache.Count;

    internal void Preload(int count)
    {
        while (cache.Count < count) FastDestroy(Object.Instantiate(source, holder));
    }

    public GameObject FastInstantiate(Vector3 position, Quaternion rotation, Transform parent = null)
    {
        GameObject go = null;
        while (go == null && cache.Count > 0) go = cache.Pop();
        if (go == null) return Object.Instantiate(source, position, rotation, parent);
        go.transform.SetParent(parent, false);
        go.transform.position = position;
        go.transform.rotation = rotation;
        go.SetActive(true);
        return go;
    }

    public void FastDestroy(GameObject go)
    {
        if (go == null) return;
        if (capacity > 0 && cache.Count >= capacity)
        {
            Object.Destroy(go);
            return;
        }
        go.SetActive(false);
        go.transform.SetParent(holder, false);
        if (!cache.Contains(go)) cache.Push(go);
    }

    public void FastDestroy<T>(T component) where T : Component
    {
        if (component != null) FastDestroy(component.gameObject);
    }

    /// <summary>Destroys the cached (inactive) instances, one a frame.</summary>
    internal IEnumerator ClearCacheSlowly()
    {
        while (cache.Count > 0)
        {
            var go = cache.Pop();
            if (go != null) Object.Destroy(go);
            yield return null;
        }
    }
}

public class FastPoolManager : MonoBehaviour
{
    private static FastPoolManager instance;
    private readonly Dictionary<GameObject, FastPool> pools = new Dictionary<GameObject, FastPool>();

    /// <summary>The scene's manager; one is made when the scene has none.</summary>
    public static FastPoolManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<FastPoolManager>();
                if (instance == null) instance = new GameObject("FastPoolManager").AddComponent<FastPoolManager>();
            }
            return instance;
        }
    }

    public static FastPool CreatePool(GameObject prefab, bool warmOnLoad = true, int preloadCount = 0, int capacity = 0)
    {
        if (prefab == null) return null;
        var pools = Instance.pools;
        if (!pools.TryGetValue(prefab, out var pool)) pools[prefab] = pool = new FastPool(prefab, Instance.transform, capacity);
        if (warmOnLoad) pool.Preload(preloadCount);
        return pool;
    }

    public static FastPool CreatPoolIfNotExisted(GameObject prefab, bool warmOnLoad = true, int preloadCount = 0) =>
        Instance.pools.TryGetValue(prefab, out var pool) ? pool : CreatePool(prefab, warmOnLoad, preloadCount);

    public static FastPool GetPool(GameObject prefab, bool createIfNotExists = true) => GetPool(prefab, 0, createIfNotExists);

    public static FastPool GetPool(GameObject prefab, int preloadCount, bool createIfNotExists = true)
    {
        if (prefab == null) return null;
        if (Instance.pools.TryGetValue(prefab, out var pool)) return pool;
        return createIfNotExists ? CreatePool(prefab, true, preloadCount) : null;
    }

    /// <summary>Frees the cached instances of every pool, one object a frame; the pools stay usable.</summary>
    public IEnumerator CoDestroyPoolSlowly()
    {
        foreach (var pool in new List<FastPool>(pools.Values))
            yield return pool.ClearCacheSlowly();
    }
}
