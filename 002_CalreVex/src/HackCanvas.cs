/*
 * A developer tools panel that changes game and profile state directly through the GameManager and
 * GameController singletons. It lets a tester pick a level difficulty, jump to a level or set the
 * match-3 level, force a win or a loss, add videos, dollars or rockets, and try a Facebook login.
 * The difficulty chosen in the dropdown is kept in levelDifficult and used both as a key into the
 * level table and to choose a difficulty point; most actions that change the level finish by
 * reloading the level scene.
 */
using System.Collections.Generic;
using System.Linq;

using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Facebook.Unity;
using UnityEngine.UI;

public class HackCanvas : MonoBehaviour
{
    [SerializeField]
    private GameObject hackPanel;
    [SerializeField]
    private Dropdown levelDropdown;
    [SerializeField]
    private Button gotoLevelBut;
    [SerializeField]
    private InputField match3LevelInput;
    [SerializeField]
    private Dropdown lvDifficultDropdown;
    /// <summary>
    /// Holds the dropdown index plus one once the handler has run, so index 0 maps to 1;
    /// SetMatch3Level and SetLevelDiffucultPoint read it.
    /// </summary>
    private byte levelDifficult = 0;

    public Text txtPoint;
    public Text txtLevelDifficult;
    void Start()
    {
        // Options come from the difficulty enum names; setting the value to 2 afterwards fires
        // onValueChanged when the dropdown was not already at 2, which stores 3 here and writes it
        // to the profile.
        if (lvDifficultDropdown!=null)
        {
            lvDifficultDropdown.AddOptions(GetDataSourceTypes());
            lvDifficultDropdown.onValueChanged.AddListener((a) =>
            {
                myDropdownValueChangedHandler(lvDifficultDropdown);
            });
            // Stores the raw index; the change handler stores index plus one instead.
            levelDifficult = (byte)(lvDifficultDropdown.value);
            lvDifficultDropdown.value = 2;

        }

        if (txtPoint!=null)
        {
            // Formats the point with two decimals, so 1.5 shows as "1.50".
            txtPoint.text = string.Format("{0:0.00}", GameManager.Instance.PlayerProfile.levelDifficultyPoint);

        }
        
        if (txtLevelDifficult!=null)
        {
            txtLevelDifficult.text = GameManager.Instance.LevelInfo.levelDifficult.ToString();
        }

    }
    private void OnDestroy()
    {
        lvDifficultDropdown.onValueChanged.RemoveAllListeners();
    }
    void myDropdownValueChangedHandler(Dropdown target)
    {
        Debug.Log("selected: " + target.value);

        // Index is shifted by one and cast to the difficulty enum; index 2 becomes 3.
        levelDifficult = (byte)(target.value+1);
        GameManager.Instance.PlayerProfile.LevelDifficult = (CalreVex.LevelDifficult)levelDifficult;
    }
    public List<string> GetDataSourceTypes()
    {
        // Enum.GetNames returns the names ordered by their underlying values, which is the order
        // the dropdown shows.
        return System.Enum.GetNames(typeof(CalreVex.LevelDifficult)).ToList();
    }
    public void GoToLevel()
    {
        // Looks up the level keyed by the dropdown index as text, then its entry under key 3, and
        // makes it the current level before reloading.
        LevelSetting lv = GameManager.Instance.levelInfoDict[levelDropdown.value.ToString()][3];
        GameManager.Instance.LevelInfo = lv;
        RestartLevel();
    }

    public void RestartLevel()
    {
        LoadingScreen.Instance.LoadScene((int)SceneIndexCollection.SceneMatch3Level);
    }

