// The story's, tutorials' and settings' parts of the scenes: the story's localized logo (2); in the room hub (3) the settings, tip and decor
// tutorial prefabs' content and the developer panels (MenuMenuHack, HackCanvas); in match-3 (4) the first level's
// tutorial and its panel prefab, and the developer panels that act on a level (TestLevelPanel, HackCanvas).
using System.Collections.Generic;
using DoozyUI;
using Polyglot;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using S = UnityConstants.Scenes;

public static partial class Scenes
{
    static partial void StoryTutorialsSettings(int scene) => StoryParts.Build(scene);

    static class StoryParts
    {
        public static void Build(int scene)
        {
            if (scene == S.Scn_Story)
            {
                var logo = Add<SpriteRenderer>("StoryLogo");
                logo.gameObject.AddComponent<LocalizedSpriteRenderer>().Set("imageUI", logo).Set("key", "logo");
            }
            else if (scene == S.GamePlay)
            {
                Match3Tutorial();
                // TestLevelPanel's NextLevel reloads "GamePlay" without the loading screen: it acts from this scene.
                var test = Add<TestLevelPanel>("TestLevelPanel");
                EngineHost.FillBlanks(test.gameObject);
                LevelChoice(Get<Dropdown>(test, "levelDropdown"), 2);
                Cheats(); // its win/lose cheats act on the level
            }
            else if (scene == S.MainMenu)
            {
                var ui = Object.FindObjectOfType<MainMenuUIController>();
                EngineHost.MakeAsset(() =>
                {
                    SettingPanel(Get<SettingUI>(ui, "Pref_setting"));
                    TipPanel(Get<TipPopup>(ui, "Pref_tipPopup"));
                    DecorTutorial(Get<TutorialControllerUI>(ui, "Pref_tutorialUIPanel"));
                    return 0;
                });
                var hack = Add<MenuMenuHack>("MenuMenuHack");
                EngineHost.FillBlanks(hack.gameObject);
                // The inspector's preset entries (the Host types nothing): gold, dollars, stars, silver, videos, room.
                foreach (var (f, v) in new[] { ("goldInput", "500"), ("dollarInput", "50"), ("starInput", "2"), ("silverInput", "10"), ("videoInput", "1"), ("cheatRoom", "2") })
                    Get<InputField>(hack, f).text = v;
                Cheats();
            }
        }

        /// <summary>HackCanvas, its level dropdown and level input preset as in the scene.</summary>
        static void Cheats()
        {
            var cheat = Add<HackCanvas>("HackCanvas");
            EngineHost.FillBlanks(cheat.gameObject);
            LevelChoice(Get<Dropdown>(cheat, "levelDropdown"), 2);
            Get<InputField>(cheat, "match3LevelInput").text = "3";
        }

        /// <summary>Level 1's match-3 tutorial (BattleUIController's Match3TutorialData) and the panel prefab that plays
        /// it: a greeting closed by a tap, then a swap of two highlighted pieces; a skip button on the step panel ends it.</summary>
        static void Match3Tutorial()
        {
            var ui = Object.FindObjectOfType<BattleUIController>();
            if (ui == null) return;
            var old = Get<Match3TutorialUIPanel>(ui, "tutorialPanelPrefab");
            if (old != null) Object.DestroyImmediate(old.gameObject);
            ui.Set("tutorialPanelPrefab", EngineHost.MakeAsset(() =>
            {
                var p = Add<Match3TutorialUIPanel>("Match3TutorialPanel");
                p.Set("uIElement", p.gameObject.AddComponent<UIElement>());
                p.UiElement.elementName = "Match3TutorialPanel";
                var info = Add<UIElement>("instructionPanel", p.transform);
                info.OnInAnimationsFinish.AddListener(p.OnShowText);
                var text = Add<TextMeshProUGUI>("instructionTxt", info.transform);
                p.Set("instructionPanel", info).Set("instructionTxt", text).Set("localizedInstructionTxt", text.gameObject.AddComponent<LocalizedTextMeshProUGUI>().Set("text", text));
                p.Set("pointArrow", Add<TutorialMoveAnim>("pointArrow", p.transform)).Set("swapHand", Add<TutorialMoveAnim>("swapHand", p.transform));
                // the panel a step shows (hidden until the first step, and once the tutorial ends), with the skip button
                var steps = Add<UIElement>("tutorialPanel", p.transform);
                steps.startHidden = true;
                steps.gameObject.SetActive(false);
                p.Set("tutorialPanel", steps);
                Wire(steps, "BtnSkip", p.SkipTutComplete);
                EngineHost.FillBlanks(p.gameObject);
                return p;
            }));
            // The highlight the tutorial's touchable slots sort above (the board's chipHighlight carries a renderer).
            var gc = Object.FindObjectOfType<GameController>();
            var light = gc == null ? null : Get<Transform>(gc, "chipHighlight");
            if (light != null && Get<SpriteRenderer>(gc, "chipHighilightRenderer") == null)
                gc.Set("chipHighilightRenderer", light.GetComponent<SpriteRenderer>() ?? light.gameObject.AddComponent<SpriteRenderer>());
            var data = Get<Match3TutorialData>(ui, "tutorialData") ?? Add<Match3TutorialData>("tutorialData", ui.transform);
            ui.Set("tutorialData", data);
            var swap = new List<Vector2Int> { new Vector2Int(2, 3), new Vector2Int(2, 4) };
            Match3TutorialStepData Step(string message, Match3TutorialTrigger finish, List<Vector2Int> slots = null) =>
                new Match3TutorialStepData().Set("message", message).Set("animName", "Normal").Set("finishTrigger", finish)
                    .Set("highlightSlots", slots).Set("interactableSlots", slots).Set("needSwapHand", slots != null)
                    .Set("swapHandStartPosition", new Vector2(2, 3)).Set("swapHandEndPosition", new Vector2(2, 4));
            data.Set("tutorialDataDict", new Dictionary<int, List<Match3TutorialStepData>>
            {
                [0] = new List<Match3TutorialStepData> { Step("T_M3_1", Match3TutorialTrigger.TouchOnScreen), Step("T_M3_2", Match3TutorialTrigger.FinishSwap, swap) },
            });
        }

