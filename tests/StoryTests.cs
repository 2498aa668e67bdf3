/*
 * Drives the story, tutorials, tips, settings, Facebook, language and developer panels through
 * their live UI. Returning writes a last login time, the tutorial flag and a star count before
 * boot; a fresh save instead starts the player in the story scene. Press finds an active object by
 * name, presses its Button and runs engine time. Some tests quit and reset the host to play the
 * next launch, editing prefs in between, so whatever those prefs hold carries over to it.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using EasyMobile;
using Polyglot;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The story, tutorials and tips, settings, Facebook and language, developer panels.
public class StoryTests
{
    /// <summary>
    /// Resets no saves; callers run Kit.Fresh or Returning first.
    /// </summary>
    static void Boot(float seconds = 8)
    {
        Scenes.Register();
        EngineHost.Start();
        EngineHost.RunFor(seconds);
    }

    /// <summary>A player who has logged in before, with the decor tutorial done or not.</summary>
    static void Returning(bool tutorialDone, int stars = 2)
    {
        Kit.Fresh();
        // The current time in Unix seconds, so the player counts as having logged in before.
        ObscuredPrefs.SetLong(PlayerPrefParams.PLAYER_PREF_LAST_LOGIN_TIME, System.DateTimeOffset.Now.ToUnixTimeSeconds());
        ObscuredPrefs.SetBool(PlayerPrefParams.IS_TUTORIAL_COMPLETE, tutorialDone);
        ObscuredPrefs.SetInt(PlayerPrefParams.STAR_COUNT, stars);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// GameObject.Find sees only active objects and returns null otherwise, so a missing or hidden
    /// name throws at GetComponent.
    /// </summary>
    static T Live<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

    static void Press(string name, float then = 0.5f)
    {
        Live<Button>(name).Press();
        EngineHost.RunFor(then);
    }

    static PlayerProfile Profile => GameManager.Instance.PlayerProfile;

    static string BoardText => Live<TextMeshProUGUI>("txtContentBoard").text;

    [Fact]
    public void SkippingTheStoryPlaysTheVideoAndItsEndOpensTheFirstLevel()
    {
        Kit.Fresh();
        Boot(5);
        // A new player boots into the story scene.
        Assert.Equal(UnityConstants.Scenes.Scn_Story, SceneManager.GetActiveScene().buildIndex);
        Press("skipButton", 2);
        // Assert.False on a Unity object uses its bool conversion, so this passes once the skip
        // button is gone or inactive.
        Assert.False(GameObject.Find("skipButton"));
        Assert.Equal(UnityConstants.Scenes.Scn_Story, SceneManager.GetActiveScene().buildIndex);
        EngineHost.RunFor(2);
        // The video ends within the next two seconds and the first level loads.
        Assert.Equal(UnityConstants.Scenes.GamePlay, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(0, (int)Profile.Match3Level);
    }

    [Fact]
    public void TheFirstLevelsMatch3TutorialStepsOnTapAndSkipSavesItFinished()
    {
        Kit.Fresh();
        Boot(5);
        Press("skipButton", 12);
        Assert.True(BattleUIController.Instance.IsInTutorial);
        var panel = BattleUIController.Instance.TutorialPanel;
        // The first step's message key; the two presses below advance to the swap instruction.
        Assert.Equal("T_M3_1", panel.CurStepData.Message);
        Press("nextButton", 0.1f);
        Press("nextButton", 1);
        Assert.Equal("Swap these two pieces.", Live<TextMeshProUGUI>("instructionTxt").text);
        Press("BtnSkip");
        Assert.False(BattleUIController.Instance.IsInTutorial);
        // Skipping saves tutorial 0 as finished, so CheckStartTutorial no longer starts it.
        Assert.True(Profile.TutorialProfile.IsFinishMatch3Tutorial(0));
        Assert.False(BattleUIController.Instance.CheckStartTutorial());
    }

    [Fact]
    public void TheDecorTutorialGoesStepByStepAndCompletes()
    {
        Returning(false);
        Boot();
        Assert.Equal("Welcome to your hotel!", BoardText);
        // Each press advances one step; the waits cover the board's transitions.
        Press("btnOk", 3);
        Assert.Equal("Tap the task button.", BoardText);
        Press("btnTask", 2);
        Press("btnOk", 4);
        Assert.True(Profile.TutorialProfile.IsTutorialDecorComplete);
        Assert.Equal(6, PlayerPrefs.GetInt(PlayerPrefParams.IS_TUTORIAL_STEP_CHILD));
    }

    [Fact]
    public void QuittingMidTutorialTakesTheStepAndAStarBackAndTheRestartResumesAtTheBackupStep()
    {
        Returning(false);
        Boot();
        Press("btnOk", 3);
        Press("btnTask", 2);
        Assert.Equal("Spend a star to decorate.", BoardText);
        EngineHost.Quit();
        // Quitting saves step 3, and the star count drops from the 2 set by Returning to 1.
        Assert.Equal(3, PlayerPrefs.GetInt(PlayerPrefParams.IS_TUTORIAL_STEP_CHILD));
        Assert.Equal(1, ObscuredPrefs.GetInt(PlayerPrefParams.STAR_COUNT));
        // Reset without Kit.Fresh keeps the saves, so the next boot resumes from them.
        EngineHost.Reset();
        Boot();
        Assert.Equal(UnityConstants.Scenes.MainMenu, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal("Tap the task button.", BoardText);
        // The quit flag is cleared once the tutorial has resumed.
        Assert.Equal(0, Profile.TutorialProfile.IsQuitApptutorial);
    }

    [Fact]
    public void TheEndTipShowsItsTextAndCountdownAndCloses()
    {
        Returning(true);
        Boot();
        var tip = MainMenuUIController.Instance.TipPopup;
        // 3600 seconds are shown as 01:00:00.
        tip.ShowTipEnd(3600);
        EngineHost.RunFor(2);
        Assert.True(tip.UiElement.isVisible);
        Assert.Equal("01:00:00", Live<TextMeshProUGUI>("timeText").text);
        Press("close", 1);
        Assert.False(tip.UiElement.isVisible);
    }

    [Fact]
    public void SettingsToggleMusicAndSoundRateAndTheFacebookLoginPaysOnceAndShowsItsPicture()
    {
        Returning(true);
        Boot();
        Object.FindObjectOfType<SlideMenuRightPanel>().ShowSetting();
        EngineHost.RunFor(1);
        long dollars = Profile.DollarCount;
        Press("BtnMusic");
        Press("BtnSound");
        // The default of 1 means a key that was never written fails the check instead of passing.
        Assert.Equal(0, PlayerPrefs.GetInt(PlayerPrefParams.IS_MUSIC_ON, 1));
        Assert.Equal(0, PlayerPrefs.GetInt(PlayerPrefParams.IS_SOUND_ON, 1));
        Assert.False(Live<AudioSource>("musicSource").enabled);
        Press("btnRateApp");
        Assert.True(StoreReview.CanRequestRating());
        Press("btnLogin", 1);
        // Pressing the reward popup collects the login reward.
        Press("bgReward", 3);
        Assert.True(Profile.IsLoginFacebook);
        // The login pays LoginFacebookDollar once on top of the balance read before it.
        Assert.Equal(dollars + GameManager.Instance.gameConfig.LoginFacebookDollar, (long)Profile.DollarCount);
        Assert.Equal("Log out", Live<TextMeshProUGUI>("textLogin").text);
        Assert.NotNull(GameObject.Find("facebookAvatarGo")); // the picture and then the name arrived: the picture stays
        Assert.Null(GameObject.Find("defaultAvatar"));
    }

    [Fact]
    public void FacebookShareAndLikePayOnceALoginAgainPaysNothingAndTheAccountNamesThePlayer()
    {
        Returning(true);
        Boot();
        Object.FindObjectOfType<SlideMenuRightPanel>().ShowSetting();
        EngineHost.RunFor(1);
        Press("btnShareFb", 1); // signed out: the share signs in first
        Press("bgReward", 3);
        // Read after the first share, whose sign-in has already paid, so only the share and like
        // rewards count below.
        long dollars = Profile.DollarCount;
        Press("btnShareFb", 1);
        Press("bgReward", 3);
        Press("btnLikeFanPage", 3);
        Press("bgReward", 3);
        Assert.True(Profile.IsShareFacebook && Profile.IsLikeFanpage);
        // The share and like each pay ShareLikeFacebookDollar once, so twice that in total.
        Assert.Equal(dollars + 2 * GameManager.Instance.gameConfig.ShareLikeFacebookDollar, (long)Profile.DollarCount);
        Press("btnShareFb", 1);
        Press("btnLogin", 1); // out
        Press("btnLogin", 1); // in again
        // Signing in again opens no reward popup and leaves the balance unchanged.
        Assert.False(GameObject.Find("bgReward"));
        Assert.Equal(dollars + 2 * GameManager.Instance.gameConfig.ShareLikeFacebookDollar, (long)Profile.DollarCount);

        Kit.Relaunch(); // still signed in
        // After a relaunch the player's name is the account name, which here matches
        // Environment.UserName.
        Assert.Equal(System.Environment.UserName, (string)Profile.PlayerName);
    }

    [Fact]
    public void TheLanguageToggleChangesTextsAndImagesAndTheNextStartKeepsIt()
    {
        Returning(true);
        Boot();
        MainMenuUIController.Instance.SettingUI.UiElement.Show();
        EngineHost.RunFor(1);
        Assert.Equal("Settings", Live<TextMeshProUGUI>("TxtTitle").text);
        Press("BtnLocal");
        // Pressing BtnLocal shows the local texts and images and saves Language.Local as the
        // chosen language.
        Assert.Equal("设置", Live<TextMeshProUGUI>("TxtTitle").text);
        Assert.Equal("setting_title_cn", Live<Image>("ImgTitle").sprite.name);
        Assert.Equal((int)Language.Local, ObscuredPrefs.GetInt(PlayerPrefParams.IS_SET_LANGUAGE_DEFAULT));

        // The next start: LoadingUIPanel.SetLanguage restores it before the story scene's logo is localized.
        EngineHost.Quit();
        EngineHost.Reset();
        // English is restored in memory and the save is turned back into a first launch, so the
        // next boot reaches the story scene; only the saved language can bring Local back.
        Localization.Instance.SelectedLanguage = Language.English;
        ObscuredPrefs.SetBool(PlayerPrefParams.IS_TUTORIAL_COMPLETE, false);
        ObscuredPrefs.DeleteKey(PlayerPrefParams.PLAYER_PREF_LAST_LOGIN_TIME);
        ObscuredPrefs.SetInt(PlayerPrefParams.STAR_COUNT, 0);
        PlayerPrefs.Save();
        Boot(5);
        Assert.Equal(Language.Local, Localization.Instance.SelectedLanguage);
        Assert.Equal("logo_cn", Live<SpriteRenderer>("StoryLogo").sprite.name);
    }

    [Fact]
    public void ALocalizedImageFallsBackWhereItsLanguageHasNoSpriteAndAnUnknownKeyGivesNone()
    {
        Kit.Fresh();
        Localization.Instance.SelectedLanguage = Language.Chinese_Simplified;
        try
        {
            var go = new GameObject("img");
            var image = go.AddComponent<Image>();
            var localized = go.AddComponent<LocalizedImageUGUI>().Set("imageUI", image);
            localized.Key = "btn_play";
            // btn_play has no sprite for this language, so the English one is used; logo has its
            // own.
            Assert.Equal("btn_play_en", image.sprite.name);
            localized.Key = "logo";
            Assert.Equal("logo_cn", image.sprite.name);
            localized.Key = "no_such_key";
            // An unknown key leaves the image with no sprite.
            Assert.Null(image.sprite);

            var renderer = new GameObject("sr").AddComponent<SpriteRenderer>();
            // Set returns the component, so Key is set on the same line.
            renderer.gameObject.AddComponent<LocalizedSpriteRenderer>().Set("imageUI", renderer).Key = "logo";
            Localization.Instance.SelectedLanguage = Language.English;
            // Changing the language re-localizes a renderer that is already set up.
            Assert.Equal("logo_en", renderer.sprite.name);
        }
        finally { Localization.Instance.SelectedLanguage = Language.English; }
    }

    [Fact]
    public void DeveloperPanelsAddCurrenciesAndMailFinishTheTutorialAndJumpToALevel()
    {
        Returning(false);
        Boot();
        var hack = Object.FindObjectOfType<MenuMenuHack>();
        long gold = Profile.GoldCount, dollars = Profile.DollarCount;
        int stars = Profile.StarCount;
        hack.AddGold();
        hack.AddDollar();
        hack.AddStar();
        // Gold, dollars and stars rise by 500, 50 and 2.
        Assert.Equal((gold + 500, dollars + 50, stars + 2), ((long)Profile.GoldCount, (long)Profile.DollarCount, (int)Profile.StarCount));
        int mails = Profile.MailBoxProfile.MailBoxData.Count;
        hack.AddMail();
        Assert.True(Profile.MailBoxProfile.MailBoxData.Count > mails);
        // FinishTutorial saves step child 100 and hides the tutorial UI.
        hack.FinishTutorial();
        EngineHost.RunFor(0.1f);
        Assert.Equal(100, PlayerPrefs.GetInt(PlayerPrefParams.IS_TUTORIAL_STEP_CHILD));
        Assert.False(MainMenuUIController.Instance.TutorialControllUI.gameObject.activeSelf);

        // SetMatch3Level loads the gameplay scene with Match3Level 2 and level "3".
        Object.FindObjectOfType<HackCanvas>().SetMatch3Level();
        EngineHost.RunFor(3);
        Assert.Equal(UnityConstants.Scenes.GamePlay, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(2, (int)Profile.Match3Level);
        Assert.Equal("3", GameManager.Instance.LevelInfo.id);
    }
}
