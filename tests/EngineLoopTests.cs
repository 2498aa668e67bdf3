using CalreVex;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine stand-in's player loop, seen through game classes running on it.
public class EngineLoopTests
{
    /// <summary>
    /// Any effect type works as the pool slot; this one is just the index the tests use.
    /// </summary>
    const EffectType Smoke = EffectType.TurnerEffect;

    static ObjectPooler PoolerWith(GameObject prefab)
    {
        // The array only has to be long enough for Smoke's index to be valid; the other entries
        // stay null.
        var effects = new GameObject[(int)Smoke + 1];
        effects[(int)Smoke] = prefab;
        return ScriptableObject.CreateInstance<ObjectPooler>().Set("effectList", effects);
    }

    [Fact]
    public void PooledEffectGoesBackToItsPoolAfterItsLifeTimeInScaledTime()
    {
        Kit.Fresh();
        var prefab = EngineHost.MakeAsset(() =>
        {
            var go = new GameObject("Smoke");
            go.AddComponent<Effect>().Set("lifeTime", 1f).Set("effectType", Smoke);
            return go;
        });
        var pooler = PoolerWith(prefab);
        Kit.Manager(pooler: pooler);

        var fx = pooler.InstantiateEffectGo(Smoke, Vector3.zero);
        EngineHost.RunFor(0.9f);
        Assert.True(fx.activeSelf);
        // A lifetime of 1 s: still active at 0.9 s and back in the pool by 1.1 s.
        EngineHost.RunFor(0.2f);
        Assert.False(fx.activeSelf);

        // Taken again and released early by its owner: the old wait dies with the deactivation,
        // the next enable starts a new one, which runs on game time.
        Assert.Same(fx, pooler.InstantiateEffectGo(Smoke, Vector3.one));
        EngineHost.RunFor(0.5f);
        pooler.DestroyEffect(Smoke, fx);
        Assert.Same(fx, pooler.InstantiateEffectGo(Smoke, Vector3.one));
        Time.timeScale = 0.5f;
        // At time scale 0.5, the 1 s lifetime takes 2 s of real time, so the effect is active at
        // 1.8 s and gone by 2.1 s.
        EngineHost.RunFor(1.8f);
        Assert.True(fx.activeSelf);
        EngineHost.RunFor(0.3f);
        Assert.False(fx.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void InstantiatedEffectDrivesItsOwnTrailWithThePrefabsValues()
    {
        Kit.Fresh();
        var prefab = EngineHost.MakeAsset(() =>
        {
            var go = new GameObject("Rocket");
            var trail = new GameObject("Trail");
            trail.transform.SetParent(go.transform, false);
            trail.SetActive(false);
            go.AddComponent<SpecialChipEffect>().Set("trail", trail).Set("speed", 3f).Set("moveTimeMax", 1f);
            return go;
        });
        var pooler = PoolerWith(prefab);
        Kit.Manager(pooler: pooler);

        var rocket = pooler.InstantiateEffect(Smoke, Vector3.zero);
        // The pool returns a clone, so changes to it must not reach the prefab, as the trail
        // asserts check.
        Assert.NotSame(prefab, rocket.gameObject);
        rocket.SetInfo(SwipeDirection.ToRight);
        Assert.True(rocket.transform.GetChild(0).gameObject.activeSelf);
        Assert.False(prefab.transform.GetChild(0).gameObject.activeSelf);

        EngineHost.RunFor(1.1f);
        // Speed 3 for a move time of 1 s ends near x = 3; the range allows for a partial frame.
        Assert.InRange(rocket.transform.position.x, 2.9f, 3.2f);
        Assert.False(rocket.transform.GetChild(0).gameObject.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void LoadingSceneHoldsActivationUntilItsBarIsFullThenOnlyPersistentObjectsRemain()
    {
        Kit.Fresh();
        LoadingScene loader = null;
        EngineHost.RegisterScene(0, "Loading", () =>
        {
            Kit.Manager();
            loader = new GameObject("Loading").AddComponent<LoadingScene>();
            loader.LoadingBar = new GameObject("Bar").AddComponent<Image>();
        });
        EngineHost.RegisterScene(3, "Room", () => new GameObject("RoomRoot"));
        EngineHost.Start();
        var manager = GameManager.Instance;
        // Scene 3 is set as the target that LoadingScene loads once its bar is full.
        manager.currentScene = 3;

        EngineHost.RunFor(0.6f);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        // loader != null uses UnityEngine.Object's overloaded equality, which also treats
        // destroyed objects as null; Assert.NotNull would not.
        Assert.True(loader != null);

        EngineHost.RunFor(0.6f);
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
        Assert.True(loader == null);
        Assert.True(GameObject.Find("Bar") == null);
        Assert.NotNull(GameObject.Find("RoomRoot"));
        // The manager made in scene 0 survives into scene 3 as the same instance.
        Assert.Same(manager, GameManager.Instance);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void LivesSavedOnQuitAreThereAfterARelaunch()
    {
        var config = ScriptableObject.CreateInstance<GameConfig>();
        config.liveCountMax = 5;
        config.liveCoolDownTimeInMins = 30;
        var save = Kit.Fresh();
        Kit.Manager(config);
        var lives = new PlayerLiveProfile(null);
        // With no save yet, the profile starts at the configured maximum of 5.
        Assert.Equal(5, (int)lives.LiveCount);
        lives.LiveCount = 3;
        EngineHost.Quit();

        EngineHost.Reset();
        // The save path is set back to the same folder so the new profile reads what Quit wrote.
        EngineHost.SavePath = save;
        Kit.Manager(config);
        Assert.Equal(3, (int)new PlayerLiveProfile(null).LiveCount);
    }
}
