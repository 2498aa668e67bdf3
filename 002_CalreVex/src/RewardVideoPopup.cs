/*
 * Shows a won reward (an icon and a quantity) and lets the player either collect it or watch a
 * rewarded video ad to double it first. SetDataUI shows it straight away, and SetDataUIOnpenBox
 * first plays a box-opening animation. Both paths end with the reward button enabled.
 * OnWatchVideoReward starts the ad, and the ad-completion handler doubles currentValue and
 * animates the counter. OnTapReceived flies the icon to the matching HUD slot, then OnReceived
 * adds currentValue to the player profile and raises RewardVideoPopupEvent. The ad callbacks are
 * hooked in OnInAnimationStart and unhooked in OnOutAnimationStart, so they only fire while the
 * popup is shown.
 */
using System;
using System.Collections;
using DG.Tweening;
using DoozyUI;
using EasyMobile;
using CalreVex;
using Polyglot;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RewardVideoPopup : BaseUI
{
    [SerializeField]
    private Button btnReward;

    [SerializeField]
    private Image iconReward;

    [SerializeField]
    private Image sunRotato;

    [SerializeField]
    private TextMeshProUGUI textValues;

    [SerializeField]
    private Transform rewardPos;

    [SerializeField]
    private GameObject x2Reward;

    [SerializeField]
    private TextMeshProUGUI textX2;

    [SerializeField]
    private TextMeshProUGUI textVideoReward;

    [SerializeField]
    private TextMeshProUGUI textSkip;

    [SerializeField]
    private UIElement character;

    [SerializeField]
    private Spine.Unity.SkeletonGraphic giftsOpenAnim;
    
    [SerializeField]
    private GameObject bgShadow = null;
    
    /// <summary>
    /// Spin applied to the glow behind the icon, set in Start to a full turn around Z.
    /// </summary>
    private Vector3 vector3Rotato;
    /// <summary>
    /// Rotation given to the box-opening animation: zero normally, or 180 degrees around Y for a
    /// star chest.
    /// </summary>
    private Vector3 boxRotato;
    /// <summary>
    /// Quantity that OnReceived grants; ShowRewardAdsCompleted doubles it.
    /// </summary>
    private int currentValue;

    private RewardItemType rewardItem;
    /// <summary>
    /// Item sub-id, cast to both BoosterGifType and BoosterType to pick the sprite and passed
    /// unchanged to AddReward.
    /// </summary>
    private int paramItem;
    
    /// <summary>
    /// Single event instance, created in Start and reused for every raise in OnReceived.
    /// </summary>
    private RewardVideoPopupEvent videoPopupEvent;
    private RewardSource rewardSource;

    public void InitPrefabs()
    {
    }

    private void Start()
    {
        giftsOpenAnim.gameObject.SetActive(false);
        this.vector3Rotato = new Vector3(0, 0, 360);
        // videoPopupEvent must exist before OnReceived runs, because that method only sets its
        // fields.
        videoPopupEvent = new RewardVideoPopupEvent();

        character.Hide();
        CharacterAnim.SetActive(false);
    }

    /// <summary>
    /// Fills the popup for a plain reward and shows it after a short delay, with no box animation.
    /// The shadow is turned off here because only the box path uses it.
    /// </summary>
    public void SetDataUI(RewardItemType type, int param, int Quantity, RewardSource source)
    {
        this.bgShadow.SetActive(false);
        rewardSource = source;
        rewardItem = type;
        paramItem = param;
        // The same param is cast to two enum types, and GetRewardDailySprite chooses which one
        // applies for this reward type.
        iconReward.sprite = GameManager.Instance.SpriteCollection.GetRewardDailySprite(type, (BoosterGifType) param,
            (BoosterType) param);
        textValues.text = Quantity.ToString();
        currentValue = Quantity;
        // textX2 holds the "+N" bonus, which ShowRewardAdsCompleted reveals; N equals the original
        // quantity, the amount added by doubling.
        textX2.text = String.Format("+{0}", Quantity);
        btnReward.interactable = true;
        StartCoroutine(IeShow());
    }

    private IEnumerator IeShow()
    {
        yield return WaitUtils.Wait0p1Sec;
        this.UiElement.Show();
        string abc = Localization.Get("T_B_XRW_1");
        textVideoReward.text = String.Format(abc, "X2");
        string abc1 = Localization.Get("T_B_XRW_2");
        textSkip.text = String.Format("{0}...", abc1);
        ShowReward();
    }
    
    /// <summary>
    /// Chooses the box orientation and starts the box-opening sequence on the next frame.
    /// </summary>
    public void SetDataUIOnpenBox(RewardItemType type, int param, int Quantity, RewardSource source)
    {
        boxRotato = new Vector3(0, 0, 0);
        if (source == RewardSource.StarChest)
        {
            boxRotato = new Vector3(0, 180, 0);
        }
        StartCoroutine(IeSetDataUIOnpenBox(type, param, Quantity, source));
    }

    /// <summary>
    /// Box-opening sequence. It shows the popup, hides the icon and value at zero scale and alpha,
    /// and plays the Spine "export" animation once. After 0.8s it fades the reward in and checks
    /// for the ad again. After 1.8s more it hides the box, and after 0.3s more it shows the skip
    /// text and enables the button. The button stays disabled for the roughly 2.9s of this
    /// sequence.
    /// </summary>
    private IEnumerator IeSetDataUIOnpenBox(RewardItemType type, int param, int Quantity, RewardSource source)
    {
        yield return WaitUtils.WaitForFrame;
        this.UiElement.Show();
        // A zero-duration DORotate applies boxRotato at once.
        giftsOpenAnim.transform.DORotate(this.boxRotato, 0);
        this.bgShadow.SetActive(true);
        rewardSource = source;
        rewardItem = type;
        paramItem = param;
        iconReward.sprite = GameManager.Instance.SpriteCollection.GetRewardDailySprite(type, (BoosterGifType) param,
            (BoosterType) param);
        textValues.text = Quantity.ToString();
        currentValue = Quantity;
        textX2.text = String.Format("+{0}", Quantity);
        // Starts an ad load now so that one may be ready by the check 0.8s later.
        DetectIsRewardedAdReady();
        textX2.gameObject.SetActive(false);
        btnReward.gameObject.SetActive(true);
        btnReward.interactable = false;
        iconReward.transform.DOScale(0, 0);
        textValues.transform.DOScale(0, 0);
        iconReward.DOFade(0, 0);
        textValues.DOFade(0, 0);
        sunRotato.DOFade(0, 0);
        x2Reward.SetActive(false);
        textValues.gameObject.SetActive(true);
        iconReward.gameObject.SetActive(true);
        giftsOpenAnim.AnimationState.SetAnimation(0, "export", false);
        giftsOpenAnim.gameObject.SetActive(true);
        yield return WaitUtils.Wait0p8Sec;
        sunRotato.DOFade(1, 0);
        // In the editor the x2 offer is always shown, so that it can be tested without an ad
        // network. On a device it is shown only if a rewarded ad is loaded at this moment.
        if (!Application.isEditor)
        {
            if (Advertising.IsRewardedAdReady())
            {
                x2Reward.SetActive(true);
            }
            else
            {
                x2Reward.SetActive(false);
            }
        }
        else
        {
            x2Reward.SetActive(true);
        }
        string abc = Localization.Get("T_B_XRW_1");
        textVideoReward.text = String.Format(abc, "X2");
        string abc1 = Localization.Get("T_B_XRW_2");
        textSkip.text = String.Format("{0}...", abc1);
        var pos = iconReward.transform.position;
        pos.z = 0;
        iconReward.transform.position = pos;
        sunRotato.gameObject.SetActive(true);
        // Kills any running spin before resetting the rotation. Otherwise a second show would
        // stack another endless loop on the same transform.
        sunRotato.transform.DOKill();
        sunRotato.transform.rotation = Quaternion.Euler(0, 0, 0);
        // Adds 360 degrees every 10 seconds, looping forever with Incremental, so the glow keeps
        // turning smoothly.
        sunRotato.transform.DORotate(vector3Rotato, 10f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
        textValues.DOFade(1, 0.5f).OnComplete(() =>
        {
            textValues.transform.DOScale(1.25f,0.5f).SetEase(Ease.OutCubic);
        });
        // The icon's fade-in completion drops the shadow, scales the icon up, and plays the happy
        // trigger and the open-box sound together.
        iconReward.DOFade(1, 0.5f).OnComplete(() =>
        {
            bgShadow.SetActive(false);
            iconReward.transform.DOScale(2, 0.5f).SetEase(Ease.OutCubic);
            AnimatorControll.SetTrigger(AnimatorParameters.Happy);
            Singleton<SoundController>.Instance.PlayOneShot(SoundType.OpenBoxMusic);
        });
        
        yield return WaitUtils.Wait1p8Sec;
        giftsOpenAnim.gameObject.SetActive(false);
        yield return WaitUtils.Wait0p3Sec;
        textSkip.gameObject.SetActive(true);
        btnReward.interactable = true;
    }
     
    /// <summary>
    /// Only requests a load when no ad is ready. Callers check readiness again later, because the
    /// result is not immediate.
    /// </summary>
    private void DetectIsRewardedAdReady()
    {
        if (!Advertising.IsRewardedAdReady())
        {
            Advertising.LoadRewardedAd();
        }
    }

    /// <summary>
    /// Instant version of the reveal used by SetDataUI. The icon and value are set straight to full
    /// alpha, and only the scale-up and sun growth are animated, over 2 seconds.
    /// </summary>
    private void ShowReward()
    {
        DetectIsRewardedAdReady();
        textX2.gameObject.SetActive(false);
        btnReward.gameObject.SetActive(true);
        iconReward.transform.DOScale(1, 0);
        textValues.transform.DOScale(1, 0);
        iconReward.DOFade(1, 0);
        sunRotato.DOFade(1, 0);
        textValues.DOFade(1, 0);
        textValues.gameObject.SetActive(true);
        iconReward.gameObject.SetActive(true);
        sunRotato.gameObject.SetActive(true);
        sunRotato.transform.DOKill();
        sunRotato.transform.rotation = Quaternion.Euler(0, 0, 0);
        sunRotato.transform.DOScale(1, 2);
        sunRotato.transform.DORotate(vector3Rotato, 10f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
        var pos = iconReward.transform.position;
        pos.z = 0;
        iconReward.transform.position = pos;
        iconReward.transform.DOScale(2, 2).SetEase(Ease.OutCubic);
        textValues.transform.DOScale(1.25f, 2).SetEase(Ease.OutCubic);
        if (!Application.isEditor)
        {
            if (Advertising.IsRewardedAdReady())
            {
                x2Reward.SetActive(true);
            }
            else
            {
                x2Reward.SetActive(false);
            }
        }
        else
        {
            x2Reward.SetActive(true);
        }
    }

    /// <summary>
    /// Collect tap. It disables the button so that the reward cannot be claimed twice, then flies
    /// the icon from rewardPos to the HUD slot for the reward type. Gold and dollar have their own
    /// slots, and every other type uses the level position. OnReceived runs when the flight ends.
    /// </summary>
    public void OnTapReceived()
    {
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.ButtonClick);
        btnReward.interactable = false;
        iconReward.transform.DOScale(1, 1).SetEase(Ease.Linear);
        textValues.gameObject.SetActive(false);
        switch (rewardItem)
        {
            case RewardItemType.Gold:
                GameManager.Instance.Macth3Effect.MoveEffectObject(this.iconReward.gameObject,
                    this.rewardPos.position, Singleton<MainMenuUIController>.Instance.PlayerHudPanel.GetGoldPosition(), false, OnReceived);
                break;
            case RewardItemType.Dollar:
                GameManager.Instance.Macth3Effect.MoveEffectObject(this.iconReward.gameObject,
                    this.rewardPos.position, Singleton<MainMenuUIController>.Instance.PlayerHudPanel.GetDollarPosition(), false, OnReceived);
                break;
            default:
                GameManager.Instance.Macth3Effect.MoveEffectObject(this.iconReward.gameObject,
                    this.rewardPos.position, Singleton<MainMenuUIController>.Instance.PlayerHudPanel.LevelPosition, false, OnReceived);
                break;
        }
    }

    /// <summary>
    /// Runs after the fly-to-HUD effect. It pulses the target HUD bar, grants currentValue to the
    /// profile, raises the event with the source, and hides the popup.
    /// </summary>
    private void OnReceived()
    {
        btnReward.gameObject.SetActive(false);
        iconReward.gameObject.SetActive(false);
        sunRotato.gameObject.SetActive(false);
        switch (rewardItem)
        {
            case RewardItemType.Gold:
                GameManager.Instance.Macth3Effect.ShowTargetBarReceive(
                    Singleton<MainMenuUIController>.Instance.PlayerHudPanel.GetGoldPosition());
                break;
            case RewardItemType.Dollar:
                GameManager.Instance.Macth3Effect.ShowTargetBarReceive(
                    Singleton<MainMenuUIController>.Instance.PlayerHudPanel.GetDollarPosition());
                break;
            default:
                GameManager.Instance.Macth3Effect.ShowTargetBarReceive(
                    Singleton<MainMenuUIController>.Instance.PlayerHudPanel.LevelPosition);
                break;
        }

        Singleton<SoundController>.Instance.PlayOneShot(SoundType.GoldReceive);
        // currentValue includes any video doubling. For example, a quantity of 8 becomes 16 after
        // the ad, and 16 is what gets added.
        GameManager.Instance.PlayerProfile.AddReward((byte) rewardItem, paramItem, currentValue);
        if (!Application.isEditor)
        {
            if (!Advertising.IsAdRemoved())
            {
                Advertising.RemoveAds();
            }

            if (Advertising.IsAdRemoved())
            {
                Advertising.ResetRemoveAds();
            }
        }

        videoPopupEvent.isCallbackComplete = true;
        videoPopupEvent.rewardSource = rewardSource;
        EventManager.Instance.Raise(videoPopupEvent);
        UiElement.Hide();
    }

    /// <summary>
    /// On a device the reward arrives later through OnRewardAdsCompleted. In the editor the
    /// completion handler is called directly to simulate a finished ad.
    /// </summary>
    public void OnWatchVideoReward()
    {
        if (!Application.isEditor)
        {
            Advertising.ShowRewardedAd();
            AnimatorControll.SetTrigger(AnimatorParameters.Normal);
        }
        else
        {
            ShowRewardAdsCompleted();
            CharacterAnim.SetActive(true);
            AnimatorControll.SetTrigger(AnimatorParameters.Happy);
        }
    }

    /// <summary>
    /// A skipped ad only logs tracking and shows the sad animation. currentValue is left unchanged,
    /// so the player still collects the base amount.
    /// </summary>
    private void OnRewardAdsSkipped(RewardedAdNetwork arg1, AdPlacement arg2)
    {
        TrackingManager.TrackEvent(TrackingEvent.Video_Ads_Skipped, TrackingParameter.Ads_Network, arg1.ToString(),
            TrackingParameter.Ads_Place, rewardSource.ToString());

        CharacterAnim.SetActive(true);
        AnimatorControll.SetTrigger(AnimatorParameters.Sad);
    }

    /// <summary>
    /// Unhooks itself on the first AdsRemoved event, so it reacts at most once per hook-up in
    /// OnInAnimationStart.
    /// </summary>
    private void AdsRemovedHandler()
    {
        Advertising.AdsRemoved -= AdsRemovedHandler;
    }

    private void OnRewardAdsCompleted(RewardedAdNetwork arg1, AdPlacement arg2)
    {
        ShowRewardAdsCompleted();
        TrackingManager.TrackEvent(TrackingEvent.Video_Ads_Completed, TrackingParameter.Ads_Network, arg1.ToString(),
            TrackingParameter.Ads_Place, rewardSource.ToString());
    }

    /// <summary>
    /// Applies the x2 bonus. It hides the x2 offer so that it cannot be used twice, bumps the
    /// video-watch counters, and doubles currentValue. It then counts the label up and floats the
    /// "+N" text upward while fading it out.
    /// </summary>
    public void ShowRewardAdsCompleted()
    {
        CharacterAnim.SetActive(true);
        AnimatorControll.SetTrigger(AnimatorParameters.Happy);
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.ComfirmPay);
        textX2.transform.DOScale(1, 0);
        textX2.DOFade(1, 0);
        textX2.gameObject.SetActive(true);
        x2Reward.SetActive(false);
        GameManager.Instance.PlayerProfile.AddWatchedVideos(1);
        GameManager.Instance.PlayerProfile.AddVideoCountIn5Match(1);
        GameManager.Instance.PlayerProfile.AddStackVideoInDay(1);
        // Doubling by self-addition: 8 becomes 16.
        currentValue += currentValue;
        StartCoroutine(x2Value());
        textX2.gameObject.SetActive(true);
        textX2.transform.DOScale(3, 2).SetEase(Ease.OutCubic);
        textX2.DOFade(0, 2).SetEase(Ease.OutCubic);
    }
    
    /// <summary>
    /// Animates the value label from half of currentValue to currentValue, which is the old and new
    /// amounts. The button stays disabled until the count finishes. For values over 10 the step is
    /// 0.5s instead of 0.15s. For example, 16 counts from 8 to 16 over 1 second.
    /// </summary>
    private IEnumerator x2Value()
    {
        btnReward.interactable = false;
        yield return WaitUtils.Wait0p5Sec;
        float _delay = 0.15f;
        if (currentValue > 10)
        {
            _delay = 0.5f;
        }
        this.textValues.transform.DOScale(1.6f, _delay).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            this.textValues.transform.DOScale(1.25f, _delay).SetEase(Ease.OutBack);
        });
        // currentValue / 2 is integer division done before the float cast. This matches the
        // pre-doubling amount because currentValue was just doubled and is even.
        DOTween.To(x => SetValueText((int)x), (float)(currentValue / 2), (float)currentValue, _delay*2).OnComplete((() =>
        {
            btnReward.interactable = true; 
        }));
    }
    public void SetValueText(int _value)
    {
        textValues.text = _value.ToString();
    }

    public override void OnOutAnimationFinish()
    {
        base.OnOutAnimationFinish();
        CharacterAnim.SetActive(false);
    }

    /// <summary>
    /// Hooks the ad callbacks each time the popup opens, and refreshes the localized x2 and skip
    /// labels.
    /// </summary>
    public override void OnInAnimationStart()
    {
        base.OnInAnimationStart();

        character.Show();

        Advertising.RewardedAdCompleted += this.OnRewardAdsCompleted;
        Advertising.RewardedAdSkipped += this.OnRewardAdsSkipped;
        Advertising.AdsRemoved += this.AdsRemovedHandler;

        if (Advertising.IsAdRemoved())
        {
            Advertising.ResetRemoveAds();
        }

        string lossCoinString = Localization.Get("T_B_XRW_1");
        textVideoReward.text = String.Format(lossCoinString, "X2");

        string skipString = Localization.Get("T_B_XRW_2");
        textSkip.text = String.Format("{0}...", skipString);

        CharacterAnim.SetActive(true);
        AnimatorControll.SetTrigger(AnimatorParameters.Normal);
    }

    /// <summary>
    /// Re-enables the button for the next show and unhooks the completed and skipped callbacks
    /// hooked in OnInAnimationStart.
    /// </summary>
    public override void OnOutAnimationStart()
    {
        base.OnOutAnimationStart();
        btnReward.interactable = true;
        CharacterAnim.SetActive(false);
        this.character.Hide();
        Advertising.RewardedAdCompleted -= this.OnRewardAdsCompleted;
        Advertising.RewardedAdSkipped -= this.OnRewardAdsSkipped;
    }
}
