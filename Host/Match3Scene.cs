// Scene 4 (GamePlay), as its scene file would hold it: GameController with its Match3Config and ObjectPooler (chip,
// slot, block and effect prefabs with the components the code looks up), BattleUIController with its panels,
// LevelInfoPanelUI and TargetPanel; plus a text view of the board for `screen`.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CalreVex;
using DoozyUI;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Match3Scene
{
    const int SlotLayer = 10; // WaitForInputAction tests the slots with layer mask 1024

    public static void Build()
    {
        // Runs are reproducible: each match-3 scene starts from the same random state (typed swaps stay valid).
        UnityEngine.Random.InitState(3);
        var gc = New<GameController>("GameController")
            .Set("match3Config", (Match3Config)EngineHost.LoadAsset("config/Match3 Configuration", typeof(Match3Config)))
            .Set("pooler", Pooler());
        var ui = New<BattleUIController>("UIController")
            .Set("notEnoughResoucePanelPrefab", EngineHost.MakeAsset(() => Scenes.NotificationPopup(new GameObject("NotEnoughResoucePanel").AddComponent<PopupNotificationUI>())));
        Wire(ui, 2);
        var info = Scenes.Get<LevelInfoPanelUI>(ui, "levelInfoIUPanel");
        var lose = Child(ui, "loseBattlePanel", typeof(LoseBattlePanel), 1);
        ui.Set("loseBattlePanel", lose.GetComponent<UIElement>());
        lose.GetComponent<UIElement>().startHidden = true;
        lose.gameObject.SetActive(false);
        var boosters = Scenes.Get<List<Booster>>(Scenes.Get<BoosterPanel>(ui, "boosterPanel"), "boosterList");
        for (int i = 0; i < boosters.Count; i++) boosters[i].Set("type", (BoosterType)(i + 1)); // hammer, cross, multi-line
        // No tutorial steps (level 1's tutorial is added by the story/tutorial part of the scene, StoryTutorialsSettings).
        Scenes.Get<Match3TutorialData>(ui, "tutorialData").Set("tutorialDataDict", new Dictionary<int, List<Match3TutorialStepData>>());
        Scenes.Get<WinBattlePanel>(ui, "winBattlePanel").Set("congratSentences", new[] { Art("congrat_great"), Art("congrat_excellent") }).Set("txtMatch", Enumerable.Range(0, 10).Select(i => Text(ui.transform, "txtMatch" + i)).ToArray());
        gc.Set("targetController", info);
        EngineHost.FillBlanks(ui.gameObject);
        var win = Scenes.Get<WinBattlePanel>(ui, "winBattlePanel");
        Scenes.Get<UIElement>(win, "uiElement").OnInAnimationsFinish.AddListener(win.OnShown);
        WinGifts(win);
        Scenes.Get<TextMeshProUGUI>(lose, "levelTxt").text = "Level {0}";
        EngineHost.FillBlanks(gc.gameObject);
        var score = New<ScoreBoard>("ScoreBoard");
        score.Set("stars", Enumerable.Range(0, 3).Select(i => Child<RectTransform>(score.transform, "star" + i)).ToList());
        EngineHost.FillBlanks(score.gameObject);
        New<BoardView>("Board");
    }

    // ---- prefabs ----

    static ObjectPooler Pooler() => EngineHost.MakeAsset(() =>
    {
        var p = ScriptableObject.CreateInstance<ObjectPooler>();
        var chips = new GameObject[52];
        for (int i = 1; i <= 6; i++) chips[i] = ChipPrefab<Chip>((ChipType)i);
        chips[(int)ChipType.HorizontalLineBreaker] = ChipPrefab<HorizontalLineBreakChip>(ChipType.HorizontalLineBreaker);
        chips[(int)ChipType.VerticalLineBreaker] = ChipPrefab<VerticalLineBreakChip>(ChipType.VerticalLineBreaker);
        chips[(int)ChipType.MultiLineBreaker] = ChipPrefab<MultiLineBreakChip>(ChipType.MultiLineBreaker);
        chips[(int)ChipType.CrossBreaker] = ChipPrefab<CrossBreakChip>(ChipType.CrossBreaker);
        chips[(int)ChipType.BombBreaker] = ChipPrefab<BombChip>(ChipType.BombBreaker);
        chips[(int)ChipType.RainbowBreaker] = ChipPrefab<RainbowChip>(ChipType.RainbowBreaker);
        chips[(int)ChipType.Dynamite] = ChipPrefab<BombChip>(ChipType.Dynamite); // a T/L of six (Combine.SetSpecialChip)
        chips[(int)ChipType.TntBarrel] = ChipPrefab<BombChip>(ChipType.TntBarrel); // of seven or more
        p.Set("chipList", chips);
        p.Set("chipBreakEffectList", chips.Select((c, i) => c == null ? null : Plain("Break" + c.name)).ToArray());
        var slot = Prefab<Slot>("Slot", s =>
        {
            s.gameObject.layer = SlotLayer;
            var box = s.gameObject.AddComponent<BoxCollider2D>();
            box.size = new Vector2(1.28f, 1.28f);
            s.Set("boxCollider", box);
            s.Set("borders", Enumerable.Range(0, 4).Select(i => Child<SpriteRenderer>(s.transform, "border" + i)).ToList());
        });
        p.Set("slotList", new[] { Prefab<EmptySlot>("EmptySlot"), slot });
        var blocks = new GameObject[45];
        blocks[(int)BlockType.Ice] = Prefab<Ice>("Ice", b => b.Set("totalBreakTime", 1).Set("canContainChip", true).Set("canChipDrop", false)
            .Set("canChipSwap", false).Set("isChipMatchable", true).Set("chipCategoryList", new List<byte> { 1, 2 }).Set("brokenSpriteList", new List<Sprite> { Art("ice_1") })
            .Set("brokenBackSpriteList", new List<Sprite> { Art("ice_back_1") }));
        p.Set("blockList", blocks);
        p.Set("blockBreakEffectList", blocks.Select(b => b == null ? null : Plain("Break" + b.name)).ToArray());
        var effects = new GameObject[Enum.GetValues(typeof(EffectType)).Cast<byte>().Max() + 1];
        foreach (EffectType t in Enum.GetValues(typeof(EffectType)))
            effects[(int)t] = t == EffectType.TurnerEffect || t == EffectType.RollingPinEffect || t == EffectType.CleanerEffect
                ? Prefab<SpecialChipEffect>(t.ToString(), e => e.Set("type", t))
                : t == EffectType.AutoAimRocket ? Prefab<AutoAimRocketEffect>(t.ToString())
                : t == EffectType.RainbowLight ? Prefab<RainbowLightEffect>(t.ToString(), e => e.Set("effectType", t).Set("_renderer", e.GetComponent<SpriteRenderer>()))
                : Plain(t.ToString(), true);
        p.Set("effectList", effects);
        p.Set("chipScoreText", Prefab<ItemScore>("ChipScore"));
        p.Set("slotHighlight", Plain("SlotHighlight"));
        p.Set("exitPoint", Plain("ExitPoint"));
        foreach (var f in new[] { "groundBreakEffectList", "groundList", "environmentItemList", "teleportList", "wallList", "obstacleList",
                     "treasureList", "butterflyList", "rocketBoxList", "lawnMoverList", "colorBoxList", "boxBreakEffectList", "characterList" })
            p.Set(f, new GameObject[20]);
        return p;
    });

    /// <summary>A chip prefab: its PaletteItem names its type (Chip.GetChipType reads it).</summary>
    static GameObject ChipPrefab<T>(ChipType type) where T : Chip => Prefab<T>(type.ToString(), c =>
    {
        var palette = c.gameObject.AddComponent<PaletteItem>();
        palette.itemInfo = new ItemInfo((byte)ItemLayer.Chip, (byte)type, 0);
        palette.itemName = type.ToString();
        c.Set("paletteItem", palette);
    });

    static GameObject Prefab<T>(string name, Action<T> setup = null) where T : Component
    {
        var c = new GameObject(name).AddComponent<T>();
        c.gameObject.AddComponent<SpriteRenderer>().sprite = Art(name.ToLowerInvariant());
        if (c is Item || c is BaseSlot) c.Set("_renderer", c.GetComponent<SpriteRenderer>());
        setup?.Invoke(c);
        EngineHost.FillBlanks(c.gameObject);
        return c.gameObject;
    }

    static T Child<T>(Transform parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    static TMP_Text Text(Transform parent, string name) => Child<TextMeshProUGUI>(parent, name);

    static GameObject Plain(string name, bool sprite = false)
    {
        var go = new GameObject(name);
        if (sprite) go.AddComponent<SpriteRenderer>();
        return go;
    }

    static Sprite Art(string name) => (Sprite)EngineHost.LoadAsset("match3/" + name, typeof(Sprite));

    // ---- the offline event's tower and gifts ----

    /// <summary>The win panel's offline event part: its tower, a gift per milestone on the progress bar and the gift that
    /// opens in the reward panel (its Spine "export" cues the rewards), the reward panel's tap wired to TapGift.</summary>
    static void WinGifts(WinBattlePanel win)
    {
        OfflineTower(Scenes.Get<OfflineEventPanel>(win, "offlineEventTower"));
        int n = GameManager.Instance.OfflineEventInfoData.offlineEventInfos.Count;
        var reward = Scenes.Get<GameObject>(win, "rewardPanel").transform;
        var opening = ScriptableObject.CreateInstance<SkeletonDataAsset>();
        opening.animations.Add(new SkeletonDataAsset.AnimationInfo { name = "export", duration = 1f, events = new[] { 0.5f } });
        win.Set("giftsAnim", Enumerable.Range(0, n).Select(i => Child<SkeletonGraphic>(win.transform, "gift" + i)).ToArray())
            .Set("giftsOpenAnim", Enumerable.Range(0, n).Select(i =>
            {
                var g = Child<SkeletonGraphic>(reward, "giftOpen" + i);
                g.skeletonDataAsset = opening;
                g.gameObject.SetActive(false);
                return g;
            }).ToArray());
        var tap = Scenes.Get<Button>(win, "btnTapGift");
        tap.transform.SetParent(reward, false);
        tap.onClick.AddListener(win.TapGift);
    }

    /// <summary>An OfflineEventPanel as the scene holds it: a dot per win up to the last milestone, a gift box per
    /// milestone (its place, canvas, button and Spine gift), the reached/unreached star and dot sprites, the tower's
    /// Spine starting on its ground floor.</summary>
    internal static void OfflineTower(OfflineEventPanel tower)
    {
        var infos = GameManager.Instance.OfflineEventInfoData.offlineEventInfos;
        EngineHost.FillBlanks(tower.gameObject);
        var dots = Scenes.Get<List<DotItem>>(tower, "dotListImage");
        while (dots.Count < infos[infos.Count - 1].Match) dots.Add(Child<DotItem>(tower.transform, "dotListImage" + dots.Count));
        foreach (var d in dots) EngineHost.FillBlanks(d.gameObject);
        var boxes = Enumerable.Range(0, infos.Count).Select(i => Child<RectTransform>(tower.transform, "btnGiftBox" + i)).ToArray();
        tower.Set("dotListImage", dots).Set("giftList", boxes)
            .Set("imgCanvas", boxes.Select(b => b.gameObject.AddComponent<Canvas>()).ToArray())
            .Set("btnGiftBox", boxes.Select(b => b.gameObject.AddComponent<Button>()).ToArray())
            .Set("giftsAnim", boxes.Select(b => Child<SkeletonGraphic>(b, "gift")).ToArray())
            .Set("Star", new[] { Art("offline_star_off"), Art("offline_star_on") })
            .Set("Dots", new[] { Art("offline_dot_off"), Art("offline_dot_on") });
        Scenes.Get<SkeletonGraphic>(tower, "towerAnim").startingAnimation = AnimatorParameters.Level + 0;
    }

    // ---- scene objects ----

    static T New<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();

    static bool IsOwn(Type t) => t.Assembly == typeof(GameController).Assembly && (t.Namespace == null || t.Namespace.StartsWith("CalreVex"));

    /// <summary>Each unset serialized field of the game's own component types gets a child carrying it (lists
    /// three), down to the given depth, as the panels a scene holds under its UI root.</summary>
    internal static void Wire(Component c, int depth)
    {
        for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsStatic || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || f.GetValue(c) is UnityEngine.Object o && o) continue;
                var ft = f.FieldType;
                var et = ft.IsArray ? ft.GetElementType() : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
                if (et != null && typeof(Component).IsAssignableFrom(et) && IsOwn(et) && !et.IsAbstract)
                {
                    var a = Array.CreateInstance(et, 3);
                    for (int i = 0; i < 3; i++) a.SetValue(Child(c, f.Name + i, et, depth), i);
                    f.SetValue(c, ft.IsArray ? a : Activator.CreateInstance(ft, a));
                }
                else if (typeof(Component).IsAssignableFrom(ft) && IsOwn(ft) && !ft.IsAbstract)
                    f.SetValue(c, Child(c, f.Name, ft, depth));
            }
    }

    static Component Child(Component owner, string name, Type t, int depth)
    {
        var go = new GameObject(name);
        go.transform.SetParent(owner.transform, false);
        var c = go.AddComponent(t);
        if (c is BaseUI p)
        {
            // TargetPanel hides its element and goes on to start the game, so its element is a child view.
            var e = c is TargetPanel ? Child<UIElement>(go.transform, name + "View") : go.GetComponent<UIElement>() ?? go.AddComponent<UIElement>();
            e.elementName = name;
            e.OnInAnimationsStart.AddListener(p.OnInAnimationStart);
            e.OnInAnimationsFinish.AddListener(p.OnInAnimationFinish);
            e.OnOutAnimationsStart.AddListener(p.OnOutAnimationStart);
            e.OnOutAnimationsFinish.AddListener(p.OnOutAnimationFinish);
            p.Set("uIElement", e);
        }
        // Panels shown on demand start hidden, as DoozyUI's "start hidden" leaves them.
        if (c is BaseUI && (c is PreStartPanel || c is PreEndPanel || c is WinBattlePanel || c is PiggyBankMatch3Panel))
        {
            go.GetComponent<UIElement>().startHidden = true;
            go.SetActive(false);
        }
        if (depth > 0) Wire(c, depth - 1);
        return c;
    }
}

