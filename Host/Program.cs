// The console Host: does Unity's part (scenes by build index, the frame loop) and reads the player's and the
// device's commands, one a line, from a script file or standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Lean.Touch;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// Seconds of game time per frame; `--step` can change it, and every `Wait` and `Tap` advances
    /// in frames of this length.
    /// </summary>
    static float step = 1 / 30f;
    /// <summary>
    /// Invariant culture makes numbers like "0.5" parse and print the same whatever the machine's
    /// locale.
    /// </summary>
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    static int Main(string[] args)
    {
        string save = Path.Combine(Directory.GetCurrentDirectory(), "save"), data = null, script = null;
        // Arguments are read as flag/value pairs. A trailing flag with no value maps to "", so it
        // falls to the usage message and exit code 2.
        for (int i = 0; i < args.Length; i += 2)
        {
            string v = i + 1 < args.Length ? args[i + 1] : null;
            switch (v == null ? "" : args[i])
            {
                case "--save": save = v; break;
                case "--data": data = v; break;
                case "--script": script = v; break;
                case "--step": step = float.Parse(v, Inv); break;
                default:
                    Console.Error.WriteLine("usage: Host [--save DIR] [--data DIR] [--script FILE] [--step SECONDS]");
                    return 2;
            }
        }
        // The save directory is created, or left alone if it exists, before its full path is
        // handed to the engine.
        Directory.CreateDirectory(save);
        EngineHost.SavePath = Path.GetFullPath(save);
        // Without `--data`, `EngineHost.DataPath` keeps whatever value it already holds.
        if (data != null) EngineHost.DataPath = Path.GetFullPath(data);
        Say($"save {EngineHost.SavePath}, data {EngineHost.DataPath}");
        // Scenes are registered before the engine starts. With `scene` still -1, `SceneCheck` then
        // reports the first active scene.
        Scenes.Register();
        EngineHost.Start();
        SceneCheck();

        using (TextReader input = script != null ? new StreamReader(script) : Console.In)
            for (string line; (line = input.ReadLine()) != null;)
            {
                line = line.Trim();
                // Blank lines and lines starting with '#' are skipped, so `a[0]` in `Run` always
                // exists.
                if (line.Length == 0 || line[0] == '#') continue;
                Say(line);
                // `Run` returns false only for "quit", which ends the program at once. Any
                // exception is printed and the script goes on. For a reflected call, the game's
                // own exception is unwrapped from `TargetInvocationException`.
                try { if (!Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries))) return 0; }
                catch (Exception e) { Say($"error: {(e as TargetInvocationException)?.InnerException?.Message ?? e.Message}"); }
            }
        // Reaching the end of the input acts like a final "quit" command.
        Say("quit");
        Run(new[] { "quit" });
        return 0;
    }

    /// <summary>
    /// Every output line, including each echoed command, starts with "&gt; ".
    /// </summary>
    public static void Say(string s) => Console.WriteLine("> " + s);

    static float F(string s) => float.Parse(s, Inv);

    static bool Run(string[] a)
    {
        switch (a[0])
        {
            case "wait": Wait(F(a[1])); break;
            case "tap": Tap(a[1]); break;
            // Everything after the target is joined back with single spaces into one argument,
            // e.g. "call A.B hello  world" passes "hello world".
            case "call": Call(a[1], a.Length > 2 ? string.Join(" ", a.Skip(2)) : null); break;
            case "swap": LeanTouch.SimulateSwipe(Cell(a[1], a[2]), Cell(a[3], a[4])); Wait(0.5f); break;
            case "touch": LeanTouch.SimulateTap(Cell(a[1], a[2])); Wait(0.2f); break;
            case "hold": LeanTouch.SimulateHold(Cell(a[1], a[2]), 1.5f); Wait(2f); break;
            case "screen": Screen(); break;
            case "prefs": Prefs(); break;
            // Recorded analytics events are printed and then cleared, so each dump shows only
            // events since the last one.
            case "analytics": foreach (var e in UnityEngine.Analytics.Analytics.Recorded) Say($"{e.Key} {string.Join(" ", e.Value.Select(p => $"{p.Key}={p.Value}"))}"); UnityEngine.Analytics.Analytics.Recorded.Clear(); break;
            case "clock":
                EngineHost.Pause(true); // the player changes the clock away from the game; running countdowns catch up on return
                UnbiasedTime.Advance(ClockStep(a[1]));
                EngineHost.Pause(false);
                break;
            case "notifications": foreach (var n1 in EasyMobile.Notifications.PendingLocalNotifications) Say($"{n1.nextTriggerDate:yyyy-MM-dd HH:mm} {n1.content.title}: {n1.content.body}"); break;
            case "restart": // close and reopen the app: a new process (no listeners of the old one), same save and clock,
                            // the clock moved forward by the step given (restart +1d) while the app is closed
                EngineHost.Quit(); EngineHost.Reset();
                if (a.Length > 1) UnbiasedTime.Advance(ClockStep(a[1]));
                ((System.Collections.IDictionary)typeof(EventManager).GetField("listeners", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(EventManager.Instance)).Clear();
                // Resetting `scene` to -1 makes the startup scene report again, even when its
                // build index matches the one before.
                Scenes.Register(); EngineHost.Start(); scene = -1; SceneCheck(); break;
            case "quit": EngineHost.Quit(); return false;
            default: Say("unknown command: " + a[0]); break;
        }
        return true;
    }

    /// <summary>A clock step: +Nd, +Nh or +Nm.</summary>
    static TimeSpan ClockStep(string s)
    {
        // The first character is skipped and the last is the unit. For example "+90m" gives n = 90
        // and 'm', so 90 minutes. Any unit other than 'd' or 'h' is taken as minutes.
        int n = int.Parse(s.Substring(1, s.Length - 2));
        char u = s[s.Length - 1];
        return u == 'd' ? TimeSpan.FromDays(n) : u == 'h' ? TimeSpan.FromHours(n) : TimeSpan.FromMinutes(n);
    }

    /// <summary>
    /// Build index of the last reported scene; -1 means nothing has been reported yet.
    /// </summary>
    static int scene = -1;

    /// <summary>Frames for the given game time; a change of the active scene is reported.</summary>
    static void Wait(float seconds)
    {
        // Runs one frame per step until the time is covered. With step 1/30, `Wait(0.5)` runs 15
        // frames; the 1e-5 margin stops rounding in the sum from adding a 16th. `Wait(0)` runs
        // none.
        for (double t = 0; t < seconds - 1e-5; t += step)
        {
            EngineHost.Frame(step);
            SceneCheck();
        }
    }

    static void SceneCheck()
    {
        var s = SceneManager.GetActiveScene();
        // The assignment inside the message records the new index, so each scene change is printed
        // once.
        if (s.buildIndex != scene) Say($"scene {scene = s.buildIndex} {s.name} at {Time.realtimeSinceStartup:0.##} s");
    }

    /// <summary>A board cell (match-3: GameController's own grid) or, elsewhere, a world point, as a screen point.</summary>
    static Vector2 Cell(string x, string y)
    {
        var gc = UnityEngine.Object.FindObjectOfType<GameController>();
        // With a board present, x and y are integer grid indices; otherwise they are parsed as
        // world coordinates. `Camera.main` then turns the point into screen space.
        Vector3 world = gc != null ? gc.GetPosition(int.Parse(x), int.Parse(y)) : new Vector3(F(x), F(y), 0);
        return Camera.main.WorldToScreenPoint(world);
    }

    /// <summary>NAME, or NAME#k: the k-th (from 1) object the player sees by that name or path (as GameObject.Find
    /// matches it), in the order Find takes them.</summary>
    static void Tap(string name)
    {
        int hash = name.LastIndexOf('#'), k = 1;
        // "Play#2" gives name "Play" and k = 2. A '#' at index 0 stays part of the name. A failed
        // `TryParse` sets k to 0, so it is reset to 1.
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out k)) name = name.Substring(0, hash);
        else k = 1;
        // A leading '/' anchors the path at a root object; the last segment is the object's own
        // name.
        var path = name.TrimStart('/').Split('/');
        var go = UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => g.name == path[^1] && Seen(g) && OnPath(g.transform, path, name.StartsWith("/")))
            .Skip(k - 1).FirstOrDefault();
        if (go == null) { Say($"no active object {name}" + (k > 1 ? $" #{k}" : "")); return; }
        // As the event system does: every click handler on the object (Button, Toggle, DoozyUI UIButton) gets the click.
        var handlers = go.GetComponentsInChildren<IPointerClickHandler>().Where(h => ((Component)h).gameObject == go).ToList();
        if (handlers.Count == 0) { Say($"{name} is not a button"); return; }
        foreach (var h in handlers) h.OnPointerClick(new PointerEventData { position = Input.mousePosition });
        // One frame lets the click's effects show before the next command.
        Wait(step);
    }

    static bool OnPath(Transform t, string[] path, bool fromRoot)
    {
        int i = path.Length - 1;
        // Climbs the parents while their names match the path from right to left. For "Menu/Play",
        // the object Play with a parent named Menu reaches i = 0 and matches.
        while (i > 0 && t.parent != null && t.parent.name == path[i - 1]) { t = t.parent; i--; }
        return i == 0 && (!fromRoot || t.parent == null);
    }

    /// <summary>Active, and not inside a DoozyUI element that is hidden (one that stays on when hidden keeps its objects
    /// active): what the player sees.</summary>
    static bool Seen(GameObject go)
    {
        if (!go.activeInHierarchy) return false;
        for (var t = go.transform; t != null; t = t.parent)
            if (t.GetComponent<DoozyUI.UIElement>() is DoozyUI.UIElement e && !e.isVisible) return false;
        return true;
    }

    static void Call(string target, string arg)
    {
        // The last dot splits type from method, so "Ns.Type.Method" works. With no dot,
        // `Substring` throws, and `Main` prints the error.
        int dot = target.LastIndexOf('.');
        string typeName = target.Substring(0, dot), method = target.Substring(dot + 1);
        var type = typeof(GameManager).Assembly.GetTypes().FirstOrDefault(t => t.FullName == typeName || t.Name == typeName);
        // A profile of the player (not a scene object) is reached through GameManager.PlayerProfile, as the game's code does.
        object comp = type == null ? null : typeof(Component).IsAssignableFrom(type) ? UnityEngine.Object.FindObjectOfType(type)
            : type == typeof(PlayerProfile) ? GameManager.Instance?.PlayerProfile
            : typeof(PlayerProfile).GetProperties().FirstOrDefault(p => p.PropertyType == type)?.GetValue(GameManager.Instance?.PlayerProfile)
              ?? typeof(PlayerProfile).GetFields().FirstOrDefault(f => f.FieldType == type)?.GetValue(GameManager.Instance?.PlayerProfile);
        if (comp == null) { Say($"no live {typeName}"); return; }
        // Takes the first public instance method with the name whose required parameter count
        // fits: none without an argument, at most one with it.
        var m = type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .FirstOrDefault(x => x.Name == method && x.GetParameters().Count(p => !p.IsOptional) <= (arg == null ? 0 : 1) && x.GetParameters().Length >= (arg == null ? 0 : 1));
        if (m == null) { Say($"no public {method} on {typeName} taking {(arg == null ? 0 : 1)} argument"); return; }
        // Only the first parameter receives the converted argument; the rest take their declared
        // defaults.
        object[] args = m.GetParameters().Select((p, i) => i == 0 && arg != null ? Convert(arg, p.ParameterType) : p.DefaultValue).ToArray();
        var r = m.Invoke(comp, args);
        // A returned Task is not awaited and not printed; other non-void results print as "=
        // value".
        if (m.ReturnType != typeof(void) && !(r is System.Threading.Tasks.Task)) Say($"= {r}");
        Wait(step);
    }

    static object Convert(string s, Type t) =>
        t == typeof(string) ? s : t.IsEnum ? Enum.Parse(t, s, true) : System.Convert.ChangeType(s, t, Inv);

    static void Screen()
    {
        var scene = SceneManager.GetActiveScene();
        Say($"scene {scene.buildIndex} {scene.name}");
        foreach (var root in UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => g.transform.parent == null))
            Dump(root.transform, 1);
    }

    static void Dump(Transform t, int depth)
    {
        var go = t.gameObject;
        // An inactive object, or one with a hidden `UIElement`, is skipped along with its whole
        // subtree.
        if (!go.activeSelf || go.GetComponent<DoozyUI.UIElement>() is DoozyUI.UIElement e && !e.isVisible) return;
        var parts = new List<string>();
        if (go.GetComponent<Camera>() is Camera cam && cam.CompareTag("MainCamera")) parts.Add(FormattableString.Invariant($"at=({t.position.x:0.##}, {t.position.y:0.##})"));
        // Newlines are escaped so each object stays on one output line.
        if (go.GetComponent<TMP_Text>() is TMP_Text tmp) parts.Add($"text=\"{tmp.text?.Replace("\n", "\\n")}\"");
        if (go.GetComponent<Text>() is Text txt) parts.Add($"text=\"{txt.text?.Replace("\n", "\\n")}\"");
        if (go.GetComponent<Slider>() is Slider sl) parts.Add("value=" + sl.value.ToString("0.###", Inv));
        if (go.GetComponent<Toggle>() is Toggle tg) parts.Add("on=" + tg.isOn);
        if (go.GetComponent<Image>() is Image im && im.sprite != null) parts.Add("sprite=" + im.sprite.name);
        if (go.GetComponent<SpriteRenderer>() is SpriteRenderer sr && sr.sprite != null) parts.Add("sprite=" + sr.sprite.name);
        Say(new string(' ', depth * 2) + go.name + (parts.Count > 0 ? " " + string.Join(" ", parts) : ""));
        for (int i = 0; i < t.childCount; i++) Dump(t.GetChild(i), depth + 1);
    }

    static void Prefs()
    {
        // Saving first writes the current prefs into prefs.json, so the listing shows live values,
        // sorted by ordinal key for a stable order.
        PlayerPrefs.Save();
        var file = Path.Combine(EngineHost.SavePath, "prefs.json");
        if (!File.Exists(file)) { Say("no prefs"); return; }
        var prefs = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(file));
        foreach (var p in prefs.Properties().OrderBy(p => p.Name, StringComparer.Ordinal)) Say($"{p.Name} = {p.Value}");
    }
}
