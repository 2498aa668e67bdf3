// Around a level: scene 3's pre-level panel (auto boosters, Play), the random-booster offer and the
// buy-lives popup; scene 4's booster toggles (hammer, cross breaker, free switch), the out-of-moves offer, the
// buy-lives popup again, the settings/pause panel and the quit dialog. Buttons are named as the scripts tap them.
using System;
using System.Collections.Generic;
using System.Reflection;
using DoozyUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using S = UnityConstants.Scenes;

public static partial class Scenes
{
    static partial void AroundLevel(int scene)
    {
        if (scene == S.MainMenu) AroundRoom(UnityEngine.Object.FindObjectOfType<MainMenuUIController>());
        else if (scene == S.GamePlay && UnityEngine.Object.FindObjectOfType<BattleUIController>() is BattleUIController battle) AroundBattle(battle);
    }

    static void AroundRoom(MainMenuUIController ui)
    {
        // The pre-level panel: the room's "PreBattlePanel" element carries PreStartPanel.
        var element = Get<UIElement>(ui, "preStartPanel");
        PreBattle(element.gameObject.AddComponent<PreStartPanel>(), element);
        Get<Transform>(ui.BottomMainUI, "btnPlay").gameObject.AddComponent<Button>().onClick.AddListener(() => UIManager.ShowUiElement("PreBattlePanel", "Match3"));
        EngineHost.MakeAsset(() =>
        {
            var lives = Get<BuyLivesPanelUI>(ui, "Pref_buyLivesPanelUI");
            if (lives.UiElement.elementName == "BuyLivesPanel") return 0;
            BuyLives(lives);
            RandomBooster(Get<RandomBoosterPanelUI>(ui, "Pref_randomBoosterPanelUI"));
            return 0;
        });
        Get<Button>(ui.PlayerHudPanel, "liveButton").onClick.AddListener(ui.PlayerHudPanel.ShowbuyLivePanel);
    }

    /// <summary>The pre-level panel, in the room and in match-3 alike (a lost level's Retry shows it): PreStartPanel on
    /// the "PreBattlePanel" element of the Match3 category, its gift boosters, Play and close wired, its offline tower.</summary>
    static void PreBattle(PreStartPanel pre, UIElement element)
    {
        element.elementName = "PreBattlePanel";
        element.elementCategory = "Match3";
        element.startHidden = true;
        element.disableWhenHidden = false;
        Popup(pre, element);
        Match3Scene.Wire(pre, 1);
        pre.Set("characterSprites", new[] { Art<Sprite>("prebattle_character_event"), Art<Sprite>("prebattle_character") });
        EngineHost.FillBlanks(pre.gameObject);
        foreach (var c in pre.GetComponentsInChildren<MonoBehaviour>(true)) EngineHost.FillBlanks(c.gameObject);
        Match3Scene.OfflineTower(Get<OfflineEventPanel>(pre, "offlineEventTower"));
        var boosters = Get<List<AutoBoosterItemUI>>(pre, "boosterList");
        for (int i = 0; i < boosters.Count; i++) Around<Button>(boosters[i], "autoBooster" + i).onClick.AddListener(boosters[i].OnBoosterChosen);
        Around<Button>(pre, "btnPlayLevel").onClick.AddListener(pre.Play);
        Get<UIButton>(pre, "closeBut").OnClick.AddListener(() => element.Hide());
        element.gameObject.SetActive(true); // Start runs once, as in the scene; the element stays hidden until shown
    }

    /// <summary>The buy-lives popup, in the room and in match-3 alike (a lost level's Retry with no lives shows it): its
    /// element named and hidden, one life by the panel's own video button, all lives, and its close.</summary>
    static void BuyLives(BuyLivesPanelUI lives)
    {
        AroundNamed(lives.UiElement, "BuyLivesPanel");
        lives.UiElement.disableWhenHidden = false; // it starts its own show and the purchase's way back: it stays on
        Popup(lives, lives.UiElement);
        TapTarget(lives, "rewardAdsBut", lives.OnRefillOneLiveByAds, "refillOneLive");
        Around<Button>(lives, "refillAllLives").onClick.AddListener(lives.OnRefillAllLive);
        Get<UIButton>(lives, "closeBut").OnClick.AddListener(BackAction(lives));
    }

