/*
 * Shows a popup with a character that points the player to ready rewards (online gift, lucky
 * wheel, daily gift), to Facebook bonuses, or to a countdown, with typewriter text. Reward
 * readiness arrives as EventManager events and lands in three flags; the handlers stop changing
 * them once the profile's IsShowTipReward is set. Each Show path first sets which panel is active
 * and clears the close listeners, then queues its coroutine through
 * MainMenuUIController.CheckAndShowPopupFromQueue. That coroutine waits a frame, plays a sound,
 * shows UiElement, types the text and rewires the close button after half a second. The begin
 * panel raises a TipRewardEvent with true when its hand hint appears, and each out animation
 * raises it with false.
 */
using DG.Tweening;
using DoozyUI;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TipPopup : BaseUI
{
    [SerializeField] private TextMeshProUGUI textBegin;
    [SerializeField] private TextMeshProUGUI textTip;
    [SerializeField] private GameObject ObjDailyGift;
    [SerializeField] private GameObject ObjOnlineGif;
    [SerializeField] private GameObject ObjLuckyWheel;
    [SerializeField] private GameObject ObjBegin;
    [SerializeField] private TextMeshProUGUI textEnd;
    [SerializeField] private TextMeshProUGUI timeText;
    [SerializeField] private GameObject ObjEnd;
    [SerializeField] private SkeletonGraphic handObj;
    [SerializeField] private UnityEngine.UI.Button close;
    [SerializeField] private DoozyUI.UIElement character;
    [SerializeField] private GameObject ObjFacebook;
    [SerializeField] private Polyglot.LocalizedTextMeshProUGUI textFacebook;
    [SerializeField] private TextMeshProUGUI valueDollar;
    [SerializeField] private TextMeshProUGUI textDescription;

    /// <summary>
    /// Reward readiness flags. Only the event handlers below set them, and ShowTipBegin and
    /// CheckBothReward read them.
    /// </summary>
    private bool isLuckyWheel = false;
    private bool isDailyGift = false;
    private bool isOnlineGif = false;
    /// <summary>
    /// One event instance, created in Start and raised again each time with its isTipReward flag
    /// changed.
    /// </summary>
    private TipRewardEvent tipRewardEvent;

    private void Start()
    {
        // Hides the character element and its animation object so the popup starts without them
        // until a Show path or the in animation enables them.
        tipRewardEvent = new TipRewardEvent();
        character.Hide(false);
        CharacterAnim.SetActive(false);
    }

    private void OnEnable()
    {
        // Listeners exist only while the object is enabled, and OnDisable removes the same four,
        // so no handler runs on a disabled popup.
        EventManager.Instance.AddListener<LuckySpinCountDownEvent>(OnLuckySpinCountDown);
        EventManager.Instance.AddListener<OnlineGiftEvent>(OnlineGiftEvent);
        EventManager.Instance.AddListener<DailyLoginEvent>(OnDailyLoginEvent);
        EventManager.Instance.AddListener<EventShowGroup>(OnHideGroup);
    }

    private void OnDisable()
    {
        EventManager.Instance.RemoveListener<LuckySpinCountDownEvent>(OnLuckySpinCountDown);
        EventManager.Instance.RemoveListener<OnlineGiftEvent>(OnlineGiftEvent);
        EventManager.Instance.RemoveListener<DailyLoginEvent>(OnDailyLoginEvent);
        EventManager.Instance.RemoveListener<EventShowGroup>(OnHideGroup);
    }

    public void OnHideGroup(EventShowGroup eventGroup)
    {
        // Hides the popup only when a group is shown while this popup is visible and the tip has
        // not been marked shown. Setting IsShowTipReward also makes the three reward handlers
        // ignore later events until OnDestroy clears it.
        if (!SerializedSingleton<GameManager>.Instance.PlayerProfile.IsShowTipReward && eventGroup.isShowGroup && Singleton<MainMenuUIController>.Instance.TipPopup.UiElement.isVisible)
        {
            SerializedSingleton<GameManager>.Instance.PlayerProfile.IsShowTipReward = true;
            UiElement.Hide(false);
        }
    }

    private void OnLuckySpinCountDown(LuckySpinCountDownEvent eventData)
    {
        // Once the tip has been shown, later cooldown events leave the flag as it was.
        if (SerializedSingleton<GameManager>.Instance.PlayerProfile.IsShowTipReward) return;
        if (eventData.FinishedCooldownTimeEvent)
        {
            isLuckyWheel = true;
        }
        else
        {
            isLuckyWheel = false;
        }
    }

    private void OnlineGiftEvent(OnlineGiftEvent eventData)
    {
        if (SerializedSingleton<GameManager>.Instance.PlayerProfile.IsShowTipReward) return;
        if (eventData.FinishedCooldownTimeOnlineGiftEvent)
        {
            isOnlineGif = true;
        }
        else
        {
            isOnlineGif = false;
        }
    }
    private void OnDailyLoginEvent(DailyLoginEvent data)
    {
        if (SerializedSingleton<GameManager>.Instance.PlayerProfile.IsShowTipReward) return;
        // Any positive DayCount marks the daily gift as ready, and zero or a negative count clears
        // it.
        isDailyGift = data.DayCount > 0 ? true : false;
    }

    public void ShowTipBegin()
    {
        // Nothing is shown when no reward is ready; the daily gift alone has no begin text.
        if (!isLuckyWheel && !isOnlineGif) return;
        ShowPanelBegin();
    }

    public bool CheckShowTipFacebook()
    {
        // Returns true only for a player not logged into Facebook who is on Match3 level 14, 19 or
        // 24 and whose profile has CheckIsWinInGame set.
        bool match3Level = SerializedSingleton<GameManager>.Instance.PlayerProfile.Match3Level == 19 || (SerializedSingleton<GameManager>.Instance.PlayerProfile.Match3Level == 14
            || SerializedSingleton<GameManager>.Instance.PlayerProfile.Match3Level == 24);
        if (!SerializedSingleton<GameManager>.Instance.PlayerProfile.IsLoginFacebook && match3Level && SerializedSingleton<GameManager>.Instance.PlayerProfile.CheckIsWinInGame)
        {
            return true;
        }
        return false;
    }

    public void ShowTipFacebook()
    {
        ObjFacebook.SetActive(true);
        // Clears the title key first. If none of the checks below match, the Facebook panel stays
        // active with an empty key and nothing is queued.
        textFacebook.Key = "";
        // Each check tests a different level, so at most one runs. Levels 19 and 24 test the share
        // and like flags rather than login, and both use the ShareLikeFacebookDollar amount.
        if (!SerializedSingleton<GameManager>.Instance.PlayerProfile.IsLoginFacebook && SerializedSingleton<GameManager>.Instance.PlayerProfile.Match3Level == 14)
        {
            valueDollar.text = SerializedSingleton<GameManager>.Instance.gameConfig.LoginFacebookDollar.ToString();
            ShowPanelFacebook("T_PUS_1", "T_B_LI_1");
        }
        if (!SerializedSingleton<GameManager>.Instance.PlayerProfile.IsShareFacebook && SerializedSingleton<GameManager>.Instance.PlayerProfile.Match3Level == 19)
        {
            valueDollar.text = SerializedSingleton<GameManager>.Instance.gameConfig.ShareLikeFacebookDollar.ToString();
            ShowPanelFacebook("T_PUS_2", "T_B_SF_1");
        }
        if (!SerializedSingleton<GameManager>.Instance.PlayerProfile.IsLikeFanpage && SerializedSingleton<GameManager>.Instance.PlayerProfile.Match3Level == 24)
        {
            valueDollar.text = SerializedSingleton<GameManager>.Instance.gameConfig.ShareLikeFacebookDollar.ToString();
            ShowPanelFacebook("T_PUS_3", "T_B_LF_1");
        }
    }

    public void ShowTipEnd(long timeCoundown)
    {
        character.Show(false);
        ObjBegin.SetActive(false);
        ObjFacebook.SetActive(false);
        ObjEnd.SetActive(true);
        // Until ShowButtonCLose adds a listener, the close button does nothing.
        close.onClick.RemoveAllListeners();
        textEnd.text = Polyglot.Localization.Get("T_RG_D_7");
        // A maxVisibleCharacters of zero hides the whole string so ShowText can reveal it one
        // character at a time.
        textEnd.maxVisibleCharacters = 0;
        timeText.text = TimeUtils.FormatTime(timeCoundown);
        // The layout above is applied at once, but the animation coroutine starts only when the
        // popup queue calls back.
        Singleton<MainMenuUIController>.Instance.CheckAndShowPopupFromQueue(() =>
        {
            StartCoroutine(IeShowTipEnd(timeCoundown));
        });
    }

    public IEnumerator IeShowTipEnd(long timeCoundown)
    {
        yield return WaitUtils.WaitForFrame;
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.DoJob);
        UiElement.Show(false);
        StartCoroutine(ShowText(textEnd));
        CharacterAnim.SetActive(true);
        AnimatorControll.SetTrigger(AnimatorParameters.Question);
        CharacterAnim.transform.localScale = Vector3Utils.Zero;
        // The character grows from zero to P108 over 0.5 seconds with an overshooting ease, and
        // the Question trigger is set again when the tween completes.
        CharacterAnim.transform.DOScale(Vector3Utils.P108, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            AnimatorControll.SetTrigger(AnimatorParameters.Question);
        });
        ObjBegin.transform.localScale = Vector3Utils.Zero;
        ObjBegin.transform.DOScale(Vector3Utils.Zero, 0.2f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            ObjBegin.transform.DOScale(Vector3Utils.One, 0.3f).SetEase(Ease.OutBack);
        });
        // Passing false makes the close button simply hide the popup once it is wired.
        StartCoroutine(ShowButtonCLose(false));
    }

    private void ShowPanelFacebook(string keyDes, string keyTitle)
    {
        character.Show(false);
        ObjBegin.SetActive(false);
        ObjEnd.SetActive(false);
        close.onClick.RemoveAllListeners();
        Singleton<MainMenuUIController>.Instance.CheckAndShowPopupFromQueue(() =>
        {
            StartCoroutine(IeShowPanelFacebook(keyDes, keyTitle));
        });
    }

    private IEnumerator IeShowPanelFacebook(string keyDes, string keyTitle)
    {
        yield return WaitUtils.WaitForFrame;
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.DoJob);
        textFacebook.Key = keyTitle;
        textDescription.text = Polyglot.Localization.Get(keyDes);
        textDescription.maxVisibleCharacters = 0;
        StartCoroutine(ShowText(textDescription));
        CharacterAnim.SetActive(true);
        AnimatorControll.SetTrigger(AnimatorParameters.Normal);
        CharacterAnim.transform.localScale = Vector3Utils.Zero;
        CharacterAnim.transform.DOScale(Vector3Utils.P108, 0.5f).SetEase(Ease.OutBack);
        ObjFacebook.transform.localScale = Vector3Utils.Zero;
        // Tweening from Zero to Zero for 0.2 seconds only delays the pop-in, and the follow-up
        // tween grows the panel to One over 0.3 seconds.
        ObjFacebook.transform.DOScale(Vector3Utils.Zero, 0.2f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            ObjFacebook.transform.DOScale(Vector3Utils.One, 0.3f).SetEase(Ease.OutBack);
        });
        StartCoroutine(ShowButtonCLose(false));
        UiElement.Show(false);
    }

    private void ShowPanelBegin()
    {
        ObjBegin.SetActive(true);
        ObjEnd.SetActive(false);
        ObjFacebook.SetActive(false);
        // Fills textBegin and the icons before the queued coroutine starts typing, so ShowText
        // measures the final string.
        CheckBothReward();
        close.onClick.RemoveAllListeners();
        Singleton<MainMenuUIController>.Instance.CheckAndShowPopupFromQueue(() =>
        {
            StartCoroutine(IeShowPanelBegin());
        });
    }

    private IEnumerator IeShowPanelBegin()
    {
        yield return WaitUtils.WaitForFrame;
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.DoJob);
        UiElement.Show(false);
        character.Show(false);
        CharacterAnim.SetActive(true);
        textBegin.maxVisibleCharacters = 0;
        StartCoroutine(ShowText(textBegin));
        AnimatorControll.SetTrigger(AnimatorParameters.Normal);
        CharacterAnim.transform.localScale = Vector3Utils.Zero;
        CharacterAnim.transform.DOScale(Vector3Utils.P108, 0.5f).SetEase(Ease.OutBack);
        ObjBegin.transform.localScale = Vector3Utils.Zero;
        ObjBegin.transform.DOScale(Vector3Utils.Zero, 0.2f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            ObjBegin.transform.DOScale(Vector3Utils.One, 0.3f).SetEase(Ease.OutBack);
        });
        // Only the begin path starts the hand hint and its TipRewardEvent, half a second after the
        // panel appears.
        StartCoroutine(OnHandTip(true));
        StartCoroutine(ShowButtonCLose(false));
    }

    /// <summary>
    /// Each Show path removed every listener, so the close button stays inert for the half-second
    /// wait. The flag then chooses between going back to the previous navigation entry and simply
    /// hiding.
    /// </summary>
    private IEnumerator ShowButtonCLose(bool callback)
    {
        if (ObjBegin.activeSelf && textBegin.maxVisibleCharacters < textBegin.text.Length)
        {
            StopCoroutine(ShowText(textBegin));
        }
        if (ObjFacebook.activeSelf && textDescription.maxVisibleCharacters < textDescription.text.Length)
        {
            StopCoroutine(ShowText(textDescription));
        }
        if (ObjEnd.activeSelf && textEnd.maxVisibleCharacters < textEnd.text.Length)
        {
            StopCoroutine(ShowText(textEnd));
        }
        yield return WaitUtils.Wait0p5Sec;
        if (callback)
        {
            close.onClick.AddListener(() =>
            {
                Singleton<SoundController>.Instance.PlayOneShot(SoundType.ButtonClick);
                PreCallback();
            });
        }
        else
        {
            close.onClick.AddListener(() =>
            {
                UiElement.Hide(false);
            });
        }
    }

    public void OnClickFacebook()
    {
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.ButtonClick);
        // Initialises the settings UI before this popup hides. GotoSettingPanel shows the settings
        // panel 0.35 seconds later.
        if (Singleton<MainMenuUIController>.Instance.SettingUI != null)
        {
            Singleton<MainMenuUIController>.Instance.SettingUI.OnInit();
        }
        UiElement.Hide(false);
        StartCoroutine(GotoSettingPanel());
    }

    IEnumerator GotoSettingPanel()
    {
        yield return WaitUtils.Wait0p35Sec;
        Singleton<MainMenuUIController>.Instance.SettingUI.UiElement.Show(false);
    }

    private void CheckBothReward()
    {
        // Turns all three icons off first so a value from an earlier show cannot stay visible.
        ObjDailyGift.SetActive(false);
        ObjOnlineGif.SetActive(false);
        ObjLuckyWheel.SetActive(false);

        // Branch order sets priority: daily+online, then online+wheel, then online alone, then
        // wheel alone; daily+wheel without online shows the wheel alone.
        if (isDailyGift && isOnlineGif)
        {
            ObjDailyGift.SetActive(true);
            ObjOnlineGif.SetActive(true);
            textBegin.text = Polyglot.Localization.Get("T_RG_D_1");
            textTip.text = Polyglot.Localization.Get("T_RG_D_5");
        }
        else if (isOnlineGif && isLuckyWheel)
        {
            ObjOnlineGif.SetActive(true);
            ObjLuckyWheel.SetActive(true);
            textBegin.text = Polyglot.Localization.Get("T_RG_D_4");
            textTip.text = Polyglot.Localization.Get("T_RG_D_5");
        }
        else if (isOnlineGif)
        {
            ObjOnlineGif.SetActive(true);
            textBegin.text = Polyglot.Localization.Get("T_RG_D_2");
            textTip.text = Polyglot.Localization.Get("T_RG_D_5");

        }
        else if (isLuckyWheel)
        {
            ObjLuckyWheel.SetActive(true);
            textBegin.text = Polyglot.Localization.Get("T_RG_D_3");
            textTip.text = Polyglot.Localization.Get("T_RG_D_6");
        }
    }
    private IEnumerator ShowText(TextMeshProUGUI text)
    {
        // Reveals one more character every 0.03 seconds, from zero up to the full length
        // inclusive. A 40-character string takes 41 steps, about 1.23 seconds.
        for (int i = 0; i <= text.text.Length; i++)
        {
            text.maxVisibleCharacters = i;
            yield return WaitUtils.Wait0p03Sec;
        }
    }

    /// <summary>
    /// The delay argument is passed as the loop flag of the "chi" animation on track 0, and the
    /// begin path passes true.
    /// </summary>
    private IEnumerator OnHandTip(bool delay)
    {
        yield return WaitUtils.Wait0p5Sec;
        // Makes sure the right main panel is visible before the hand hint appears over it.
        if (!Singleton<MainMenuUIController>.Instance.RightMainPanel.isVisible)
        {
            Singleton<MainMenuUIController>.Instance.RightMainPanel.Show(false);
        }
        handObj.gameObject.SetActive(true);
        handObj.AnimationState.SetAnimation(0, "chi", delay);
        tipRewardEvent.isTipReward = true;
        EventManager.Instance.Raise(tipRewardEvent);
    }

    private void PreCallback()
    {
        // Takes the previous navigation entry, then ShowNavigation hides this popup and, 0.3
        // seconds later, shows that entry's hide target again.
        var callback = UINavigation.GetLastItemFromNavigationHistory(true);
        StartCoroutine(ShowNavigation(callback));
    }

    IEnumerator ShowNavigation(NavigationPointerData data)
    {
        UiElement.Hide(false);
        yield return WaitUtils.Wait0p3Sec;
        UINavigation.Show(data.hide, false);
    }

    public override void OnInAnimationStart()
    {
        base.OnInAnimationStart();
        character.Show(false);
        CharacterAnim.SetActive(true);
    }

    public override void OnOutAnimationStart()
    {
        // Each hide turns off the character, its animation and the hand hint, and raises the
        // reused event with false to undo what OnHandTip raised.
        base.OnOutAnimationStart();
        character.Hide(false);
        CharacterAnim.SetActive(false);
        handObj.gameObject.SetActive(false);
        tipRewardEvent.isTipReward = false;
        EventManager.Instance.Raise(tipRewardEvent);
    }

    private void OnDestroy()
    {
        // Counts a closed recommendation only past level 4 while IsEndTipReward is unset. Both
        // flags are then reset, so the reward handlers accept events again.
        if (!SerializedSingleton<GameManager>.Instance.PlayerProfile.IsEndTipReward && SerializedSingleton<GameManager>.Instance.PlayerProfile.Match3Level > 4)
        {
            SerializedSingleton<GameManager>.Instance.PlayerProfile.CloseRecommentGifClickCount++;
        }
        SerializedSingleton<GameManager>.Instance.PlayerProfile.IsShowTipReward = false;
        SerializedSingleton<GameManager>.Instance.PlayerProfile.IsEndTipReward = false;
    }
}
