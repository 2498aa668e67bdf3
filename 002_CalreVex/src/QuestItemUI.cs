/*
 * One row of the quest panel, filled by SetInfo in one of three layouts and acting on a button
 * press in DoQuest. The three layouts are a title row with a progress bar, a single quest with a
 * button, and an indented sub-step that stays locked until the step before it is done. When the
 * player has enough stars, a Type 2 quest is passed to the decoration controller at once. Other
 * types first fly a star effect to this row, then MoveStarEffectComplete shows a rising "-N" label
 * and IeDoQuest performs the quest after a wait. Without enough stars a notification popup is
 * shown instead.
 */
using System.Collections;
using DG.Tweening;
using CalreVex;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class QuestItemUI : MonoBehaviour
{
    [SerializeField] private RectTransform rectTrans;
    [SerializeField] private Image questIcon;
    [SerializeField] private TextMeshProUGUI description;
    [SerializeField] private TextMeshProUGUI starTxtAnim;
    [SerializeField] private TextMeshProUGUI starTxt;
    [SerializeField] private Slider progressBar;
    [SerializeField] private TextMeshProUGUI progressTxt;
    [SerializeField] private Button doItBut;
    [SerializeField] private Image completedImg;
    [SerializeField] private Image bgImg;
    [SerializeField] private Sprite image_default;
    [SerializeField] private Sprite image_lock;
    [SerializeField] private GameObject fill_bar;
    [SerializeField] private CanvasGroup canvasGroup;
    [SerializeField] private Transform starPosition;
    [SerializeField] private Transform starImg;

    private QuestUIType questUIType;
    /// <summary>
    /// Set by SetInfo and read by DoQuest and IeDoQuest, so SetInfo must run before the row's
    /// button can be pressed.
    /// </summary>
    private PlayerSubQuestInfo subQuestInfo;
    private Vector2 questSize;
    private Vector2 subQuestSize;
    /// <summary>
    /// Cached in Start and awaited by IeDoQuest between the star animation and performing the
    /// quest.
    /// </summary>
    private WaitForSeconds waitDoQuest;

    public Vector2 QuestSize => questSize;

    public Vector2 GetSize()
    {
        return rectTrans.sizeDelta;
    }

    public CanvasGroup getCanvasGroup => canvasGroup;
    public RectTransform getRectTransform => rectTrans;

    public void SetSize(Vector2 size)
    {
        rectTrans.sizeDelta = size;
    }
    /// <summary>
    /// Keeps the height and scales the width to nine tenths, so a 500x98 row becomes 450x98 for a
    /// sub-step.
    /// </summary>
    private Vector2 GetSubQuestSize(Vector2 questSize)
    {
        Vector2 vtQuestSize = questSize;
        vtQuestSize.x = (vtQuestSize.x * 9 / 10);

        return vtQuestSize;
    }

    private void Start()
    {
        // The floating cost label stays hidden until MoveStarEffectComplete shows it.
        starTxtAnim.gameObject.SetActive(false);
        waitDoQuest = WaitUtils.Wait0p3Sec;
    }

    /// <summary>
    /// Scratch vector used by SetInfo to change only the x of the anchored position while keeping
    /// the y set by the panel's layout.
    /// </summary>
    Vector2 vtPositionSubQuest = Vector2Utils.Zero;
    public void SetInfo(PlayerSubQuestInfo baseInfo, QuestUIType questType, float progressValue, Vector2 questSize, int totalSubQuest = 1, bool isPreviousDone = false)
    {
        transform.localScale = Vector3.one;
        this.subQuestInfo = baseInfo;
        this.questUIType = questType;
        // Reset on every call because rows are reused by the panel, and a row that was a locked
        // sub-step would otherwise keep the lock sprite.
        bgImg.sprite = image_default;
        switch (questUIType)
        {
            case QuestUIType.QuestTitle:
                rectTrans.sizeDelta = questSize;
                description.text = Polyglot.Localization.Get(subQuestInfo.Info.Description);

                progressBar.gameObject.SetActive(true);
                // The fill object is hidden at zero progress and shown for any positive value.
                if (progressValue <= 0)
                {
                    fill_bar.SetActive(false);
                }
                else
                {
                    fill_bar.SetActive(true);
                }
                      
                progressBar.value = progressValue;
                // The completed count is recovered from the fraction and truncated, e.g. 4
                // sub-quests at progress 0.5 gives 2 and the text "2/4".
                int countComplete = (int)(totalSubQuest * progressValue);
                progressTxt.text = string.Format("{0}/{1}", countComplete, totalSubQuest);
                doItBut.gameObject.SetActive(false);
                completedImg.gameObject.SetActive(false);
                questIcon.sprite = subQuestInfo.Info.QuestImg;
                // Title and single quest rows sit at x 0; only sub-steps are indented.
                vtPositionSubQuest.x = 0;
                vtPositionSubQuest.y = rectTrans.anchoredPosition.y;
                rectTrans.anchoredPosition = vtPositionSubQuest;
                break;

            case QuestUIType.Quest:
                questIcon.sprite = subQuestInfo.Info.QuestImg;
                rectTrans.sizeDelta = questSize;
                description.text = Polyglot.Localization.Get(subQuestInfo.Info.SubTaskDescription);

                progressBar.gameObject.SetActive(false);
                completedImg.gameObject.SetActive(false);
                doItBut.gameObject.SetActive(true);
                doItBut.interactable = true;
                starTxt.text = subQuestInfo.Info.RequiredStar.ToString();

                vtPositionSubQuest.x = 0;
                vtPositionSubQuest.y = rectTrans.anchoredPosition.y;
                rectTrans.anchoredPosition = vtPositionSubQuest;
                break;

            case QuestUIType.SubQuest:
                questIcon.sprite = subQuestInfo.Info.Image;
                rectTrans.sizeDelta = GetSubQuestSize(questSize);
                description.text = Polyglot.Localization.Get(subQuestInfo.Info.SubTaskDescription);
                
                progressBar.gameObject.SetActive(false);
                // Sub-steps are shifted right by a twentieth of the full width, e.g. 25 units for
                // a 500-wide row.
                vtPositionSubQuest.x = questSize.x / 20;
                vtPositionSubQuest.y = rectTrans.anchoredPosition.y;
                rectTrans.anchoredPosition = vtPositionSubQuest;

                doItBut.gameObject.SetActive(true);
                // A sub-step whose previous step is not done gets a disabled button and the lock
                // background.
                doItBut.interactable = isPreviousDone;
                bgImg.sprite = isPreviousDone ? image_default : image_lock;

                // A finished sub-step shows the completed mark instead of the button; an
                // unfinished one shows its star cost.
                if (subQuestInfo.IsDone)
                {
                    completedImg.gameObject.SetActive(true);
                    doItBut.gameObject.SetActive(false);
                }
                else
                {
                    starTxt.text = subQuestInfo.Info.RequiredStar.ToString();
                    completedImg.gameObject.SetActive(false);
                }
                break;
        }
    }

    /// <summary>
    /// Callback for the star move effect. The scale tween runs from one to one, so it changes
    /// nothing visible and serves as a 0.1-second delay. After it, the "-N" label rises 1.3 units
    /// over 0.6 seconds while IeDoQuest starts.
    /// </summary>
    private void MoveStarEffectComplete()
    {
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.DoJob);
        starTxtAnim.transform.position = starPosition.position;
        starImg.localScale = Vector3.one;

        starImg.DOScale(Vector3.one * 1, 0.1f).OnComplete(() =>
        {
            starTxtAnim.gameObject.SetActive(true);
            starTxtAnim.transform.DOMoveY(starTxtAnim.transform.position.y + 1.3f, 0.6f).SetEase(Ease.OutSine);
            StartCoroutine(IeDoQuest());
        });
    }

    /// <summary>
    /// Runs after the label starts rising. It hides the side panels, performs the quest, hides the
    /// quest panel, then resets the label and star scale for the next use and advances the
    /// tutorial.
    /// </summary>
    IEnumerator IeDoQuest()
    {
        yield return waitDoQuest;
        Singleton<MainMenuUIController>.Instance.HideLeftRightBottomPanel();
        SerializedSingleton<DecorationController>.Instance.DoQuest(subQuestInfo.Info);
        Singleton<MainMenuUIController>.Instance.QuestPanel.Hide(false);
        starTxtAnim.gameObject.SetActive(false);
        starImg.localScale = Vector3.one;
        SerializedSingleton<GameManager>.Instance.PlayerProfile.TutorialProfile.DoTutorial();
    }

    /// <summary>
    /// Button handler. The button is disabled first so a second press cannot start the quest twice,
    /// and it stays disabled until SetInfo runs again. A player with 5 stars can do a quest costing
    /// 5, because the check is greater-or-equal.
    /// </summary>
    public void DoQuest()
    {
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.ButtonClick);
        doItBut.interactable = false;
        if (SerializedSingleton<GameManager>.Instance.PlayerProfile.StarCount >= subQuestInfo.Info.RequiredStar)
        {
            starTxtAnim.text = "-" + subQuestInfo.Info.RequiredStar;
            // The blocking panel is shown before the quest starts, so input is blocked while the
            // effect plays.
            Singleton<MainMenuUIController>.Instance.DontClickPanel.Show(false);
            // Type 2 quests skip the star flight and are performed immediately.
            if (subQuestInfo.Info.Type == 2)
            {
                SerializedSingleton<DecorationController>.Instance.DoQuest(subQuestInfo.Info);
                Singleton<MainMenuUIController>.Instance.QuestPanel.Hide(false);
                Singleton<MainMenuUIController>.Instance.HideLeftRightBottomPanel();
            }
            else
            {
                // The effect flies from the task panel's star to this row, and
                // MoveStarEffectComplete runs when it arrives.
                SerializedSingleton<GameManager>.Instance.Macth3Effect.MoveEffect(EffectType.IncreaseStar, StartPositionStar(), starPosition.position, true, MoveStarEffectComplete, null);
            }
        }
        else
        {
            // Not enough stars: the tutorial step advances and the popup gets GotoPrebattle and
            // ShowLeftRightBottomPanel as its callbacks.
            SerializedSingleton<GameManager>.Instance.PlayerProfile.TutorialProfile.DoTutorial();

            Singleton<MainMenuUIController>.Instance.PopupNotificationUI.ShowPanel(
                NotificationPopup.Star,
                GotoPrebattle,
                ShowLeftRightBottomPanel
                );
            Singleton<MainMenuUIController>.Instance.QuestPanel.Hide(false);
        }
    }
    private Vector3 StartPositionStar()
    {
        return Singleton<MainMenuUIController>.Instance.TaskPanelUI.StarPosition();
    }

    /// <summary>
    /// Opens the pre-battle panel. While the decoration tutorial is unfinished and the popup has
    /// finished animating, it also advances the tutorial and removes the tutorial UI attached to
    /// the popup's confirm button.
    /// </summary>
    private void GotoPrebattle()
    {
        DoozyUI.UIManager.ShowUiElement("PreBattlePanel", "Match3");
        if (Singleton<MainMenuUIController>.Instance.PopupNotificationUI.IsAnimationFinish && !SerializedSingleton<GameManager>.Instance.PlayerProfile.TutorialProfile.IsTutorialDecorComplete)
        {
            SerializedSingleton<GameManager>.Instance.PlayerProfile.TutorialProfile.DoTutorial();
            Singleton<MainMenuUIController>.Instance.TutorialControllUI.DestroyComponentUI(
                Singleton<MainMenuUIController>.Instance.PopupNotificationUI.BtnConfitmTrans);
        }
    }

    private void ShowLeftRightBottomPanel()
    {
        Singleton<MainMenuUIController>.Instance.ShowLeftRightBottomPanel();
    }

    /// <summary>
    /// Kills running transform tweens, then snaps the row to scale 0.8 and alpha 0 with zero-length
    /// tweens, ready for DoAnimation.
    /// </summary>
    public void SetAnimationInit()
    {
        transform.DOKill();
        transform.DOKill();
        transform.DOScale(0.8f, 0);
        canvasGroup.DOFade(0, 0);
    }

    /// <summary>
    /// Grows the row back to full scale and opacity over 0.3 seconds with an overshoot ease, after
    /// the given delay.
    /// </summary>
    public void DoAnimation(float delay)
    {
        transform.DOScale(1, 0.3f).SetEase(Ease.OutBack).SetDelay(delay);
        canvasGroup.DOFade(1, 0.3f).SetEase(Ease.OutBack).SetDelay(delay);
    }
}
