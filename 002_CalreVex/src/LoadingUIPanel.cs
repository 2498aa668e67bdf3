/*
 * Runs the startup loading screen: it loads the scene at build index 1 additively, chooses the
 * asset-bundle base URL by environment, then loads bundles one after another and stores their
 * contents on the GameManager singleton before opening the Room or Story scene. In production the
 * URL comes from a continent, read from PlayerPrefs or found by geolocation. Two endless
 * coroutines animate a typed-out hint and trailing loading dots while each awaited step advances a
 * tweened progress bar. The timer field is reset after every stage so the logs show each stage's
 * duration. A failed step disposes the bundle manager and shows an error popup, and RetryLoading
 * runs the flow again with isRetry true.
 */
using AssetBundles;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using DoozyUI;
using ValtaRa.CameraTools;
using ValtaRa.GeoLocation;
using Numba.Awaiting.Engine;
using Polyglot;
using Sirenix.OdinInspector;
using Spine.Unity;
using TMPro;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public class LoadingUIPanel : SerializedMonoBehaviour
{
    /// <summary>
    /// Selects which URL field GetBaseUrl copies into GameManager.BaseUrl; only the Production case
    /// goes through geolocation.
    /// </summary>
    [Title("Asset Bundles")]
    [SerializeField]
    private AssetBundleEnvironment environment;
    [SerializeField, ShowIf("IsLocalhost")]
    private string localhostUrl;
    [SerializeField, ShowIf("IsDevelopment")]
    private string developmentUrl;
    /// <summary>
    /// Dictionary 'Continent : BaseUrl'
    /// </summary>
    [SerializeField, ShowIf("IsProduction")]
    private Dictionary<string, string> productionUrlDict;
    /// <summary>
    /// Maps a geolocated country code to the continent key used in productionUrlDict.
    /// </summary>
    [SerializeField]
    private CountryCodeCategory countryCodeCategory = null;

    /// <summary>
    /// Last geolocation result; it is kept so ShowLoadFailMessage can report the country, and it
    /// stays null when geolocation was skipped or failed.
    /// </summary>
    GeoData geoData;
    /// <summary>
    /// Kept in memory between attempts so a retry can reuse it, and written to PlayerPrefs only
    /// after a full production load succeeds.
    /// </summary>
    string continent;


    [Title("UI")]
    [SerializeField]
    private Slider progressLoading = null;
    [SerializeField]
    private TextMeshProUGUI txtLoading = null;
    [SerializeField]
    private SpriteRenderer backgroundRenderer = null;
    [SerializeField]
    private LocalizedTextMeshProUGUI hintTxtKey = null;
    /// <summary>
    /// Localization keys, not display text; CoSetHintTxt picks one at random and the localized
    /// component resolves it.
    /// </summary>
    string[] hintTxtList = new string[]{ "L_1", "L_2", "L_3", "L_4", "L_5", "L_6", "L_7", "L_8", "L_9", "L_10", "L_11", "L_12", "L_13", "L_14", "L_15"};
    Coroutine hintTextCoroutine;

    Coroutine loadingDotTxtCoroutine;
    /// <summary>
    /// Start time of the current stage; each stage logs the time elapsed since it and then resets
    /// it.
    /// </summary>
    float timer;

    /// <summary>
    /// async void so Unity can call it. The two animation coroutines start before loading, so they
    /// run during every await that follows.
    /// </summary>
    async void Start()
    {
        SetLanguage();

        hintTextCoroutine = StartCoroutine(CoSetHintTxt());
        loadingDotTxtCoroutine = StartCoroutine(CoSetLoadingDotText());

        SetBackground();

        // LoadFirstScene is a Unity iterator; it is awaited here through the awaiting extension
        // imported at the top.
        await LoadFirstScene();
    }

    /// <summary>
    /// Runs in order: it loads scene 1 additively, resets the bar, initializes the Facebook
    /// controller, then starts the server connection and bundle load with isRetry false, so the
    /// cached continent is read from PlayerPrefs.
    /// </summary>
    IEnumerator LoadFirstScene()
    {
        timer = Time.realtimeSinceStartup;
        // Start first scene initialize loading
        AsyncOperation asyncLoadLevel = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(1, UnityEngine.SceneManagement.LoadSceneMode.Additive);
        asyncLoadLevel.allowSceneActivation = true;
        yield return asyncLoadLevel;
        // A zero-duration tween snaps the bar to empty before the bundle stages start filling it.
        progressLoading.DOValue(0, 0);
        Debug.Log($"load first scene = {Time.realtimeSinceStartup - timer}");
        timer = Time.realtimeSinceStartup;

        Singleton<FacebookController>.Instance.Init();

        yield return ConnectServerAndLoad(false);
    }

    /// <summary>
    /// Endless typewriter loop: it hides the text, sets a random key (repeats are possible),
    /// reveals one more character every 0.015 s, then holds the full hint for 3 s before choosing
    /// again.
    /// </summary>
    IEnumerator CoSetHintTxt()
    {
        while (true)
        {
            hintTxtKey.Text.maxVisibleCharacters = 0;
            // The integer overload of Random.Range excludes the upper bound, so with 15 keys the
            // index runs from 0 to 14.
            var randomId = UnityEngine.Random.Range(0, hintTxtList.Length);
            hintTxtKey.Key = hintTxtList[randomId];
            // The loop goes up to Length inclusive so the last step shows every character; a
            // 40-character hint takes 41 steps, about 0.6 s.
            for (int i = 0; i < hintTxtKey.Text.text.Length + 1; i++)
            {
                hintTxtKey.Text.maxVisibleCharacters = i;
                yield return WaitUtils.Wait0p015Sec;
            }
            yield return WaitUtils.Wait3Secs;
        }
    }

    /// <summary>
    /// Endless loop that reveals only the last three characters one at a time. For "Loading images
    /// ..." (18 characters), i runs 15, 16, 17, 18: first "Loading images " and then one more dot
    /// every 0.3 s.
    /// </summary>
    IEnumerator CoSetLoadingDotText()
    {
        while (true)
        {
            // The start index is computed once per pass from the current text, so a new text needs
            // a new pass. ShowLoadingText restarts the coroutine for that reason.
            for (int i = txtLoading.text.Length - 3; i < txtLoading.text.Length + 1; i++)
            {
                txtLoading.maxVisibleCharacters = i;
                yield return WaitUtils.Wait0p3Sec;
            }
        }
    }

    /// <summary>
    /// On first launch the stored value is missing and reads as -1. Simplified Chinese is chosen if
    /// that is the system language, otherwise English, and the choice is saved so later launches
    /// skip detection.
    /// </summary>
    void SetLanguage()
    {
        var systemCurrentLang = Localization.Instance.ConvertSystemLanguage(Application.systemLanguage);
        var lang = (int)ObscuredPrefs.GetInt(PlayerPrefParams.IS_SET_LANGUAGE_DEFAULT, -1);
        if (lang == -1)
        {
            if (systemCurrentLang == Language.Chinese_Simplified)
            {
                lang = (int)systemCurrentLang;
                Localization.Instance.SelectedLanguage = systemCurrentLang;
            }
            else
            {
                lang = (int)Language.English;
                Localization.Instance.SelectedLanguage = Language.English;
            }

            ObscuredPrefs.SetInt(PlayerPrefParams.IS_SET_LANGUAGE_DEFAULT, lang);
        }
        else
        {
            // The saved int is cast straight back to the Language enum, so the enum's numeric
            // values must stay stable across builds.
            Localization.Instance.SelectedLanguage = (Language)lang;
        }
    }

    /// <summary>
    /// 取得 BaseUrl 並開始載入。
    /// </summary>
    /// <param name="isRetry">當下載失敗時回到 Loading 畫面，重新執行下載流程。若此值為 true，即不重新取得 continent (GeoLocation)。</param>
    public async Task ConnectServerAndLoad(bool isRetry)
    {
        // After this, BaseUrl is either a URL or empty. An empty value means no production URL was
        // found for the continent.
        await GetBaseUrl(isRetry);
        if (SerializedSingleton<GameManager>.Instance.BaseUrl == string.Empty)
            ShowLoadFailMessage();
        else
            await IeLoadingAsync();
    }

    /// <summary>
    /// async void because it is an entry point. It hides the error popup, waits 0.55 s, then
    /// retries with isRetry true so the continent already in memory is reused instead of re-reading
    /// PlayerPrefs.
    /// </summary>
    public async void RetryLoading()
    {
        UIManager.HideUiElement("ErrorMessagePopup", "Match3");
        await WaitUtils.Wait0p55Sec;
        await ConnectServerAndLoad(true);
    }

    /// <summary>
    /// Shared failure path for a missing URL, a failed manifest and any failed bundle stage. The
    /// tracked country is empty when geolocation never produced data.
    /// </summary>
    void ShowLoadFailMessage()
    {
        UIManager.ShowUiElement("ErrorMessagePopup", "Match3");

        var country = geoData == null ? string.Empty : geoData.Country;
        TrackingManager.TrackEvent(TrackingEvent.Load_Asset_Bundle_Fail, TrackingParameter.Country, country);
    }

    /// <summary>
    /// Runs only after every bundle stage succeeds, because GameManager.Init and
    /// SoundController.Init depend on the data just stored. A frame is yielded after each init.
    /// </summary>
    IEnumerator LoadingComplete()
    {
        SerializedSingleton<GameManager>.Instance.Init();
        yield return WaitUtils.WaitForFrame;
        Singleton<SoundController>.Instance.Init();
        yield return WaitUtils.WaitForFrame;

        var isTutorialComplete = SerializedSingleton<GameManager>.Instance.PlayerProfile.TutorialProfile.IsTutorialDecorComplete;
        var starCount = SerializedSingleton<GameManager>.Instance.PlayerProfile.StarCount;
        var tutorialStepChild = SerializedSingleton<GameManager>.Instance.PlayerProfile.TutorialProfile.TutorialStepChild;

        // A player who finished the decor tutorial goes to Room. A player with no stars and no
        // tutorial step goes to Story; anyone else also goes to Room. This matches the prefs test
        // that decides whether CoLoadStoryAnimation runs.
        if (isTutorialComplete)
        {
            Singleton<LoadingScreen>.Instance.LoadScene(SceneName.Room);

        }
        else if (starCount <= 0 && tutorialStepChild <= 0)
        {
            Singleton<LoadingScreen>.Instance.LoadScene(SceneName.Story);
        }
        else
        {
            Singleton<LoadingScreen>.Instance.LoadScene(SceneName.Room);
        }

        // Only the hint animation is stopped here.
        if (hintTextCoroutine != null)
        {
            StopCoroutine(hintTextCoroutine);
        }
    }

    /// <summary>
    /// Sizes the background sprite as a square whose side is the screen width that CameraTools
    /// reports.
    /// </summary>
    void SetBackground()
    {
        var screenRect = CameraTools.GetScreenRect();
        backgroundRenderer.size = new Vector2(screenRect.width, screenRect.width);
    }

    /// <summary>
    /// A false isMoveNext drops the bar to zero over 0.5 s and shows the error popup. Otherwise the
    /// bar tweens forward at 2 s per full bar. For example, going from 0.15 to 0.3 gives a
    /// difference of 0.15 and a 0.3 s tween.
    /// </summary>
    void SetProgressBar(bool isMoveNext, float progressValue)
    {
        if (!isMoveNext)
        {
            progressLoading.DOValue(0, 0.5f);
            ShowLoadFailMessage();
            return;
        }

        var differenceValue = progressValue - progressLoading.value;
        // A target below the current value is ignored, so the bar only moves backward on failure.
        if (differenceValue < 0)
            return;
        var progressTime = (differenceValue * 2) / 1;
        progressLoading.DOValue(progressValue, progressTime);
    }

    /// <summary>
    /// Writes the chosen URL into GameManager.BaseUrl rather than returning it, because
    /// IeLoadingAsync and ConnectServerAndLoad both read it from there.
    /// </summary>
    async Task GetBaseUrl(bool isRetry)
    {
        switch (environment)
        {
            case AssetBundleEnvironment.Localhost:
                SerializedSingleton<GameManager>.Instance.BaseUrl = localhostUrl;
                break;
            case AssetBundleEnvironment.Development:
                SerializedSingleton<GameManager>.Instance.BaseUrl = developmentUrl;
                break;
            case AssetBundleEnvironment.Production:
                SerializedSingleton<GameManager>.Instance.BaseUrl = await GetProductionUrl(isRetry);
                break;
        }
    }

    /// <summary>
    /// On a first attempt the continent comes from PlayerPrefs; on a retry the in-memory value is
    /// kept. If it is empty, geolocation is tried. For example, a cached continent with a
    /// dictionary entry returns that entry's URL without any network lookup.
    /// </summary>
    async Task<string> GetProductionUrl(bool isRetry)
    {
        if (!isRetry)
            continent = PlayerPrefs.GetString(PlayerPrefParams.CONTINENT, string.Empty);

        if (continent == string.Empty)
            continent = await TryGetGeoLocation();

        // The empty check comes first so an empty continent never reaches the dictionary lookup.
        if (continent != string.Empty && productionUrlDict.ContainsKey(continent))
            return productionUrlDict[continent];

        return string.Empty;
    }

    /// <summary>
    /// FetchGeoLocation will try 3 times, if geoData is null after 3 times try, return String.Empty
    /// Otherwise return the continent by country code.
    /// </summary>
    async Task<string> TryGetGeoLocation()
    {
        // Makes up to three sequential attempts with no delay between them, and stops at the first
        // non-null result.
        int retryTime = 0;
        // Cleared first so a stale result from an earlier attempt cannot be reported if every new
        // attempt fails.
        geoData = null;

        while (retryTime < 3)
        {
            geoData = await GeoLocationService.GetGeoLocation();
            if (geoData != null)
                break;

            retryTime++;
        }

        if (geoData == null)
            return string.Empty;

        // The returned continent may still be a key that productionUrlDict lacks; GetProductionUrl
        // handles that case by returning empty.
        string code = countryCodeCategory.GetContinentOfCountryCode(geoData.CountryCode);
        Debug.Log($"contiment = {code}");
        return code;
    }
    /// <summary>
    /// Sets the stage label and restarts the dot animation so its three-character window is
    /// recomputed for the new text length.
    /// </summary>
    void ShowLoadingText(string loadingTxt)
    {
        txtLoading.text = loadingTxt;
        if (loadingDotTxtCoroutine != null)
        {
            StopCoroutine(loadingDotTxtCoroutine);
            loadingDotTxtCoroutine = StartCoroutine(CoSetLoadingDotText());
        }
    }

    /// <summary>
    /// Runs the bundle stages in a fixed order: manifest, sprite atlases, room, guests, story (only
    /// for new players), configs, then level data. Each stage moves the bar to a fixed milestone
    /// (0.05, 0.15, 0.3, 0.45, 0.6, 0.8, 1). Any failure disposes the manager and returns without
    /// reaching LoadingComplete.
    /// </summary>
    async Task IeLoadingAsync()
    {
        AssetBundleManager abm = new AssetBundleManager();
        // The base URI must be set before InitializeAsync, since the manifest is fetched from it.
        abm.SetBaseUri(SerializedSingleton<GameManager>.Instance.BaseUrl);

        AssetBundleManifestAsync manifestFuture = abm.InitializeAsync();

        await manifestFuture;

        Debug.Log($"init asset bundles = {Time.realtimeSinceStartup - timer}");
        timer = Time.realtimeSinceStartup;

        var isSuccess = true;
        if (manifestFuture.Success)
        {

            // Stored before the level stage, because CoLoadLevelData checks bundle names through
            // GameManager.IsContainBunlde.
            SerializedSingleton<GameManager>.Instance.AllAssetBundleNames = abm.Manifest.GetAllAssetBundles();

            // isSuccess is still true here, so this only advances the bar to 0.05.
            SetProgressBar(isSuccess, 0.05f);
            isSuccess = await CoLoadSpriteAtlas(abm);
            Debug.Log($"load sprite atlas = {Time.realtimeSinceStartup - timer}");
            timer = Time.realtimeSinceStartup;

            SetProgressBar(isSuccess, 0.15f);
            if (!isSuccess)
            {
                abm.Dispose();
                return;
            }

            isSuccess = await CoLoadRoomBg(abm);
            Debug.Log($"load room bg = {Time.realtimeSinceStartup - timer}");
            timer = Time.realtimeSinceStartup;

            SetProgressBar(isSuccess, 0.3f);
            if (!isSuccess)
            {
                abm.Dispose();
                return;
            }

            isSuccess = await CoLoadGuestAnimation(abm);
            Debug.Log($"load guest animation = {Time.realtimeSinceStartup - timer}");
            timer = Time.realtimeSinceStartup;

            SetProgressBar(isSuccess, 0.45f);
            if (!isSuccess)
            {
                abm.Dispose();
                return;
            }

            // These PlayerPrefs values decide whether the story bundle is needed. A returning
            // player skips it and the bar jumps straight to 0.6.
            var isTutorialComplete = ObscuredPrefs.GetBool(PlayerPrefParams.IS_TUTORIAL_COMPLETE);
            var starCount = ObscuredPrefs.GetInt(PlayerPrefParams.STAR_COUNT, 0);
            var tutorialStepChild = PlayerPrefs.GetInt(PlayerPrefParams.IS_TUTORIAL_STEP_CHILD, 0);
            if (isTutorialComplete || starCount > 0 || tutorialStepChild > 0)
            {
                SetProgressBar(isSuccess, 0.6f);
            }
            else
            {
                isSuccess = await CoLoadStoryAnimation(abm);
                Debug.Log($"load story animation = {Time.realtimeSinceStartup - timer}");
                timer = Time.realtimeSinceStartup;

                SetProgressBar(isSuccess, 0.6f);
                if (!isSuccess)
                {
                    abm.Dispose();
                    return;
                }
            }
            // Configs must load before level data, because CoLoadLevelData reads
            // gameConfig.MaximunMatch3Level.
            isSuccess = await CoLoadConfigAsync(abm);
            Debug.Log($"load configs = {Time.realtimeSinceStartup - timer}");
            timer = Time.realtimeSinceStartup;

            SetProgressBar(isSuccess, 0.8f);
            if (!isSuccess)
            {
                abm.Dispose();
                return;
            }

            isSuccess = await CoLoadLevelData(abm);
            Debug.Log($"load level data = {Time.realtimeSinceStartup - timer}");
            timer = Time.realtimeSinceStartup;

            SetProgressBar(isSuccess, 1);
            if (!isSuccess)
            {
                abm.Dispose();
                return;
            }

            // A short pause so the bar's final tween to 1 can play before the scene changes.
            await WaitUtils.Wait0p3Sec;

        }
        else
        {
            Debug.LogError("Error initializing ABM.");

            ShowLoadFailMessage();
            return;
        }

        abm.Dispose();

        // The continent is cached only after a complete production load, so a failed load is
        // looked up again on the next launch.
        if (environment == AssetBundleEnvironment.Production)
        {
            PlayerPrefs.SetString(PlayerPrefParams.CONTINENT, continent);
        }

        Debug.Log("LoadingComplete");
        // StartCoroutine returns a Coroutine, which is awaited here so this task ends only after
        // the scene load has been requested.
        await StartCoroutine(LoadingComplete());
    }

    async Task<bool> CoLoadLocalization(AssetBundleManager abm)
    {
        AssetBundleAsync bundle = abm.GetBundleAsync("localization");
        await bundle;

        AssetBundleRequest request;
        if (bundle.AssetBundle != null)
        {

            request = bundle.AssetBundle.LoadAllAssetsAsync<Material>();
            await request;

            for (int i = 0; i < request.allAssets.Length; i++)
            {
                Material mat = request.allAssets[i] as Material;
                mat.shader = Shader.Find("TextMeshPro/Distance Field");
            }

            request = bundle.AssetBundle.LoadAssetAsync<TextAsset>("match3_lang_v3");
            await request;

            request = bundle.AssetBundle.LoadAllAssetsAsync<Localization>();
            await request;

            if (request.isDone)
            {
                Localization.Instance = request.asset as Localization;
            }
            else
            {
                Debug.LogError("Error initializing ABM.");
            }
            Debug.Log("finish load sprite atlas.");
            abm.UnloadBundle(bundle.AssetBundle);

            request = null;
        }
        else
        {
            Debug.LogError("Error loading sprite atlas.");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Fills GameManager.SpriteAtlasDict keyed by each atlas asset's name, then calls
    /// DoAtlasRequest. It returns false only when the "atlas" bundle itself cannot be obtained.
    /// </summary>
    async Task<bool> CoLoadSpriteAtlas(AssetBundleManager abm)
    {
        ShowLoadingText("Loading images ...");

        // Start image asset bundle initialize loading
        AssetBundleAsync bundle = abm.GetBundleAsync("atlas");
        await bundle;


        AssetBundleRequest request;
        if (bundle.AssetBundle != null)
        {
            request = bundle.AssetBundle.LoadAllAssetsAsync<SpriteAtlas>();

            await request;

            if (request.isDone)
            {
                // Dictionary.Add throws on a duplicate key, so the atlas names inside the bundle
                // must be unique.
                SerializedSingleton<GameManager>.Instance.SpriteAtlasDict = new Dictionary<string, SpriteAtlas>(request.allAssets.Length);
                for (int i = 0; i < request.allAssets.Length; i++)
                {
                    SerializedSingleton<GameManager>.Instance.SpriteAtlasDict.Add(request.allAssets[i].name, request.allAssets[i] as SpriteAtlas);
                }
            }
            else
            {
                Debug.LogError("Error initializing ABM.");
            }
            Debug.Log("finish load sprite atlas.");
            abm.UnloadBundle(bundle.AssetBundle);

            // Called after the dictionary is filled, so whatever it does can find the atlases by
            // name.
            SerializedSingleton<GameManager>.Instance.DoAtlasRequest();
            request = null;
        }
        else
        {
            Debug.LogError("Error loading sprite atlas.");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns false only when the "roombg" bundle is missing. The sprite load is awaited before
    /// the room info asset is requested, and only RoomInfoData is stored on GameManager.
    /// </summary>
    async Task<bool> CoLoadRoomBg(AssetBundleManager abm)
    {
        ShowLoadingText("Loading Room Data ...");

        AssetBundleAsync bundle = abm.GetBundleAsync("roombg");
        await bundle;

        AssetBundleRequest request;
        if (bundle.AssetBundle != null)
        {
            request = bundle.AssetBundle.LoadAllAssetsAsync<Sprite>();
            await request;

            request = bundle.AssetBundle.LoadAssetAsync<RoomInfoData>("RawRoomInfoData");
            await request;

            if (request.isDone)
            {
                SerializedSingleton<GameManager>.Instance.RoomData = request.asset as RoomInfoData;
            }

            abm.UnloadBundle(bundle.AssetBundle);
            request = null;
        }
        else
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// After the guest bundle loads, every material in it is rebound to the Spine/Skeleton shader
    /// found in the running player, and then the GuestPooler asset is stored on GameManager.
    /// </summary>
    async Task<bool> CoLoadGuestAnimation(AssetBundleManager abm)
    {
        ShowLoadingText("Loading Guest Data ...");

        AssetBundleAsync bundle = abm.GetBundleAsync("guest");
        await bundle;

        AssetBundleRequest request;
        if (bundle.AssetBundle != null)
        {
            request = bundle.AssetBundle.LoadAllAssetsAsync<Material>();
            await request;

            for (int i = 0; i < request.allAssets.Length; i++)
            {
                Material mat = request.allAssets[i] as Material;
                // The cast assumes every asset in the request is a Material; a null here would
                // throw on the shader assignment.
                mat.shader = Shader.Find("Spine/Skeleton");
            }

            request = bundle.AssetBundle.LoadAssetAsync<GuestPooler>("GuestPooler");
            await request;

            if (request.isDone)
            {
                SerializedSingleton<GameManager>.Instance.GuestPooler = request.asset as GuestPooler;
            }

            abm.UnloadBundle(bundle.AssetBundle);
            request = null;
        }
        else
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Same pattern as the guest stage, for the "story" bundle; it stores the SkeletonAnimation
    /// component from the AnimationStory prefab on GameManager.
    /// </summary>
    async Task<bool> CoLoadStoryAnimation(AssetBundleManager abm)
    {
        ShowLoadingText("Loading Story Data ...");

        AssetBundleAsync bundle = abm.GetBundleAsync("story");
        await bundle;

        AssetBundleRequest request;
        if (bundle.AssetBundle != null)
        {
            request = bundle.AssetBundle.LoadAllAssetsAsync<Material>();
            await request;

            for (int i = 0; i < request.allAssets.Length; i++)
            {
                Material mat = request.allAssets[i] as Material;
                mat.shader = Shader.Find("Spine/Skeleton");
            }

            request = bundle.AssetBundle.LoadAssetAsync<GameObject>("AnimationStory");
            await request;

            if (request.isDone)
            {
                // This throws if AnimationStory loads but lacks a SkeletonAnimation component or
                // is not found, because GetComponent is called on the cast result.
                SerializedSingleton<GameManager>.Instance.StoryAnim = (request.asset as GameObject).GetComponent<SkeletonAnimation>();
            }

            abm.UnloadBundle(bundle.AssetBundle);

            request = null;
        }
        else
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Finds which "levelN" bundle holds the saved match-3 level by stepping N by 10 while
    /// GameManager lists that bundle, and loads only the one matching GetLevelBundle. Returns true
    /// on every path.
    /// </summary>
    async Task<bool> CoLoadLevelData(AssetBundleManager abm)
    {
        ShowLoadingText("Loading Level Data ...");

        var starCount = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(PlayerPrefParams.MATCH3_LEVEL, 0);
        // The saved level is wrapped by the maximum level count, so with a maximum of 20, level 25
        // maps to 5 before GetLevelBundle picks its bundle name.
        var loadBundleName = SerializedSingleton<GameManager>.Instance.GetLevelBundle(starCount % SerializedSingleton<GameManager>.Instance.gameConfig.MaximunMatch3Level);

        var sameLevelIndex = 0;
        var progressValue = 0.8f;
        while (true)
        {
            sameLevelIndex += 10;
            // Each probed bundle adds 0.004 to the bar target. For example, if the target is
            // level30, probing level10, level20 and level30 gives 0.812.
            progressValue += 0.004f;
            var carryLoadLevel = string.Format("level{0}", sameLevelIndex);

            if (SerializedSingleton<GameManager>.Instance.IsContainBunlde(carryLoadLevel))
            {
                if (carryLoadLevel == loadBundleName)
                {
                    AssetBundleAsync bundle = abm.GetBundleAsync(carryLoadLevel);
                    await bundle;

                    if (bundle.AssetBundle != null)
                    {
                        AssetBundleRequest request = bundle.AssetBundle.LoadAllAssetsAsync<LevelSetting>();
                        await request;

                        if (request.isDone)
                        {
                            // The bundle's LevelSetting assets are handed to GameManager first,
                            // then SetLevelInfo selects the entry for the unwrapped saved level.
                            SerializedSingleton<GameManager>.Instance.GetLevelInfoDict(request.allAssets.Cast<LevelSetting>().ToList());
                            SerializedSingleton<GameManager>.Instance.SetLevelInfo(starCount);
                        }

                        SetProgressBar(true, progressValue);
                        abm.UnloadBundle(bundle.AssetBundle);
                        request = null;
                    }
                    else
                    {
                        break;
                    }

                    break;
                }
            }
            else
            {
                // The first bundle name GameManager does not list ends the search, even if the
                // target was never found.
                break;
            }
        }
        return true;
    }

    async Task<bool> CoLoadSoundData(AssetBundleManager abm)
    {
        ShowLoadingText("Loading sound data ...");

        AssetBundleAsync bundle = abm.GetBundleAsync("sound");
        await bundle;

        AssetBundleRequest request;
        if (bundle.AssetBundle != null)
        {
            request = bundle.AssetBundle.LoadAssetAsync<SoundData>("EffectSoundData");
            await request;

            if (request.isDone)
            {
                Singleton<SoundController>.Instance.EffectSoundData = request.asset as SoundData;
            }

            request = bundle.AssetBundle.LoadAllAssetsAsync<AudioClip>();
            await request;

            if (request.isDone)
            {
                for (int i = 0; i < request.allAssets.Length; i++)
                {
                    AudioClip audioClip = request.allAssets[i] as AudioClip;
                    if (audioClip.loadState == AudioDataLoadState.Unloaded ||
                        audioClip.loadState == AudioDataLoadState.Failed)
                    {
                        audioClip.LoadAudioData();
                    }
                }

                while (!IsAllSoundLoaded(request.allAssets))
                {
                    await WaitUtils.WaitForFrame;
                }
            }

            abm.UnloadBundle(bundle.AssetBundle);
            request = null;
        }
        else
        {
            return false;
        }

        return true;
    }


    bool IsAllSoundLoaded(UnityEngine.Object[] soundClips)
    {
        for (int i = 0; i < soundClips.Length; i++)
        {
            if (((AudioClip)soundClips[i]).loadState != AudioDataLoadState.Loaded)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Loads about forty named assets from the single "config" bundle in a fixed sequence and
    /// assigns each to its GameManager field, nudging the bar from 0.61 to 0.79 along the way. It
    /// returns false only when the bundle itself is missing.
    /// </summary>
    async Task<bool> CoLoadConfigAsync(AssetBundleManager abm)
    {
        ShowLoadingText("Loading Configuration Data ...");

        var timer = Time.realtimeSinceStartup;

        AssetBundleAsync bundle = abm.GetBundleAsync("config");
        await bundle;

        if (bundle.AssetBundle != null)
        {
            timer = Time.realtimeSinceStartup;
            // gameConfig is assigned first among these assets; CoLoadLevelData later depends on
            // it.
            var config = await CoLoadAssetFromBundle<GameConfig>("Game Configuration", bundle);

            SerializedSingleton<GameManager>.Instance.gameConfig = config;

            var onlineEventConfig = await CoLoadAssetFromBundle<OnlineEventConfig>("OnlineEvent Config", bundle);

            SerializedSingleton<GameManager>.Instance.onlineEventConfig = onlineEventConfig;

            var useEvaluatePayData = await CoLoadAssetFromBundle<UserEvaluatePayData>("UserEvaluatePayData", bundle);

            SerializedSingleton<GameManager>.Instance.useEvaluatePayData = useEvaluatePayData;

            var useEvaluateFreeData = await CoLoadAssetFromBundle<UserEvaluateFreeData>("UserEvaluateFreeData", bundle);

            SerializedSingleton<GameManager>.Instance.useEvaluateFreeData = useEvaluateFreeData;

            // These milestones stay under the 0.8 that IeLoadingAsync sets after this method
            // returns, so the bar keeps moving forward.
            SetProgressBar(true, 0.61f);
            var enmeyData = await CoLoadAssetFromBundle<EnemyDataCollection>("Enemy Configuration", bundle);

            SerializedSingleton<GameManager>.Instance.enemyData = enmeyData;

            var balanceData = await CoLoadAssetFromBundle<LevelBalanceSetting>("LevelBalanceSetting", bundle);

            SerializedSingleton<GameManager>.Instance.LevelBalance = balanceData;

            SetProgressBar(true, 0.62f);
            var spriteCollection = await CoLoadAssetFromBundle<SpriteColectiion>("Sprite Colectiion", bundle);

            SerializedSingleton<GameManager>.Instance.SpriteCollection = spriteCollection;

            var waterSpriteCollection = await CoLoadAssetFromBundle<WaterSpriteCollection>("Water Sprite Colectiion", bundle);

            SerializedSingleton<GameManager>.Instance.WaterSpriteCollection = waterSpriteCollection;

            SetProgressBar(true, 0.63f);
            var easeCurve = await CoLoadAssetFromBundle<EaseCurveConfig>("Ease Curve Config", bundle);

            SerializedSingleton<GameManager>.Instance.EaseCurveConfig = easeCurve;

            var decorItem = await CoLoadAssetFromBundle<ClassifiedDecorItemInfoData>("Classified Decor Item Colectiion", bundle);

            SerializedSingleton<GameManager>.Instance.ClassifiedDecorItemData = decorItem;

            SetProgressBar(true, 0.64f);
            var halloweenDecorItem = await CoLoadAssetFromBundle<ClassifiedDecorHalloweenInfoData>("Classified Halloween Decor Item", bundle);

            SerializedSingleton<GameManager>.Instance.ClassifiedHalloweenDecorItemData = halloweenDecorItem;

            var decorSlotInfo = await CoLoadAssetFromBundle<DecorSlotInfoData>("RawDecorSlotInfoData", bundle);

            SerializedSingleton<GameManager>.Instance.DecorSlotData = decorSlotInfo;

            SetProgressBar(true, 0.65f);
            var roomSlotInfo = await CoLoadAssetFromBundle<RoomDecorSlotInfoData>("RawRoomDecorSlotInfoData", bundle);

            SerializedSingleton<GameManager>.Instance.roomDecorSlotData = roomSlotInfo;

            var roomQuest = await CoLoadAssetFromBundle<ClassifiedRoomQuestInfoData>("ClassifiedRoomQuestData", bundle);

            SerializedSingleton<GameManager>.Instance.ClassifiedQuestData = roomQuest;


            SetProgressBar(true, 0.66f);
            var dailyGift = await CoLoadAssetFromBundle<DailyLoginGiftInfoData>("RawDailyLoginGiftInfoData", bundle);

            SerializedSingleton<GameManager>.Instance.dailyInfoList = dailyGift;

            var reward = await CoLoadAssetFromBundle<LuckyWheelRewardInfoData>("RawLuckyWheelRewardInfoData", bundle);

            SerializedSingleton<GameManager>.Instance.luckyWheelRewardList = reward;

            SetProgressBar(true, 0.67f);
            var cooldown = await CoLoadAssetFromBundle<LuckyWheelCooldownInfoData>("RawLuckyWheelCooldownInfoData", bundle);

            SerializedSingleton<GameManager>.Instance.luckyWheelTimeCooldownList = cooldown;

            var playerLevel = await CoLoadAssetFromBundle<PlayerLevelInfoData>("RawPlayerLevelInfoData", bundle);

            SerializedSingleton<GameManager>.Instance.PlayerLevelData = playerLevel;

            var questDificult = await CoLoadAssetFromBundle<ClassifiedLevelDifficultInfoData>("ClassifiedLevelDifficultInfoData", bundle);

            SerializedSingleton<GameManager>.Instance.classifiedLevelDificultData = questDificult;

            SetProgressBar(true, 0.68f);
            var guestData = await CoLoadAssetFromBundle<GuestInfoData>("RawGuestInfoData", bundle);

            SerializedSingleton<GameManager>.Instance.GuestData = guestData;

            var guestTeamData = await CoLoadAssetFromBundle<GuestTeamInfoData>("RawGuestTeamInfoData", bundle);

            SerializedSingleton<GameManager>.Instance.GuestTeamData = guestTeamData;

            SetProgressBar(true, 0.69f);
            var guestEffectData = await CoLoadAssetFromBundle<GuestEffectInfoData>("RawGuestEffectInfoData", bundle);

            SerializedSingleton<GameManager>.Instance.GuestEffectData = guestEffectData;

            var guestPedia = await CoLoadAssetFromBundle<ClassifiedGuestPediaInfoData>("ClassifiedGuestPediaInfoData", bundle);

            SerializedSingleton<GameManager>.Instance.ClassifiedGuestPediaInfoData = guestPedia;


            SetProgressBar(true, 0.7f);
            var onlineGift = await CoLoadAssetFromBundle<OnlineGiftInfoData>("RawOnlineGiftInfoData", bundle);

            SerializedSingleton<GameManager>.Instance.OnlineGiftInfoData = onlineGift;

            var achi = await CoLoadAssetFromBundle<AchievementInfoData>("RawAchievementInfoData", bundle);

            SerializedSingleton<GameManager>.Instance.AchievementInfoData = achi;

            SetProgressBar(true, 0.71f);
            var powerUp = await CoLoadAssetFromBundle<PowerUpInfoData>("RawPowerUpInfoData", bundle);

            SerializedSingleton<GameManager>.Instance.PowerUpData = powerUp;

            var dailyMission = await CoLoadAssetFromBundle<DailyMissionInfoData>("RawDailyMissionInfoData", bundle);

            SerializedSingleton<GameManager>.Instance.DailyMissionInfoData = dailyMission;

            SetProgressBar(true, 0.72f);
            var dailyRewardMission = await CoLoadAssetFromBundle<DailyMissionRewardInfoData>("RawDailyMissionRewardInfoData", bundle);

            SerializedSingleton<GameManager>.Instance.DailyMissionRewardInfoData = dailyRewardMission;

            var offlineEvent = await CoLoadAssetFromBundle<OfflineEventInfoData>("RawOfflineEventInfoData", bundle);

            SerializedSingleton<GameManager>.Instance.OfflineEventInfoData = offlineEvent;

            SetProgressBar(true, 0.73f);
            var botFirework = await CoLoadAssetFromBundle<FireworkShowBotInfoData>("RawFireworkShowBotInfoData", bundle);

            SerializedSingleton<GameManager>.Instance.OnlineEventBotInfoData = botFirework;

            var firework = await CoLoadAssetFromBundle<FireworkShowInfoData>("RawFireworkShowInfoData", bundle);

            SerializedSingleton<GameManager>.Instance.OnlineEventInfoData = firework;

            SetProgressBar(true, 0.74f);
            var onlineEvent = await CoLoadAssetFromBundle<OnlineEventData>("OnlineEventData", bundle);

            SerializedSingleton<GameManager>.Instance.OnlineEventData = onlineEvent;

            var iapPackage = await CoLoadAssetFromBundle<IapPackageInfoData>("RawIapPackageInfoData", bundle);

            SerializedSingleton<GameManager>.Instance.IapPackageInfoData = iapPackage;

            SetProgressBar(true, 0.75f);
            var fastPurchaseItem = await CoLoadAssetFromBundle<ClassifiedFastPurchaseInfoData>("Classified Fast Purchase Data", bundle);

            SerializedSingleton<GameManager>.Instance.FastPurchaseInfoData = fastPurchaseItem;

            var notification = await CoLoadAssetFromBundle<NotificationData>("RawNotificationData", bundle);

            SerializedSingleton<GameManager>.Instance.NotificationData = notification;

            SetProgressBar(true, 0.76f);
            var playerLevelInfoData = await CoLoadAssetFromBundle<ClassifiedPlayerLevelInfoData>("ClassifiedPlayerLevelInfoData", bundle);

            SerializedSingleton<GameManager>.Instance.ClassifiedPlayerLevelInfoData = playerLevelInfoData;

            var botFixNameInfoData = await CoLoadAssetFromBundle<BotFixNameInfoData>("RawBotFixNameInfoData", bundle);

            SerializedSingleton<GameManager>.Instance.BotFixNameInfoData = botFixNameInfoData;

            SetProgressBar(true, 0.77f);
            var botCombineNameInfoData = await CoLoadAssetFromBundle<BotCombineNameInfoData>("RawBotCombineNameInfoData", bundle);
            SerializedSingleton<GameManager>.Instance.BotCombineNameInfoData = botCombineNameInfoData;

            var botInfoData = await CoLoadAssetFromBundle<ClassifiedFireworkShowBotInfoData>("Classified Firework Bot Info Data", bundle);

            SerializedSingleton<GameManager>.Instance.ClassifiedFireworkShowBotInfo = botInfoData;

            var botInfoData2 = await CoLoadAssetFromBundle<ClassifiedFireworkShowBot2InfoData>("Classified Firework Bot2 Info Data", bundle);

            SerializedSingleton<GameManager>.Instance.ClassifiedFireworkShowBot2Info = botInfoData2;

            SetProgressBar(true, 0.78f);
            var stairSpriteData = await CoLoadAssetFromBundle<StairSpriteData>("RawStairSpriteData", bundle);

            SerializedSingleton<GameManager>.Instance.StairSpriteData = stairSpriteData;

            var specialOffer = await CoLoadAssetFromBundle<SpecialOfferData>("RawSpecialOfferData", bundle);

            SerializedSingleton<GameManager>.Instance.SpecialOfferData = specialOffer;

            var piggyBank = await CoLoadAssetFromBundle<PiggyBankData>("Classified PiggyBankData", bundle);

            SerializedSingleton<GameManager>.Instance.PiggyBankData = piggyBank;

            var timePurchaseData = await CoLoadAssetFromBundle<FirstTimePurchaseData>("RawFirstTimePurchaseData", bundle);

            SerializedSingleton<GameManager>.Instance.timePurchaseData = timePurchaseData;

            SetProgressBar(true, 0.79f);
            var decorEventData = await CoLoadAssetFromBundle<DecorEventInfoData>("RawDecorEventInfoData", bundle);

            SerializedSingleton<GameManager>.Instance.DecorEventInfoData = decorEventData;

            var classifiedTalkQuestInfoData = await CoLoadAssetFromBundle<ClassifiedTalkQuestInfoData>("Classified Talk Quest Data", bundle);

            SerializedSingleton<GameManager>.Instance.ClassifiedTalkQuestInfoData = classifiedTalkQuestInfoData;

            var winSeriesEventInfoData = await CoLoadAssetFromBundle<WinSeriesEventInfoData>("RawWinSeriesEventInfoData", bundle);

            SerializedSingleton<GameManager>.Instance.winSeriesEventInfoData = winSeriesEventInfoData;

            var starChestInfoData = await CoLoadAssetFromBundle<StarChestInfoData>("RawStarChestInfoData", bundle);

            SerializedSingleton<GameManager>.Instance.StarChestInfoData = starChestInfoData;

            // Unloaded only after the last asset is read, since CoLoadAssetFromBundle reads from
            // this same bundle handle.
            abm.UnloadBundle(bundle.AssetBundle);
        }
        else
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Loads one asset by name and type from an already-loaded bundle. The cast asset is returned
    /// when the request reports done; otherwise the name is logged and null is returned. The caller
    /// stores the result either way.
    /// </summary>
    async Task<T> CoLoadAssetFromBundle<T>(string assetName, AssetBundleAsync bundle) where T : UnityEngine.Object
    {
        var request = bundle.AssetBundle.LoadAssetAsync<T>(assetName);
        await request;

        if (request.isDone)
        {
            return (T)request.asset;
        }
        else
        {
            Debug.LogError("Config load failed : " + assetName);
            return null;
        }
    }
}