    /// <summary>The random-booster offer that Play opens above the tutorial levels when no booster is chosen.</summary>
    static void RandomBooster(RandomBoosterPanelUI offer)
    {
        AroundNamed(offer.UiElement, "RandomBoosterPanel");
        Popup(offer, offer.UiElement);
        offer.Set("arrSprite", Array.ConvertAll(new[] { "rocket", "bomb", "rainbow" }, n => Art<Sprite>("random_booster_" + n)));
        Around<Button>(offer, "buyBoosterByDollar").onClick.AddListener(offer.BuyBoosterByDollar);
        Around<Button>(offer, "buyBoosterByVideo").onClick.AddListener(offer.BuyBoosterByWatchingVideo);
        Around<Button>(offer, "randomBoosterClose").onClick.AddListener(offer.Close); // no thanks: the level without one
    }

    static void AroundBattle(BattleUIController battle)
    {
        var pre = Get<PreStartPanel>(battle, "preStartPanel");
        PreBattle(pre, pre.UiElement);
        // The offer in this scene too: a lost level's Retry plays through the pre-level panel.
        var offer = Add<RandomBoosterPanelUI>("RandomBoosterPanel", battle.transform);
        offer.Set("uIElement", offer.gameObject.AddComponent<UIElement>()); // on its own object, as the room's prefab has it
        EngineHost.FillBlanks(offer.gameObject);
        RandomBooster(offer);
        var lives = (BuyLivesPanelUI)BattlePrefab(battle, "buyLivePanelPrefab", typeof(BuyLivesPanelUI), "buyLivesPanelUI");
        battle.Set("buyLivePanelPrefab", lives);
        EngineHost.MakeAsset(() => { BuyLives(lives); return 0; });
        // The three default boosters: toggles of one group, their quantities from the profile.
        var panel = battle.BoosterPanel;
        var group = Get<ToggleGroup>(panel, "toggleGroup");
        group.allowSwitchOff = true; // a chosen booster can be put back
        var list = Get<List<Booster>>(panel, "boosterList");
        var names = new[] { "hammer", "crossBreaker", "freeSwitch" };
        list[2].Set("type", CalreVex.BoosterType.FreeSwitch);
        for (int i = 0; i < list.Count; i++)
        {
            var b = list[i];
            b.name = names[i];
            var toggle = b.GetComponent<Toggle>() ?? b.gameObject.AddComponent<Toggle>();
            toggle.group = group;
            toggle.onValueChanged.AddListener(b.Select);
        }
        panel.Set("defaultBoosters", list.ConvertAll(b => b.transform).ToArray());
        // The hammer's strike is a Spine animation.
        var hammer = Get<GameObject[]>(Get<ObjectPooler>(GameController.Instance, "pooler"), "effectList")[(int)CalreVex.EffectType.InGameHammer];
        if (!hammer.GetComponent<Spine.Unity.SkeletonAnimation>()) EngineHost.MakeAsset(() => hammer.AddComponent<Spine.Unity.SkeletonAnimation>());

        // Out of moves: buy 5 moves (30 s), watch a video, or give up.
        var end = Get<PreEndPanel>(battle, "preEndPanel");
        end.UiElement.disableWhenHidden = false;
        end.gameObject.SetActive(true); // hidden but live, as DoozyUI's "start hidden" leaves it: its Start sets the first price
        AroundNamed(end.UiElement, "PreEndPanel");
        Around<Button>(end, "btnMoreMoves").onClick.AddListener(end.AddMoreMoveByDollar);
        TapTarget(end, "watchVideoButton", end.AddMoveByWatchVideo, "btnMovesByVideo"); // hidden once a video has paid
        var giveUp = Around<Button>(end, "btnGiveUp").onClick; // the scene's button also hides the offer
        giveUp.AddListener(end.GoToGameOver);
        giveUp.AddListener(() => end.UiElement.Hide());

        // Pause: the settings panel and its quit dialog (an element instantiated by the controller).
        var settings = Add<BattleSettingPanel>("BattleSettingPanel", battle.transform);
        var view = Around<UIElement>(settings, "settingsView"); // shown from level 5 on; the pause button stays
        settings.Set("uiElement", view);
        foreach (var f in new[] { "soundOn", "soundOff", "musicOn", "musicOff" }) settings.Set(f, Art<Sprite>("setting_" + f));
        EngineHost.FillBlanks(settings.gameObject);
        Around<Button>(view, "btnSound").onClick.AddListener(settings.OnSoundClick);
        Around<Button>(view, "btnMusic").onClick.AddListener(settings.OnMusicClick);
        Around<Button>(settings, "btnPause").onClick.AddListener(settings.OnQuitButtonClick);
        var quit = (QuitGamePanel)BattlePrefab(battle, "quitGamePanelPrefab", typeof(QuitGamePanel), "QuitMatch3Panel");
        battle.Set("quitGamePanelPrefab", quit.UiElement);
        EngineHost.MakeAsset(() =>
        {
            if (quit.UiElement.elementCategory == "Match3") return 0;
            AroundNamed(quit.UiElement, "QuitMatch3Panel");
            Around<Button>(quit, "btnQuitGame").onClick.AddListener(quit.QuitGame);
            Around<Button>(quit, "btnResume").onClick.AddListener(quit.ResumeGame);
            return 0;
        });
    }

