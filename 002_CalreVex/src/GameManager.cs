/*
 * Holds the game's configuration and data assets, builds the player profile and process manager in
 * Init, and then ticks both every frame. Match-3 level settings sit in a two-level dictionary
 * keyed by level id and difficulty. The current LevelInfo is picked from the player's level,
 * wrapped by MaximunMatch3Level. When an id is missing, CheckLoadMoreLevel loads more levels from
 * asset bundles named in steps of ten. Unity sprite atlas requests that arrive before
 * SpriteAtlasDict holds their tag are queued and answered later by DoAtlasRequest.
 */
#region

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CalreVex;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;

#endregion

[Singleton("GameManager", true)]
public class GameManager : SerializedSingleton<GameManager>
{
    public GameConfig gameConfig;
    public OnlineEventConfig onlineEventConfig;
    public EnemyDataCollection enemyData;
    public LevelBalanceSetting LevelBalance;

    /// <summary>
    /// Outer key is the one-based level id as a string; inner key is the LevelDifficult value cast
    /// to byte. SetLevelInfoList and SetLevelInfo use inner key 3 as their fallback entry.
    /// </summary>
    public Dictionary<string, Dictionary<byte, LevelSetting>> levelInfoDict;
    /// <summary>
    /// The level currently selected for play, written by SetLevelInfoList, SetLevelSetting,
    /// SetLevelDifficult and SetLevelInfo, and read by GetLevelBalanceKeyDict.
    /// </summary>
    public LevelSetting LevelInfo;
    public SpriteColectiion SpriteCollection;
    public WaterSpriteCollection WaterSpriteCollection;
    public EaseCurveConfig EaseCurveConfig;
    public ClassifiedDecorItemInfoData ClassifiedDecorItemData;
    public ClassifiedDecorHalloweenInfoData ClassifiedHalloweenDecorItemData;
    public DecorSlotInfoData DecorSlotData;
    public RoomInfoData RoomData;
    public RoomDecorSlotInfoData roomDecorSlotData;
    public ClassifiedRoomQuestInfoData ClassifiedQuestData;
    public DailyLoginGiftInfoData dailyInfoList;
    public LuckyWheelRewardInfoData luckyWheelRewardList;
    public LuckyWheelCooldownInfoData luckyWheelTimeCooldownList;
    public PlayerLevelInfoData PlayerLevelData;
    public GuestInfoData GuestData;
    public GuestTeamInfoData GuestTeamData;
    public GuestEffectInfoData GuestEffectData;
    public ClassifiedGuestPediaInfoData ClassifiedGuestPediaInfoData;
    public OnlineGiftInfoData OnlineGiftInfoData;
    public AchievementInfoData AchievementInfoData;
    public PowerUpInfoData PowerUpData;

    public DailyMissionInfoData DailyMissionInfoData;
    public DailyMissionRewardInfoData DailyMissionRewardInfoData;

    public OfflineEventInfoData OfflineEventInfoData;
    public FireworkShowBotInfoData OnlineEventBotInfoData;
    public FireworkShowInfoData OnlineEventInfoData;
    public OnlineEventData OnlineEventData;
    public IapPackageInfoData IapPackageInfoData;
    public ClassifiedFastPurchaseInfoData FastPurchaseInfoData;
    public NotificationData NotificationData;
    public ClassifiedPlayerLevelInfoData ClassifiedPlayerLevelInfoData;

    public BotFixNameInfoData BotFixNameInfoData;
    public BotCombineNameInfoData BotCombineNameInfoData;

    public ClassifiedFireworkShowBotInfoData ClassifiedFireworkShowBotInfo;
    public ClassifiedFireworkShowBot2InfoData ClassifiedFireworkShowBot2Info;

    public StairSpriteData StairSpriteData;
    public SpecialOfferData SpecialOfferData;
    public UserEvaluatePayData useEvaluatePayData;
    public UserEvaluateFreeData useEvaluateFreeData;

    public ClassifiedLevelDifficultInfoData classifiedLevelDificultData;
    public PiggyBankData PiggyBankData;


    public ObjectPooler Pooler;
    public GuestPooler GuestPooler;

    public SkeletonAnimation StoryAnim;

    public PlayerProfile PlayerProfile { get; set; }
    public ValtaRa.Process.ProcessManager Processor { get; set; }

    public Dictionary<int, List<int>> RoomGuestDataDict { get; set; }

