// What each build-index scene holds (UnityConstants.Scenes), as its scene file would: the root objects, their
// components and the field values the game reads; plus the prefabs the asset bundles hold, built in code.
// Unset engine/plug-in fields are blank placeholders (EngineHost.FillBlanks); the game's own fields are set here.
using System;
using System.Reflection;
using DoozyUI;
using Polyglot;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using S = UnityConstants.Scenes;

public static partial class Scenes
{
    public static void Register()
    {
        EngineHost.RegisterScene(S.Scn_Loading, nameof(S.Scn_Loading), Loading);
        EngineHost.RegisterScene(S.First_scene, nameof(S.First_scene), First);
        EngineHost.RegisterScene(S.Scn_Story, nameof(S.Scn_Story), With(S.Scn_Story, Story));
        EngineHost.RegisterScene(S.MainMenu, nameof(S.MainMenu), With(S.MainMenu, MainMenu));
        EngineHost.RegisterScene(S.GamePlay, nameof(S.GamePlay), With(S.GamePlay, GamePlay));
        TalkCharacters();
        EngineHost.RegisterAsset("guest/GuestPooler", () => ScriptableObject.CreateInstance<GuestPooler>().Set("guestList", new GameObject[0]));
        EngineHost.RegisterAsset("story/AnimationStory", () =>
        {
            var anim = Add<SkeletonAnimation>("AnimationStory");
            anim.skeletonDataAsset = Art<SkeletonDataAsset>("story/AnimationStory_SkeletonData");
            return anim.gameObject;
        });
    }

    // ---- 0: the first screen; downloads the bundles ----
    static void Loading()
    {
        MainCamera();
        var panel = Add<LoadingUIPanel>("LoadingUIPanel")
            .Set("environment", AssetBundleEnvironment.Localhost)
            .Set("localhostUrl", EngineHost.DataPath);
        var hint = Add<TextMeshProUGUI>("hintTxtKey", panel.transform);
        panel.Set("hintTxtKey", hint.gameObject.AddComponent<LocalizedTextMeshProUGUI>().Set("text", hint));
        EngineHost.FillBlanks(panel.gameObject);
        Get<TextMeshProUGUI>(panel, "txtLoading").text = "Loading ...";

        var popup = Add<UIElement>("ErrorMessagePopup");
        popup.gameObject.SetActive(false);
        popup.elementName = "ErrorMessagePopup";
        popup.elementCategory = "Match3";
        Add<TextMeshProUGUI>("TxtMessage", popup.transform).text = "Cannot connect to the server.";
        Add<Button>("BtnRetry", popup.transform).onClick.AddListener(panel.RetryLoading);
        EngineHost.FillBlanks(popup.gameObject);
    }

    // ---- 1: loaded additively by scene 0; the persistent managers ----
    static void First()
    {
        var gm = Add<GameManager>("GameManager");
        gm.Pooler = ScriptableObject.CreateInstance<ObjectPooler>();
        HubPooler(gm.Pooler);
        gm.RoomBgList = new[] { Art<Sprite>("roombg/Room_1") };

        var sound = Add<SoundController>("SoundController");
        sound.EffectSoundData = (SoundData)EngineHost.LoadAsset("sound/EffectSoundData", typeof(SoundData));
        EngineHost.FillBlanks(sound.gameObject);

        var screen = Add<LoadingScreen>("LoadingScreen")
            .Set("hintSprites", new[] { Art<Sprite>("hint_1"), Art<Sprite>("hint_2"), Art<Sprite>("hint_3") });
        EngineHost.FillBlanks(screen.gameObject);
        Get<TextMeshProUGUI>(screen, "loadingTxt").text = "Loading";
        Get<TextMeshProUGUI>(screen, "dotTxt").text = "...";

        Add<FacebookController>("FacebookController");
    }

    // ---- 2: the intro story (new players) ----
    static void Story()
    {
        MainCamera();
        var story = Add<StoryController>("StoryController").Set("storyMusic", Art<AudioClip>("story_music"));
        EngineHost.FillBlanks(story.gameObject);
        Get<Button>(story, "skipButton").onClick.AddListener(story.BtnSkipClick);
    }