        static void Wire(Component owner, string name, UnityAction click) => Add<Button>(name, owner.transform).onClick.AddListener(click);

        static void Localized(LocalizedTextMeshProUGUI text, string key) =>
            text.Set("text", text.gameObject.AddComponent<TextMeshProUGUI>()).Set("key", key);

        /// <summary>A level dropdown listing level indexes 0-3, set to one of them.</summary>
        static void LevelChoice(Dropdown d, int value)
        {
            d.AddOptions(new List<string> { "0", "1", "2", "3" });
            d.value = value;
        }

        static void SettingPanel(SettingUI s)
        {
            s.Set("bgLogin", Art<Sprite>("btn_login")).Set("bgLogOut", Art<Sprite>("btn_logout"))
                .Set("spriteOn", Art<Sprite>("btn_on")).Set("spriteOff", Art<Sprite>("btn_off"));
            Localized(Get<LocalizedTextMeshProUGUI>(s, "textLogin"), "T_B_LI_1");
            Wire(s, "BtnMusic", s.ToggleMusic);
            Wire(s, "BtnSound", s.ToggleSound);
            Wire(s, "BtnEnglish", s.Toogle_Default);
            Wire(s, "BtnLocal", s.Toogle_Local);
            Get<Button>(s, "btnLogin").onClick.AddListener(s.LoginFb);
            Get<Button>(s, "btnShareFb").onClick.AddListener(s.ShareFacebook);
            Get<Button>(s, "btnLikeFanPage").onClick.AddListener(s.UserLikesFanpage);
            Get<Button>(s, "btnRateApp").onClick.AddListener(s.RateApp);
            var reward = Get<Button>(s, "bgReward");
            reward.onClick.AddListener(s.TapReceived);
            reward.gameObject.SetActive(false);
            Localized(Add<LocalizedTextMeshProUGUI>("TxtTitle", s.transform), "T_SETTING");
            var title = Add<Image>("ImgTitle", s.transform);
            title.gameObject.AddComponent<LocalizedImageUGUI>().Set("imageUI", title).Set("key", "setting_title");
        }

        static void TipPanel(TipPopup t)
        {
            // Each text sits in the group it belongs to, as in the prefab.
            foreach (var (group, parts) in new[] { ("ObjBegin", new[] { "textBegin", "textTip" }), ("ObjEnd", new[] { "textEnd", "timeText" }),
                         ("ObjFacebook", new[] { "textFacebook", "valueDollar", "textDescription" }) })
                foreach (var part in parts)
                    Get<Component>(t, part).transform.SetParent(Get<GameObject>(t, group).transform, false);
            Localized(Get<LocalizedTextMeshProUGUI>(t, "textFacebook"), "");
            Wire(Get<GameObject>(t, "ObjFacebook").transform, "BtnFacebook", t.OnClickFacebook);
        }

        /// <summary>The decor tutorial's steps (the prefab's TutorialDataController): a greeting closed with OK, a text
        /// that moves on by itself, the hand on the task button, the decorating hint (a quit here resumes at the task
        /// step), and the goodbye.</summary>
        static void DecorTutorial(TutorialControllerUI tut)
        {
            var e = tut.UiElement;
            e.elementName = "TutorialPanel";
            e.elementCategory = "Match3";
            Get<GameObject>(tut, "boardTrans").AddComponent<RectTransform>();
            TutorialStepData Step(string content, DoTextActionType then, float wait = 0) => new TutorialStepData
            {
                nameStep = content, strContent = content, doTextCompleteAction = then, waitEndTutorial = wait,
                isBoardActive = true, isPanelBgActive = true, animName = "Normal",
            };
            var decorate = Step("T_TUT_4", DoTextActionType.BtnOkActive);
            decorate.isBackupPrevious = true;
            decorate.stepBackup = 2;
            tut.TutorialData.tutorialStepData = new List<TutorialStepData>
            {
                Step("T_TUT_1", DoTextActionType.BtnOkActive),
                Step("T_TUT_2", DoTextActionType.AutoDoTutorial, 1f),
                Step("T_TUT_3", DoTextActionType.PoinToBtnTask),
                decorate,
                Step("T_TUT_5", DoTextActionType.AutoDoTutorial, 1f),
            };
            tut.TutorialData.roomTutorialStepData = new List<RoomTutorialStepData> { new RoomTutorialStepData { nameStep = "T_TUT_6" } };
        }
    }
}