    public List<BoosterGifType> AutoBoosterUsedList { get; set; }
    public List<EventBoosterType> AutoEventBoosterUsedList { get; set; }
    public EventBoosterType VideoBooster { get; set; }

    public Match3EffectController Macth3Effect { get; set; }
    public FirstTimePurchaseData timePurchaseData;
    public DecorEventInfoData DecorEventInfoData;
    public ClassifiedTalkQuestInfoData ClassifiedTalkQuestInfoData;
    public WinSeriesEventInfoData winSeriesEventInfoData;
    public StarChestInfoData StarChestInfoData;

    /// <summary>
    /// Keyed by the tag Unity passes to atlasRequested; while it is null or lacks a tag, requests
    /// for that tag are deferred.
    /// </summary>
    public Dictionary<string, SpriteAtlas> SpriteAtlasDict;
    public Sprite[] RoomBgList;

    /// <summary>
    /// Default build indices; Awake overwrites currentScene with the active scene, and
    /// OnApplicationPause compares it with 4.
    /// </summary>
    public int oldScene = 1;
    public int currentScene = 2;

    /// <summary>
    /// Set only at the end of Init; Update and the focus, pause and quit handlers do nothing
    /// profile-related until then.
    /// </summary>
    private bool isInitialized;

    public string BaseUrl { get; set; }
    /// <summary>
    /// When true, Init skips SetLevelSetting.
    /// </summary>
    public bool selfInit = false;
    /// <summary>
    /// Searched by IsContainBunlde; while null, no bundle counts as available and no extra levels
    /// load.
    /// </summary>
    public string[] AllAssetBundleNames;

    /// <summary>
    /// Deferred atlas callbacks; 10 is only the initial capacity, not a limit.
    /// </summary>
    private Queue<System.Action> atlasRequestsQueue = new Queue<System.Action>(10);

    public override void Awake()
    {
        base.Awake();
        
        // When the base Awake leaves continueAwake false, application setup and the scene capture
        // are skipped.
        if (!this.continueAwake)
            return;

        SetupApplication();

        this.currentScene = SceneManager.GetActiveScene().buildIndex;
    }
    
    private void Start()
    {
        RegisterSpriteAtlasCallback();
    }

    private void CheckGenuine()
    {
        Debug.Log("Application.genuineCheckAvailable " + Application.genuineCheckAvailable);
        Debug.Log("Application.genuine: " + Application.genuine);
    }

    private void Update()
    {
        // Unscaled delta time keeps processes and the live and power-up timers running even when
        // Time.timeScale is zero.
        if (this.isInitialized)
        {
            this.Processor.UpdateProcesses(Time.unscaledDeltaTime);
            PlayerProfile.LiveProfile.Update(Time.unscaledDeltaTime);
            PlayerProfile.PowerUpProfile.Update(Time.unscaledDeltaTime);
        }
    }

    private void OnApplicationFocus(bool haveFocus)
    {
        if (haveFocus && isInitialized)
        {
            // Each time focus returns after Init, the user pay group is evaluated again.
            PlayerProfile.UserPayGroupProfile.InitUserPayGroup();
        }
    }

    private void OnApplicationPause(bool pause)
    {
        if (this.isInitialized)
        {
            this.Processor.PauseProcesses(pause);
            PlayerProfile.LiveProfile.OnPauseApplication(pause);
            PlayerProfile.PowerUpProfile.OnPauseApplication(pause);

            // Pausing marks the tutorial paused and saves all profile data. Resuming in build
            // index 4 without a victory advances TutorialStepChild by one.
            if (pause)
            {
                this.PlayerProfile.TutorialProfile.IsPause = true;
                this.PlayerProfile.SaveAll();
            }
            else if (this.currentScene == 4 && !this.PlayerProfile.IsVictory)
            {
                this.PlayerProfile.TutorialProfile.TutorialStepChild++;
            }
        }
    }

    private void OnApplicationQuit()
    {
        // Deleted on every quit, even when Init never ran.
        PlayerPrefs.DeleteKey(PlayerPrefParams.ONLINE_EVENT_CLICK);

        if (this.isInitialized)
        {
            this.PlayerProfile.SaveAll();
        }
    }

