using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

// Test set-up shared by the test classes: a fresh engine and save folder, inspector-style field sets.
static class Kit
{
    static string s_Save;

    /// <summary>A clean launch: no objects, scenes, time or prefs, and an empty save folder.</summary>
    public static string Fresh()
    {
        EngineHost.Reset();
        EngineHost.DataPath = null;
        UnbiasedTime.ResetOffset();
        UnityEngine.Random.InitState(1);
        NoListeners();
        if (s_Save != null && Directory.Exists(s_Save)) Directory.Delete(s_Save, true);
        s_Save = Path.Combine(Path.GetTempPath(), "calrevex_tests_" + Guid.NewGuid().ToString("N"));
        EngineHost.SavePath = s_Save;
        return s_Save;
    }

    // EventManager outlives scenes: listeners of an earlier test's (or process's) destroyed objects are not left behind.
    static void NoListeners() => ((System.Collections.IDictionary)typeof(EventManager).GetField("listeners", BindingFlags.NonPublic | BindingFlags.Instance)
        .GetValue(EventManager.Instance)).Clear();

    /// <summary>Close and reopen the app on the same save and clock (a new process: no listeners of the old one).</summary>
    public static void Relaunch()
    {
        EngineHost.Quit();
        EngineHost.Reset();
        NoListeners();
        Scenes.Register();
        EngineHost.Start();
        EngineHost.RunFor(8);
    }

    /// <summary>The level on scene 4 with its targets done, moved on as WaitForUserAction does: GameOver, then the win panel.</summary>
    public static void Win()
    {
        GameController.Instance.IsFinishAllTargets = true;
        GameController.Instance.ChangeState(CalreVex.GameState.GameOver);
        EngineHost.RunFor(30);
    }

    /// <summary>Sets a serialized (possibly private, inherited) field as the inspector would.</summary>
    public static T Set<T>(this T o, string field, object value)
    {
        for (var t = o.GetType(); t != null; t = t.BaseType)
            if (t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) is FieldInfo f)
            {
                f.SetValue(o, value);
                return o;
            }
        throw new MissingFieldException(field);
    }

    public static GameManager Manager(GameConfig config = null, ObjectPooler pooler = null)
    {
        var gm = new GameObject("GameManager").AddComponent<GameManager>();
        gm.gameConfig = config;
        gm.Pooler = pooler;
        return gm;
    }

    /// <summary>Clicks the active object NAME as the event system would (every click handler on the object itself); false when there is none.</summary>
    public static bool Click(string name)
    {
        var go = GameObject.Find(name);
        if (go == null) return false;
        foreach (var h in go.GetComponentsInChildren<IPointerClickHandler>())
            if (((Component)h).gameObject == go) h.OnPointerClick(new PointerEventData());
        return true;
    }
}