    /// <summary>A prefab that a field of the battle UI names, built in place of the child Wire left there.</summary>
    static Component BattlePrefab(BattleUIController battle, string field, Type t, string name)
    {
        if (Get<Component>(battle, field) is Component stray && stray && stray.transform.parent == battle.transform) UnityEngine.Object.DestroyImmediate(stray.gameObject);
        return Prefab(t, name);
    }

    /// <summary>A panel's element as its prefab sets it: by name in the Match3 category, hidden until shown.</summary>
    static void AroundNamed(UIElement e, string name)
    {
        e.elementName = name;
        e.elementCategory = "Match3";
        e.startHidden = true;
    }

    /// <summary>The element's animation events to the panel, through a relay that copies with the prefab.</summary>
    static void Popup(BaseUI p, UIElement e)
    {
        foreach (var ev in new[] { e.OnInAnimationsStart, e.OnInAnimationsFinish, e.OnOutAnimationsStart, e.OnOutAnimationsFinish }) ev.RemoveAllListeners();
        var relay = e.gameObject.AddComponent<PopupRelay>();
        relay.panel = p;
        relay.element = e;
        e.OnInAnimationsStart.AddListener(relay.In);
        e.OnInAnimationsFinish.AddListener(p.OnInAnimationFinish);
        e.OnOutAnimationsStart.AddListener(relay.Out);
        e.OnOutAnimationsFinish.AddListener(relay.OutDone);
        p.Set("uIElement", e);
    }

    static T Around<T>(Component owner, string name) where T : Component => Add<T>(name, owner.transform);
}

/// <summary>A panel's animation events as DoozyUI raises them: hiding an element that is already hidden plays no
/// out animation, so the panel's out handlers run only after it was shown.</summary>
public class PopupRelay : MonoBehaviour
{
    public BaseUI panel;
    public UIElement element;
    bool shown;

    public void In()
    {
        shown = true;
        panel.OnInAnimationStart();
    }

    public void Out()
    {
        if (shown) panel.OnOutAnimationStart();
    }

    public void OutDone()
    {
        if (shown) panel.OnOutAnimationFinish();
        shown = element.isVisible;
    }
}