/// <summary>The Host's text view of the board: one line a row, top row first, a letter per chip
/// (R G P Y K B colours, H/V rockets, M multi-line, X cross, O bomb, D dynamite, T TNT, W rainbow; lower case under a block, . empty).</summary>
public class BoardView : MonoBehaviour
{
    TextMeshProUGUI text;

    void Awake() => text = gameObject.AddComponent<TextMeshProUGUI>();

    void LateUpdate()
    {
        var gc = GameController.Instance;
        if (gc == null || gc.Slots == null || gc.Setting == null) return;
        var rows = new string[gc.Setting.totalRows];
        for (int r = gc.Setting.totalRows - 1; r >= 0; r--)
        {
            var line = new char[gc.Setting.totalColumns];
            for (int c = 0; c < line.Length; c++)
            {
                var s = gc.GetNormalSlot(c, r);
                var chip = s?.InnerChip;
                char ch = chip == null ? '.' : Letter(chip.Info.itemType);
                line[c] = s != null && s.InnerBlock != null && s.InnerBlock.Count > 0 ? char.ToLowerInvariant(ch) : ch;
            }
            rows[gc.Setting.totalRows - 1 - r] = new string(line);
        }
        text.text = string.Join("|", rows);
    }

    static char Letter(byte t) => (ChipType)t switch
    {
        ChipType.Red => 'R', ChipType.Green => 'G', ChipType.Purple => 'P', ChipType.Yellow => 'Y', ChipType.Pink => 'K', ChipType.Blue => 'B',
        ChipType.HorizontalLineBreaker => 'H', ChipType.VerticalLineBreaker => 'V', ChipType.MultiLineBreaker => 'M',
        ChipType.CrossBreaker => 'X', ChipType.BombBreaker => 'O', ChipType.Dynamite => 'D', ChipType.TntBarrel => 'T', ChipType.RainbowBreaker => 'W', _ => '?',
    };
}