    /// <summary>
    /// Pooler must be assigned before this call because Match3EffectController receives it.
    /// PlayerProfile is created before SetLevelSetting reads Match3Level. SetLevelSetting does
    /// nothing while levelInfoDict is null or empty.
    /// </summary>
    public void Init()
    {
        // Init EasyMobile runtime and SDKs
        if (!EasyMobile.RuntimeManager.IsInitialized())
            EasyMobile.RuntimeManager.Init();

        this.Processor = new ValtaRa.Process.ProcessManager();
        this.PlayerProfile = new PlayerProfile();
        this.Macth3Effect = new Match3EffectController(this.Pooler);
        this.AutoBoosterUsedList = new List<BoosterGifType>(3);
        this.AutoEventBoosterUsedList = new List<EventBoosterType>(3);
        this.VideoBooster = EventBoosterType.None;

        if (!selfInit) SetLevelSetting();

        this.isInitialized = true;
    }

    /// <summary>
    /// Resets the player to level 0, merges the list into levelInfoDict, then selects id "1" at
    /// inner key 3. If that entry is absent, the lookup throws KeyNotFoundException.
    /// </summary>
    public void SetLevelInfoList(LevelSetting[] levelList)
    {
        this.PlayerProfile.Match3Level = 0;
        this.GetLevelInfoDict(System.Linq.Enumerable.ToList(levelList));
        this.LevelInfo = this.levelInfoDict[(this.PlayerProfile.Match3Level + 1).ToString()][3];
    }

    /// <summary>
    /// The default -1 advances one level; any other value jumps straight to it. The per-level play
    /// count is reset first in both cases.
    /// </summary>
    public void SetNextLevel(int nextLevelIndex = -1)
    {
        this.PlayerProfile.ResetPlayMatch3LevelCount();

        if (nextLevelIndex == -1)
        {
            this.PlayerProfile.Match3Level++;
        }
        else
        {
            this.PlayerProfile.Match3Level = nextLevelIndex;
        }
    }

    /// <summary>
    /// Wraps the level into range, e.g. MaximunMatch3Level 500 and Match3Level 502 give index 2,
    /// key "3". A missing key leaves LevelInfo unchanged. The profile receives the zero-based
    /// index.
    /// </summary>
    public void SetLevelSetting(bool isTest = false)
    {
        if (this.levelInfoDict != null && this.levelInfoDict.Count > 0)
        {
            int index = this.PlayerProfile.Match3Level % this.gameConfig.MaximunMatch3Level;

            if (!this.levelInfoDict.ContainsKey($"{index + 1}"))
            {
                return;
            }

            this.LevelInfo = this.PlayerProfile.GetLevelInfo(index, isTest);
        }
    }

    public void SetLevelDifficult()
    {
        // One-based id for the difficulty table, unlike the zero-based index SetLevelSetting uses.
        int levelId = (this.PlayerProfile.Match3Level % this.gameConfig.MaximunMatch3Level) + 1;
        if (this.classifiedLevelDificultData.LevelDifficultInfoDict.ContainsKey(levelId))
        {
            int difficultCount = this.classifiedLevelDificultData.LevelDifficultInfoDict[levelId].Count;

            // The play count is reloaded from PlayerPrefs, where AddPlayMatch3LevelCount stores
            // it.
            this.PlayerProfile.playMatch3LevelCount = PlayerPrefs.GetInt(PlayerPrefParams.PLAY_MATCH3_LEVEL_COUNT, 0);
            // The play count indexes the level's difficulty list and clamps to its last entry.
            // With three entries, a count of 5 uses index 2. Levels without a list fall back to
            // SetLevelSetting.
            if (this.PlayerProfile.playMatch3LevelCount >= (difficultCount - 1))
            {
                this.PlayerProfile.LevelDifficult = (LevelDifficult)this.classifiedLevelDificultData.LevelDifficultInfoDict[levelId][difficultCount - 1];
            }
            else
            {
                this.PlayerProfile.LevelDifficult = (LevelDifficult)this.classifiedLevelDificultData.LevelDifficultInfoDict[levelId][this.PlayerProfile.playMatch3LevelCount];
            }

            this.LevelInfo = this.PlayerProfile.GetLevelInfoInDict(levelId, this.PlayerProfile.LevelDifficult);
        }
        else
        {
            this.SetLevelSetting();
        }
    }