    // ---- 3: the room and decor hub (what its Awake/Start path dereferences) ----
    static void MainMenu()
    {
        RoomHub();
    }

    // ---- 4: match-3 ----
    static void GamePlay()
    {
        MainCamera();
        Match3Scene.Build();
    }

    // The parts of a scene that serve one group of jobs; each is built in its own file.
    static Action With(int scene, Action build) => () =>
    {
        build();
        AroundLevel(scene);
        RewardPanels(scene);
        ShopPanels(scene);
        EventPanels(scene);
        StoryTutorialsSettings(scene);
    };

    static partial void AroundLevel(int scene);
    static partial void RewardPanels(int scene);
    static partial void ShopPanels(int scene);
    static partial void EventPanels(int scene);
    static partial void StoryTutorialsSettings(int scene);

    // ---- helpers ----
    static void MainCamera() => Add<Camera>("Main Camera").gameObject.tag = "MainCamera";

    static T Add<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// <summary>A child carrying the game's own component a field of the owner names, set into that field.</summary>
    static Component Own(Component owner, string field)
    {
        var f = Field(owner.GetType(), field);
        var go = new GameObject(field);
        go.transform.SetParent(owner.transform, false);
        var c = go.AddComponent(f.FieldType);
        f.SetValue(owner, c);
        return c;
    }

    /// <summary>A prefab (an asset: no Awake until instantiated) carrying t, built on first load. A popup (BaseUI)
    /// has its UIElement on its own object, the animation events wired to its handlers as in the inspector.</summary>
    static Component Prefab(Type t, string name)
    {
        EngineHost.RegisterAsset("prefabs/" + name, () =>
        {
            var c = new GameObject(name).AddComponent(t);
            if (c is BaseUI p)
            {
                var e = p.gameObject.AddComponent<UIElement>();
                e.elementName = name;
                e.elementCategory = "Popup";
                e.OnInAnimationsStart.AddListener(p.OnInAnimationStart);
                e.OnInAnimationsFinish.AddListener(p.OnInAnimationFinish);
                e.OnOutAnimationsStart.AddListener(p.OnOutAnimationStart);
                e.OnOutAnimationsFinish.AddListener(p.OnOutAnimationFinish);
                p.Set("uIElement", e);
            }
            switch (c)
            {
                case TutorialControllerUI tut:
                    Own(tut, "tutorialData");
                    Own(tut, "swipeRoomTutUI");
                    break;
                case DailyGiftUICanvas daily:
                    Many(daily, "itemUIList", 5);
                    foreach (var f in new[] { "spritesLock", "spritesUnLock", "spritesReceived" })
                        daily.Set(f, Array.ConvertAll(new int[5], _ => Art<Sprite>("daily_" + f)));
                    break;
            }
            EngineHost.FillBlanks(c.gameObject);
            return c.gameObject;
        });
        return (Component)EngineHost.LoadAsset("prefabs/" + name, t);
    }

    /// <summary>An array or list field filled with n children carrying its element type.</summary>
    static void Many(Component owner, string field, int n)
    {
        var f = Field(owner.GetType(), field);
        var t = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
        var a = Array.CreateInstance(t, n);
        for (int i = 0; i < n; i++)
        {
            var go = new GameObject($"{field}{i}");
            go.transform.SetParent(owner.transform, false);
            a.SetValue(go.GetComponent(t) ?? go.AddComponent(t), i);
        }
        f.SetValue(owner, f.FieldType.IsArray ? a : Activator.CreateInstance(f.FieldType, a));
    }

    static T Art<T>(string path) where T : UnityEngine.Object => (T)EngineHost.LoadAsset(path, typeof(T));

    internal static FieldInfo Field(Type t, string name)
    {
        for (; t != null; t = t.BaseType)
            if (t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) is FieldInfo f)
                return f;
        throw new MissingFieldException(name);
    }

    /// <summary>Sets a serialized field as the inspector would.</summary>
    internal static T Set<T>(this T o, string field, object value)
    {
        Field(o.GetType(), field).SetValue(o, value);
        return o;
    }

    internal static V Get<V>(object o, string field) => (V)Field(o.GetType(), field).GetValue(o);
}