    public void SetMatch3Level()
    {
        // The input is one-based, so "5" becomes level 4; int.Parse throws on text that is not a
        // whole number.
        int level = (int.Parse(match3LevelInput.text) - 1);
        if (level>=0)
        {
            GameManager.Instance.PlayerProfile.Match3Level = level;
            // Level id wraps around the configured maximum: with a maximum of 100, level 4 gives
            // id 5 and level 100 gives id 1.
            int id = (GameManager.Instance.PlayerProfile.Match3Level % GameManager.Instance.gameConfig.MaximunMatch3Level) + 1;

            // If the level exists and has the chosen difficulty, or the level is absent, the point
            // comes from the chosen difficulty; if it exists without that difficulty, the normal
            // point is used and the profile difficulty is left as it was.
            if (GameManager.Instance.levelInfoDict.ContainsKey(id.ToString()))
            {
                if (GameManager.Instance.levelInfoDict[id.ToString()].ContainsKey(levelDifficult))
                {
                    SetLevelDiffucultPoint();
                }
                else
                {
                    GameManager.Instance.PlayerProfile.levelDifficultyPoint = GameManager.Instance.gameConfig.normalLevelPoint;
                }
            }
            else
            {
                SetLevelDiffucultPoint();
            }

            GameManager.Instance.SetLevelSetting(true);
            txtLevelDifficult.text = GameManager.Instance.PlayerProfile.LevelDifficult.ToString();
            RestartLevel();
        }
        else
        {
            Debug.LogError("level < 0");
        }

    }
    /// <summary>
    /// Only values 1 to 5 set a point; any other value leaves the point unchanged but is still
    /// written as the profile difficulty.
    /// </summary>
    void SetLevelDiffucultPoint()
    {
        switch (levelDifficult)
        {
            case 1:
                GameManager.Instance.PlayerProfile.levelDifficultyPoint = GameManager.Instance.gameConfig.veryEasyLevelPoint;
                break;
            case 2:
                GameManager.Instance.PlayerProfile.levelDifficultyPoint = GameManager.Instance.gameConfig.easyLevelPoint;
                break;
            case 3:
                GameManager.Instance.PlayerProfile.levelDifficultyPoint = GameManager.Instance.gameConfig.normalLevelPoint;
                break;
            case 4:
                GameManager.Instance.PlayerProfile.levelDifficultyPoint = GameManager.Instance.gameConfig.hardLevelPoint;
                break;
            case 5:
                GameManager.Instance.PlayerProfile.levelDifficultyPoint = GameManager.Instance.gameConfig.veryHardLevelPoint;
                break;
        }
        GameManager.Instance.PlayerProfile.LevelDifficult = (CalreVex.LevelDifficult)(levelDifficult);

    }

    public void AddRocket()
    {
        GameManager.Instance.PlayerProfile.OnlineEventsProfile.AddNumberRocketInBattles(15);
    }

    public void LoginFacebook()
    {
        List<string> permissions = new List<string>();
        permissions.Add("public_profile");
        permissions.Add("email");
        permissions.Add("user_friends");
        FB.LogInWithReadPermissions(permissions, HandleResult);
    }

    /// <summary>
    /// Checked in order: null result, error text, cancelled, non-empty raw result, and otherwise an
    /// empty response; each case only logs.
    /// </summary>
    protected void HandleResult(IResult result)
    {
        if (result == null)
        {
            Debug.Log("Login Result null");
            return;
        }

        if (!string.IsNullOrEmpty(result.Error))
        {
            Debug.LogError("Login Result : Error Response:\n" + result.Error);
        }
        else if (result.Cancelled)
        {
            Debug.LogError("Login Result : Cancelled Response:\n" + result.RawResult);
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            Debug.Log("Login Result : Success Response:\n" + result.RawResult);
        }
        else
        {
            Debug.Log("Login Result :Empty Response\n");
        }
    }

    /// <summary>
    /// Marks every target done and zeroes the remaining moves or time, then lets CheckFinishLevel
    /// run the normal end-of-level path.
    /// </summary>
    public void WinCheat()
    {
        if (GameController.Instance != null)
        {
            GameController.Instance.IsFinishAllTargets = true;
            if (GameController.Instance.PlayMode == CalreVex.GameMode.Move)
            {
                GameController.Instance.Moves = 0;
            }
            else
            {
                GameController.Instance.CancelLimitCountDownTime();
                GameController.Instance.LimitTimeInSecs = 0;
            }

            GameController.Instance.CheckFinishLevel();
        }
    }

    /// <summary>
    /// Leaves one move or zero time but does not call CheckFinishLevel, so the end is left to the
    /// game's own flow.
    /// </summary>
    public void LoseCheat()
    {
        if (GameController.Instance.PlayMode == CalreVex.GameMode.Move)
        {
            GameController.Instance.Moves = 1;
        }
        else
        {
            GameController.Instance.CancelLimitCountDownTime();
            GameController.Instance.LimitTimeInSecs = 0;
        }
    }

    public void Add20Video()
    {
        GameManager.Instance.PlayerProfile.AddWatchedVideos(20);
    }

    public void Add1Video()
    {
        GameManager.Instance.PlayerProfile.AddWatchedVideos(1);
    }

    public void ResetVideo()
    {
        GameManager.Instance.PlayerProfile.WatchedVideos = 0;
    }

    public void AddDollar()
    {
        GameManager.Instance.PlayerProfile.AddDollar(1000);
    }
}