    /// <summary>
    /// Counts only levels that have a difficulty list, and persists the count so SetLevelDifficult
    /// can read it back.
    /// </summary>
    public void AddPlayMatch3LevelCount(int value = 1)
    {
        int levelId = (this.PlayerProfile.Match3Level % this.gameConfig.MaximunMatch3Level) + 1;
        if (this.classifiedLevelDificultData.LevelDifficultInfoDict.ContainsKey(levelId))
        {
            this.PlayerProfile.playMatch3LevelCount += value;
            PlayerPrefs.SetInt(PlayerPrefParams.PLAY_MATCH3_LEVEL_COUNT, this.PlayerProfile.playMatch3LevelCount);
        }
    }

    private void SetupApplication()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Only Android and iOS get a fixed 60 fps target.
            Application.targetFrameRate = 60;
        }

        // Unity logging is turned off on every platform, so the Debug.Log calls in this class
        // print nothing.
        Debug.unityLogger.logEnabled = false;
    }

    /// <summary>
    /// Builds a balance key from the numeric level id padded to three digits plus a difficulty
    /// suffix. For example, id "7" at Hard gives "007_Hard", and Normal gives just "007". A
    /// non-numeric id makes Convert.ToInt32 throw.
    /// </summary>
    public string GetLevelBalanceKeyDict()
    {
        int index = System.Convert.ToInt32(this.LevelInfo.id);
        string difStr = string.Empty;

        switch (this.LevelInfo.levelDifficult)
        {
            case LevelDifficult.VeryEasy:
                difStr = "_VeryEasy";
                break;
            case LevelDifficult.Easy:
                difStr = "_Easy";
                break;
            case LevelDifficult.Normal:
                difStr = string.Empty;
                break;
            case LevelDifficult.Hard:
                difStr = "_Hard";
                break;
            case LevelDifficult.VeryHard:
                difStr = "_VeryHard";
                break;
        }


        return $"{index:000}{difStr}";
    }

    /// <summary>
    /// Parses the text before the last '$', so "4.99$" adds 4.99. A price with no '$' makes
    /// Substring throw, and text that fails float.TryParse under the current culture is ignored.
    /// </summary>
    public void AddDollarPaidInGame(string price)
    {
        string digitStr = price.Substring(0, price.LastIndexOf("$"));
        float digit = 0;
        if (float.TryParse(digitStr, out digit))
        {
            this.PlayerProfile.TotalDollarPaidInGame += digit;
        }
    }

    /// <summary>
    /// Merges into the dictionary, creating it on first use. For a repeated id and difficulty, the
    /// first setting seen stays and later ones are dropped.
    /// </summary>
    public void GetLevelInfoDict(List<LevelSetting> levelListObj)
    {
        if (this.levelInfoDict == null)
        {
            this.levelInfoDict = new Dictionary<string, Dictionary<byte, LevelSetting>>(50);
        }

        for (int i = 0; i < levelListObj.Count; i++)
        {
            LevelSetting ls = levelListObj[i];
            if (!levelInfoDict.ContainsKey(ls.id))
            {
                levelInfoDict.Add(ls.id, new Dictionary<byte, LevelSetting>(5));
            }
            if (!levelInfoDict[ls.id].ContainsKey((byte)ls.levelDifficult))
            {
                levelInfoDict[ls.id].Add((byte)ls.levelDifficult, ls);
            }
        }
    }
    
    private void RegisterSpriteAtlasCallback()
    {
        SpriteAtlasManager.atlasRequested += OnAtlasRequested;
        SpriteAtlasManager.atlasRegistered += OnAtlasRegistered;
    }

    private void OnAtlasRegistered(SpriteAtlas obj)
    {
    }

    private void OnAtlasRequested(string tag, System.Action<SpriteAtlas> requestedAction)
    {
        // Answers immediately when the tag is already known; otherwise queues a call that indexes
        // SpriteAtlasDict directly, so the tag must be present by the time DoAtlasRequest runs.
        if (SpriteAtlasDict == null || (SpriteAtlasDict != null && !SpriteAtlasDict.ContainsKey(tag)))
        {
            this.atlasRequestsQueue.Enqueue(() => RequestAtlas(tag, requestedAction));
        }
        else
        {
            requestedAction(this.SpriteAtlasDict[tag]);
        }
    }

    private void RequestAtlas(string tag, System.Action<SpriteAtlas> requestedAction)
    {
        requestedAction(this.SpriteAtlasDict[tag]);
    }

    /// <summary>
    /// Drains the whole queue in order; callbacks enqueued while draining also run in the same
    /// loop.
    /// </summary>
    public void DoAtlasRequest()
    {
        if (this.atlasRequestsQueue.Count > 0)
        {
            while (this.atlasRequestsQueue.Count > 0)
            {
                System.Action func = this.atlasRequestsQueue.Dequeue();
                func();
            }
        }
    }
    
    /// <summary>
    /// Disposes the manager on each early exit. On success, it merges the bundle's LevelSetting
    /// assets, selects the level through SetLevelInfo, then unloads the bundle. The caller disposes
    /// the manager again afterwards.
    /// </summary>
    private IEnumerator CoGetLevelBundle(AssetBundles.AssetBundleManager abm, int match3Level)
    {
        string levelBunldeName = this.GetLevelBundle(match3Level);
        if (!this.IsContainBunlde(levelBunldeName))
        {
            abm.Dispose();
            yield break;
        }

        AssetBundles.AssetBundleAsync levelBundle = abm.GetBundleAsync(levelBunldeName);
        yield return levelBundle;

        if (levelBundle.AssetBundle == null)
        {
            abm.Dispose();
            yield break;
        }

        Debug.Log($"finish load asset bundle {levelBunldeName}");

        var levelReq = levelBundle.AssetBundle.LoadAllAssetsAsync<LevelSetting>();
        yield return levelReq;

        if (levelReq.isDone)
        {
            this.GetLevelInfoDict(System.Linq.Enumerable.Cast<LevelSetting>(levelReq.allAssets).ToList());
            this.SetLevelInfo(match3Level);
        }

        abm.UnloadBundle(levelBundle.AssetBundle);
    }

    /// <summary>
    /// Loads a bundle only when the wrapped level id is missing from levelInfoDict; it passes the
    /// zero-based wrapped index on to CoGetLevelBundle.
    /// </summary>
    public IEnumerator CheckLoadMoreLevel()
    {
        int index = this.PlayerProfile.Match3Level % this.gameConfig.MaximunMatch3Level;
        if (this.levelInfoDict == null)
        {
            this.levelInfoDict = new Dictionary<string, Dictionary<byte, LevelSetting>>(50);
        }
        if (!levelInfoDict.ContainsKey($"{index + 1}"))
        {
            Debug.Log($"<color=gray>->Load more level!</color>");
            var abm = new AssetBundles.AssetBundleManager();
            abm.SetBaseUri(this.BaseUrl);
            AssetBundles.AssetBundleManifestAsync initializeAsync = abm.InitializeAsync();
            yield return initializeAsync;
            if (initializeAsync.Success)
            {
                yield return this.CoGetLevelBundle(abm, this.PlayerProfile.Match3Level % this.gameConfig.MaximunMatch3Level);
            }
            abm.Dispose();
        }
    }

    /// <summary>
    /// Uses the player's current difficulty when the level has it; otherwise, or with no profile,
    /// it uses inner key 3. The level id key itself must already exist.
    /// </summary>
    public void SetLevelInfo(int match3Level)
    {
        string lvInd = ((match3Level % this.gameConfig.MaximunMatch3Level) + 1).ToString();
        if (this.PlayerProfile != null)
        {
            if (this.levelInfoDict[lvInd].ContainsKey((byte)this.PlayerProfile.LevelDifficult))
            {
                this.LevelInfo = this.levelInfoDict[lvInd][(byte)this.PlayerProfile.LevelDifficult];
            }
            else
            {
                this.LevelInfo = this.levelInfoDict[lvInd][3];
            }
        }
        else
        {
            this.LevelInfo = this.levelInfoDict[lvInd][3];
        }
    }

    /// <summary>
    /// Exact, case-sensitive match against every known bundle name.
    /// </summary>
    public bool IsContainBunlde(string bundleName)
    {
        if (this.AllAssetBundleNames == null)
            return false;

        for (int i = 0; i < this.AllAssetBundleNames.Length; i++)
        {
            if (this.AllAssetBundleNames[i].Equals(bundleName))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the smallest multiple of ten strictly above the level. For example, 0 and 9 give
    /// "level10", 10 gives "level20", 25 gives "level30", and negative values give "level10".
    /// </summary>
    public string GetLevelBundle(int curMatch3Level)
    {
        string bundleName = string.Empty;
        int found = 0;

        do
        {
            found += 10;
        } while (curMatch3Level >= found);

        bundleName = string.Format("level{0}", found);

        return bundleName;
    }
}
