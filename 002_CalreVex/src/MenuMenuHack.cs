/*
 * Debug panel of Unity UI button callbacks that write typed values straight into the shared
 * GameManager player profile and into global game state. Each Add method parses its own InputField
 * with int.TryParse and does nothing when the text is not a whole number, so an empty, non-numeric
 * or overflowing field leaves the profile unchanged. Other buttons seed the mailbox with test
 * mail, skip the tutorial, change game speed or push the talk quest forward. On Start a coroutine
 * loads a build-info text file from StreamingAssets and shows its contents next to the application
 * version.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using System.IO;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;

public class MenuMenuHack : MonoBehaviour
{
    /// <summary>
    /// Inspector-assigned input fields, each read only by the button handler of the matching name
    /// below.
    /// </summary>
    [SerializeField] private InputField goldInput;

    [SerializeField] private InputField dollarInput;

    [SerializeField] private InputField starInput;

    [SerializeField] private InputField silverInput;

    [SerializeField] private InputField videoInput;

    [SerializeField] private InputField cheatRoom;

    /// <summary>
    /// Receives "version_builddate" once ReadBuildDate has finished loading the file.
    /// </summary>
    [SerializeField] private Text buildDateTxt;

    void Start()
    {
        StartCoroutine(ReadBuildDate());
    }

    public void AddGold()
    {
        int amount = 0;
        // A negative number such as "-50" also parses and is passed on as is, while text like
        // "abc" or "" leaves the out value unused and skips the call.
        if (int.TryParse(goldInput.text, out amount))
        {
            SerializedSingleton<GameManager>.Instance.PlayerProfile.AddGold(amount);
        }
    }

    public void AddDollar()
    {
        int amount = 0;
        if (int.TryParse(dollarInput.text, out amount))
            SerializedSingleton<GameManager>.Instance.PlayerProfile.AddDollar(amount);
    }

    public void AddStar()
    {
        int amount = 0;
        if (int.TryParse(starInput.text, out amount))
            SerializedSingleton<GameManager>.Instance.PlayerProfile.AddStar(amount);
    }

    public void AddSilver()
    {
        int silver = 0;
        if (int.TryParse(silverInput.text, out silver))
            SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorHalloweenEventProfile.AddHalloweenSilver(silver);
    }

    public void AddVideo()
    {
        int amount = 0;
        if (int.TryParse(videoInput.text, out amount))
            SerializedSingleton<GameManager>.Instance.PlayerProfile.AddWatchedVideos(amount);
    }

    public void CheatRoom()
    {
        int roomLevel = 0;
        if (int.TryParse(cheatRoom.text, out roomLevel))
        {
            // The typed number becomes the current quest room id directly, with no range check
            // here.
            SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.CurQuestRoomId = roomLevel;
        }
    }

    public void AddMail()
    {
        // Adds 30 mails whose type cycles 1, 2, 3 through i % 3 + 1, so i = 0 gives 1, i = 4 gives
        // 2 and i = 8 gives 3, and each type is added ten times.
        for (int i = 0; i < 30; i++)
        {
            Mail m = new Mail();

            m.Id = Guid.NewGuid().ToString();

            int type = i % 3 + 1;

            m.Type = type;

            // Both timestamps are taken on every pass, so each event mail expires ten minutes
            // after its own creation time.
            DateTime sendDate = DateTime.Now;

            DateTime exp = DateTime.Now.AddMinutes(10);

            switch (type)
            {
                case 1:
                    {

                        // Power-up mail with a localized title and a count of 1.
                        SerializedSingleton<GameManager>.Instance.PlayerProfile.MailBoxProfile
                           .AddMailPowerUp(CalreVex.PoweUpTypeEvent.InfinityLifeI
                           , Polyglot.Localization.Get("T_P_N_1"), 1);
                        break;
                    }

                case 2:
                    {

                        SerializedSingleton<GameManager>.Instance.PlayerProfile.MailBoxProfile.AddMailLife("Facebook Name");

                        break;
                    }
                case 3:
                    {

                        SerializedSingleton<GameManager>.Instance.PlayerProfile.MailBoxProfile.AddMailEvent("Halloween", "Lễ Halloween hay lễ hội hóa trang được tổ chức vào đêm ngày 31/10 hàng năm", sendDate, exp);

                        break;
                    }
                case 4:
                    {
                        SerializedSingleton<GameManager>.Instance.PlayerProfile.MailBoxProfile.AddMailSystem("key_screen", "Description", sendDate);
                        break;
                    }
            }
        }
    }

    public void FinishTutorial()
    {
        // Stores 100 as the tutorial step value in PlayerPrefs, so later reads of that key see
        // this step, then hides the tutorial UI if one is present.
        PlayerPrefs.SetInt(PlayerPrefParams.IS_TUTORIAL_STEP_CHILD, 100);

        // The tutorial controller may be absent on the main menu, so it is only hidden when the
        // reference is set.
        if (Singleton<MainMenuUIController>.Instance.TutorialControllUI != null)
        {
            Singleton<MainMenuUIController>.Instance.TutorialControllUI.gameObject.SetActive(false);
        }
    }

    public void CheatOnlineEvent()
    {
        // Overwrites the match-3 level with the fixed value 6, whatever the current progress is.
        SerializedSingleton<GameManager>.Instance.PlayerProfile.Match3Level = 6;
    }

    /// <summary>
    /// Coroutine that builds a URL to the build-info file, waits for the request, then writes the
    /// label whether the load succeeded or failed.
    /// </summary>
    private IEnumerator ReadBuildDate()
    {
        var filePath = "build_info.txt";

        var loadingPath = filePath;
        var buildDate = string.Empty;
        // Because Application.dataPath returns different value depending on platform we have
        // to adjust the StreamingAssets folder correctly on each because we want to fetch assets
        // using streaming assets path only

        // https://docs.unity3d.com/Manual/StreamingAssets.html

        if (filePath.IndexOf("://") == -1)
        {
            // An empty streamingAssetsPath is replaced by dataPath plus "StreamingAssets/", so the
            // file is still looked for under the project's data folder.
            var root = Application.streamingAssetsPath;

            if (root == "")
            {
                root = Application.dataPath + "/" + "StreamingAssets/";
            }

            loadingPath = Path.Combine(root, filePath);
        }

        if (Application.platform != RuntimePlatform.WebGLPlayer && !loadingPath.Contains("://")) loadingPath = "file://" + loadingPath;

        var www = new WWW(loadingPath);

        // Suspends the coroutine until the request has completed or failed.
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError(www.error);
        }

        else
        {
            buildDate = www.text;
        }
        // On error buildDate stays empty, so the label shows the version followed only by "_", for
        // example "1.0_".
        buildDateTxt.text = Application.version + "_" + buildDate;
    }

    public void TimeNormal()
    {
        Time.timeScale = 1;
    }

    public void TimeX10()
    {
        // Time.timeScale is global, so every scaled timer and animation runs ten times faster,
        // e.g. a 3 second scaled wait takes 0.3 real seconds, until TimeNormal sets it back to 1.
        Time.timeScale = 10;
    }

    public void CompleteTalkQuest()
    {
        // SetStep runs before TapToContinue so the panel acts on the step it has just set.
        Singleton<MainMenuUIController>.Instance.TalkQuestPanel.SetStep();
        Singleton<MainMenuUIController>.Instance.TalkQuestPanel.TapToContinue();
    }
}
