/*
 * A settings panel that toggles music and sound, switches between English and a local language,
 * and offers a store rating request. It also grants one-time dollar rewards for a Facebook login,
 * share and fanpage like. Each Facebook action goes through FacebookController with a callback. A
 * successful action whose PlayerProfile flag is still false calls ShowReward, which opens the
 * reward overlay. TapReceived then sets the flag and flies a dollar effect to the HUD, and
 * OnReceived credits the dollars. FbType and intCurrentDollar carry the pending reward across
 * these steps, and OnInAnimationStart resets them and refreshes toggles, language marks and
 * buttons from PlayerProfile each time the panel opens.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using EasyMobile;
using CalreVex;
using Polyglot;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;

public class SettingUI : BaseUI, ILocalize
{
    [SerializeField]
    private GameObject iconLockMusic;
    [SerializeField]
    private Image bgLockMusic;
    [SerializeField]
    private GameObject iconLockSound;
    [SerializeField]
    private Image bgLockSound;

    [SerializeField]
    private TMP_Dropdown dropdown;
    [SerializeField]
    private GameObject selectedDefault, selectedLocal;
    [SerializeField]
    private GameObject tickDefault, tickLocal;
    [SerializeField]
    private Image language_Default, language_Local;
    [SerializeField]
    private GameObject ObjLikeFanPage;

    string LastResponse;
    protected string Status;
    protected Texture2D LastResponseTexture { get; set; }

    [SerializeField]
    private Sprite bgLogin;
    [SerializeField]
    private Sprite bgLogOut;
    [SerializeField]
    private LocalizedTextMeshProUGUI textLogin;
    [SerializeField]
    private TextMeshProUGUI textDollar;
    [SerializeField]
    private GameObject dollarShare;
    [SerializeField]
    private GameObject dollarFanPage;
    [SerializeField]
    private GameObject dollarLogin;
    [SerializeField]
    private TextMeshProUGUI num_share;
    [SerializeField]
    private TextMeshProUGUI num_like;
    [SerializeField]
    private TextMeshProUGUI num_login;
    [SerializeField]
    private Button btnLikeFanPage;
    [SerializeField]
    private Button btnShareFb;
    [SerializeField]
    private Button btnLogin;
    [SerializeField]
    private Button btnRateApp;
    [SerializeField]
    private Button bgReward;
    [SerializeField]
    private Image iconReward;
    [SerializeField]
    private Image sunRotato;
    [SerializeField]
    private Sprite spriteOn;
    [SerializeField]
    private Sprite spriteOff;
    /// <summary>
    /// Target rotation for the looping sun spin. OnInAnimationStart sets it to (0, 0, 360), and
    /// until then it is zero.
    /// </summary>
    private Vector3 vector3Rotato;
    /// <summary>
    /// Amount of the pending reward. ShowReward sets it, TapReceived counts the label down from it,
    /// and OnReceived credits it.
    /// </summary>
    private int intCurrentDollar = 0;
    /// <summary>
    /// Which Facebook action the open reward belongs to. OnInAnimationStart sets it to None, so
    /// TapReceived with no reward shown sets no profile flag.
    /// </summary>
    private FacebokType FbType;

    /// <summary>
    /// White marks a selected language or an enabled toggle. Unselected is light grey (180, 180,
    /// 180) with alpha 225 of 255.
    /// </summary>
    private Color32 colorSelect;
    private Color32 colorUnSelect;
    SoundDecorEvent soundDecorEvent;

    public void OnInit()
    {
    }

    private void Start()
    {
        soundDecorEvent = new SoundDecorEvent();
        colorUnSelect = new Color32(180, 180, 180, 225);
        colorSelect = new Color32(255, 255, 255, 255);
        // Share and like show the same config value, which matches the amount ShowReward grants
        // for either of them.
        num_login.text = SerializedSingleton<GameManager>.Instance.gameConfig.LoginFacebookDollar.ToString();
        num_like.text = SerializedSingleton<GameManager>.Instance.gameConfig.ShareLikeFacebookDollar.ToString();
        num_share.text = SerializedSingleton<GameManager>.Instance.gameConfig.ShareLikeFacebookDollar.ToString();

        // Mutes the Soundy master volume at start when sound was saved as off. ToggleSound sets it
        // back to 1 or 0 afterwards.
        if (!SerializedSingleton<GameManager>.Instance.PlayerProfile.IsSoundOn)
        {

            DoozyUI.UIManager.Soundy.masterVolume = 0;

        }
    }

    /// <summary>
    /// Stores English both in Localization and in PlayerProfile, then sets the marks directly
    /// rather than through SetLanguage.
    /// </summary>
    public void Toogle_Default()
    {
        Localization.Instance.SelectedLanguage = Language.English;
        SerializedSingleton<GameManager>.Instance.PlayerProfile.SetLanguage = (int)Polyglot.Language.English;

        selectedDefault.SetActive(true);
        selectedLocal.SetActive(false);

        tickDefault.SetActive(true);
        tickLocal.SetActive(false);


        language_Default.color = colorSelect;
        language_Local.color = colorUnSelect;
        // Chooses the logout key when the Facebook SDK reports a login and the login key
        // otherwise, so the login button label follows the current state.
        textLogin.Key = Facebook.Unity.FB.IsLoggedIn ? "T_B_LO_1" : "T_B_LI_1";
    }

    public void Toogle_Local()
    {
        Localization.Instance.SelectedLanguage = Language.Local;
        SerializedSingleton<GameManager>.Instance.PlayerProfile.SetLanguage = (int)Polyglot.Language.Local;

        selectedDefault.SetActive(false);
        selectedLocal.SetActive(true);

        tickDefault.SetActive(false);
        tickLocal.SetActive(true);

        language_Default.color = colorUnSelect;
        language_Local.color = colorSelect;
        textLogin.Key = Facebook.Unity.FB.IsLoggedIn ? "T_B_LO_1" : "T_B_LI_1";

    }

    /// <summary>
    /// Clears both marks first, then turns on only one. Any language other than English shows as
    /// the local choice.
    /// </summary>
    private void SetLanguage()
    {
        selectedDefault.SetActive(false);
        selectedLocal.SetActive(false);

        tickDefault.SetActive(false);
        tickLocal.SetActive(false);

        if (Localization.Instance.SelectedLanguage == Language.English)
        {
            selectedDefault.SetActive(true);
            tickDefault.SetActive(true);
            language_Default.color = colorSelect;
            language_Local.color = colorUnSelect;
        }
        else
        {
            selectedLocal.SetActive(true);
            tickLocal.SetActive(true);
            language_Default.color = colorUnSelect;
            language_Local.color = colorSelect;
        }
    }

    /// <summary>
    /// Called through ILocalize; copies whatever language Localization currently has into
    /// PlayerProfile so the saved setting follows changes made elsewhere.
    /// </summary>
    public void OnLocalize()
    {
        SerializedSingleton<GameManager>.Instance.PlayerProfile.SetLanguage = (int)Localization.Instance.SelectedLanguage;
    }

    /// <summary>
    /// Picks the amount by type. Share and Like share one config value, and any other type, such as
    /// None, leaves the amount at 0.
    /// </summary>
    private void ShowReward(FacebokType fbType)
    {
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.OpenBoxMusic);
        intCurrentDollar = 0;
        FbType = fbType;
        switch (fbType)
        {
            case FacebokType.Login:
                intCurrentDollar = SerializedSingleton<GameManager>.Instance.gameConfig.LoginFacebookDollar;
                break;
            case FacebokType.Share:
            case FacebokType.Like:
                intCurrentDollar = SerializedSingleton<GameManager>.Instance.gameConfig.ShareLikeFacebookDollar;
                break;
        }
        textDollar.text = string.Format("+{0}", intCurrentDollar);
        this.bgReward.gameObject.SetActive(true);
        // Tweens with a duration of 0 snap the scale and alpha back to 1, undoing the shrink and
        // fade that a previous TapReceived left behind.
        this.iconReward.transform.DOScale(1f, 0);
        textDollar.transform.DOScale(1f, 0);
        iconReward.DOFade(1f, 0);
        sunRotato.DOFade(1f, 0);
        textDollar.DOFade(1f, 0);
        textDollar.gameObject.SetActive(true);
        iconReward.gameObject.SetActive(true);
        sunRotato.gameObject.SetActive(true);
        // Kills the earlier infinite rotation so a second reward does not stack a second spin loop
        // on the same transform.
        sunRotato.transform.DOKill();
        sunRotato.transform.rotation = Quaternion.Euler(0, 0, 0);
        sunRotato.transform.DOScale(1.5f, 2);
        // Adds 360 degrees every 10 seconds at linear speed. Incremental loops with a count of -1
        // keep it turning until it is killed.
        sunRotato.transform.DORotate(vector3Rotato, 10f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
        this.iconReward.transform.position = new Vector3(this.iconReward.transform.position.x, this.iconReward.transform.position.y, 0);
        this.iconReward.transform.DOScale(2f, 2).SetEase(Ease.OutBack);
        textDollar.transform.DOScale(1.5f, 2).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// Turns the overlay button off until OnReceived turns it back on, so a second tap cannot start
    /// a second payout while the effect is in flight.
    /// </summary>
    public void TapReceived()
    {
        bgReward.interactable = false;
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.ButtonClick);
        switch (FbType)
        {
            case FacebokType.Login:
                dollarLogin.SetActive(false);
                SerializedSingleton<GameManager>.Instance.PlayerProfile.IsLoginFacebook = true;
                break;
            case FacebokType.Share:
                dollarShare.SetActive(false);
                SerializedSingleton<GameManager>.Instance.PlayerProfile.IsShareFacebook = true;
                break;
            case FacebokType.Like:
                dollarFanPage.SetActive(false);
                SerializedSingleton<GameManager>.Instance.PlayerProfile.IsLikeFanpage = true;
                break;
        }
        // The flag is set just above, so this call hides the claimed action's dollar badge at
        // once.
        CheckRewardDollar();
        sunRotato.DOFade(0, 0.7f).OnComplete(() =>
        {
            sunRotato.transform.DOScale(1, 0.2f);
        });
        iconReward.transform.DOScale(1f, 0.2f);
        textDollar.transform.DOScale(1f, 0.2f);
        // Counts the label from the reward down to 0 over one second, for example 50, 49 … 0, and
        // then hides the overlay.
        DOTween.To(x =>
        {
            SetDollarText((int)x);
        }, intCurrentDollar, 0f, 1f).OnComplete(() =>
        {
            bgReward.gameObject.SetActive(false);
        });

        // Flies a dollar effect from the reward icon to the HUD dollar position and passes
        // OnReceived as the callback.
        SerializedSingleton<GameManager>.Instance.Macth3Effect.MoveEffect(CalreVex.EffectType.Dollar, iconReward.transform.position, Singleton<MainMenuUIController>.Instance.PlayerHudPanel.GetDollarPosition(), false, OnReceived);
    }

    public void SetDollarText(int exp)
    {
        textDollar.text = exp.ToString();
    }

    private void OnReceived()
    {
        this.bgReward.interactable = true;
        // Credits intCurrentDollar, which nothing changes between ShowReward and this point.
        SerializedSingleton<GameManager>.Instance.PlayerProfile.AddReward(3, 0, intCurrentDollar);
        iconReward.gameObject.SetActive(false);
        sunRotato.gameObject.SetActive(false);
        textDollar.gameObject.SetActive(false);
    }


    /// <summary>
    /// Shows a lock icon and a grey background for each setting that is off.
    /// </summary>
    public void LoadStatus()
    {
        iconLockMusic.SetActive(!SerializedSingleton<GameManager>.Instance.PlayerProfile.IsMusicOn);
        iconLockSound.SetActive(!SerializedSingleton<GameManager>.Instance.PlayerProfile.IsSoundOn);
        this.bgLockMusic.color = SerializedSingleton<GameManager>.Instance.PlayerProfile.IsMusicOn ? colorSelect : colorUnSelect;
        this.bgLockSound.color = SerializedSingleton<GameManager>.Instance.PlayerProfile.IsSoundOn ? colorSelect : colorUnSelect;
    }
    /// <summary>
    /// Only turning music on switches the background track to the main menu music. Turning it off
    /// only updates the flag and the visuals here.
    /// </summary>
    public void ToggleMusic()
    {

        SerializedSingleton<GameManager>.Instance.PlayerProfile.IsMusicOn = !SerializedSingleton<GameManager>.Instance.PlayerProfile.IsMusicOn;
        iconLockMusic.SetActive(!SerializedSingleton<GameManager>.Instance.PlayerProfile.IsMusicOn);
        this.bgLockMusic.color = SerializedSingleton<GameManager>.Instance.PlayerProfile.IsMusicOn ? colorSelect : colorUnSelect;
        if (SerializedSingleton<GameManager>.Instance.PlayerProfile.IsMusicOn)
        {
            Singleton<SoundController>.Instance.ChangeBackgroundMusic(SoundType.MainMenuMusic);
        }
    }

    /// <summary>
    /// Sets the Soundy master volume to 1 or 0 and raises the SoundDecorEvent instance created in
    /// Start, reused with its flag updated.
    /// </summary>
    public void ToggleSound()
    {
        SerializedSingleton<GameManager>.Instance.PlayerProfile.IsSoundOn = !SerializedSingleton<GameManager>.Instance.PlayerProfile.IsSoundOn;
        DoozyUI.UIManager.Soundy.masterVolume = SerializedSingleton<GameManager>.Instance.PlayerProfile.IsSoundOn ? 1 : 0;
        soundDecorEvent.IsSoundOnOff = SerializedSingleton<GameManager>.Instance.PlayerProfile.IsSoundOn;
        EventManager.Instance.Raise(soundDecorEvent);
        iconLockSound.SetActive(!SerializedSingleton<GameManager>.Instance.PlayerProfile.IsSoundOn);
        this.bgLockSound.color = SerializedSingleton<GameManager>.Instance.PlayerProfile.IsSoundOn ? colorSelect : colorUnSelect;
    }

    private void CheckButtonRateApp()
    {
        if (!StoreReview.CanRequestRating())
        {
            btnRateApp.interactable = false;
        }
        else
        {
            btnRateApp.interactable = true;
        }
    }

    public void RateApp()
    {
        StoreReview.RequestRating(callback: RatingCallback);
    }

    /// <summary>
    /// Rate leaves the button unchanged. Refuse turns off further rating requests before the button
    /// is checked again.
    /// </summary>
    void RatingCallback(StoreReview.UserAction action)
    {
        switch (action)
        {
            case StoreReview.UserAction.Rate:
                break;
            case StoreReview.UserAction.Feedback:
                CheckButtonRateApp();
                break;
            case StoreReview.UserAction.Postpone:
                CheckButtonRateApp();
                break;
            case StoreReview.UserAction.Refuse:
                StoreReview.DisableRatingRequest();
                CheckButtonRateApp();
                break;
        }
    }
    /// <summary>
    /// Logging out updates the label and sprite at once. Logging in changes them only in
    /// AuthCallbackLogin, and only on success.
    /// </summary>
    public void LoginFb()
    {
        if (Singleton<FacebookController>.Instance.IsLoggedIn)
        {
            Singleton<FacebookController>.Instance.Logout();
            this.textLogin.Key = "T_B_LI_1";
            this.btnLogin.image.sprite = bgLogin;
        }
        else
        {
            Singleton<FacebookController>.Instance.LoginWithReadPermission(AuthCallbackLogin);
        }
    }

    /// <summary>
    /// On success, refreshes the buttons and badges, offers the login reward if it was never
    /// claimed, and then requests the user's image and info.
    /// </summary>
    void AuthCallbackLogin(bool result)
    {
        if (result)
        {

            this.textLogin.Key = "T_B_LO_1";

            CheckStatusButton();
            CheckRewardDollar();
            if (!SerializedSingleton<GameManager>.Instance.PlayerProfile.IsLoginFacebook)
            {
                ShowReward(FacebokType.Login);
            }
            this.btnLogin.image.sprite = bgLogOut;
            Singleton<FacebookController>.Instance.getUserImage();
            Singleton<FacebookController>.Instance.getUserInfo();
        }
    }

    /// <summary>
    /// When not logged in, this starts a login instead of sharing, so the user has to tap share
    /// again afterwards.
    /// </summary>
    public void ShareFacebook()
    {
        if (Singleton<FacebookController>.Instance.IsLoggedIn)
        {
            Singleton<FacebookController>.Instance.ShareFacebook(AuthCallbackShare);
        }
        else
        {
            this.LoginFb();
        }
    }

    void AuthCallbackShare(bool result)
    {
        if (result)
        {
            if (!SerializedSingleton<GameManager>.Instance.PlayerProfile.IsShareFacebook)
            {
                ShowReward(FacebokType.Share);
            }

        }
    }


    /// <summary>
    /// If the fanpage is already liked, the button is disabled here. CheckStatusButton turns it
    /// back on each time the panel opens.
    /// </summary>
    public void UserLikesFanpage()
    {
        if (!Singleton<FacebookController>.Instance.IsLoggedIn)
        {
            this.LoginFb();
            return;
        }
        if (SerializedSingleton<GameManager>.Instance.PlayerProfile.IsLikeFanpage)
        {
            this.btnLikeFanPage.interactable = false;
        }
        else
        {
            Singleton<FacebookController>.Instance.LikeFacebook(AuthCallbackLike);
        }

    }

    /// <summary>
    /// A failed like, or a like already rewarded, shows nothing.
    /// </summary>
    void AuthCallbackLike(bool result)
    {

        if (result)
        {
            if (!SerializedSingleton<GameManager>.Instance.PlayerProfile.IsLikeFanpage)
            {
                StartCoroutine(OpenFbPageLike());

            }
        }
    }

    /// <summary>
    /// Waits WaitUtils.Wait2Secs before opening the like reward.
    /// </summary>
    IEnumerator OpenFbPageLike()
    {
        yield return WaitUtils.Wait2Secs;
        this.ShowReward(FacebokType.Like);
    }

    /// <summary>
    /// Dollar badges show only for actions whose reward is still unclaimed.
    /// </summary>
    private void CheckRewardDollar()
    {
        this.dollarFanPage.SetActive(!SerializedSingleton<GameManager>.Instance.PlayerProfile.IsLikeFanpage);
        this.dollarLogin.SetActive(!SerializedSingleton<GameManager>.Instance.PlayerProfile.IsLoginFacebook);
        this.dollarShare.SetActive(!SerializedSingleton<GameManager>.Instance.PlayerProfile.IsShareFacebook);
        this.btnLikeFanPage.interactable = !SerializedSingleton<GameManager>.Instance.PlayerProfile.IsLikeFanpage;
    }

    /// <summary>
    /// Sets the login label and sprite from FacebookController. It turns like and share on without
    /// checking the profile flags.
    /// </summary>
    private void CheckStatusButton()
    {
        if (Singleton<FacebookController>.Instance.IsLoggedIn)
        {
            this.textLogin.Key = "T_B_LO_1";
            this.btnLogin.image.sprite = bgLogOut;

        }
        else
        {
            this.textLogin.Key = "T_B_LI_1";
            this.btnLogin.image.sprite = bgLogin;
        }
        this.btnLikeFanPage.interactable = true;
        this.btnShareFb.interactable = true;

        this.btnLikeFanPage.image.sprite = spriteOn;
        this.btnShareFb.image.sprite = spriteOn;


    }

    /// <summary>
    /// Because CheckStatusButton runs after CheckRewardDollar, the like button ends up interactable
    /// even when the like was already rewarded.
    /// </summary>
    public override void OnInAnimationStart()
    {
        base.OnInAnimationStart();
        this.LoadStatus();
        this.CheckRewardDollar();
        this.CheckStatusButton();
        vector3Rotato = new Vector3(0, 0, 360);
        intCurrentDollar = 0;
        FbType  = FacebokType.None;
        SetLanguage();
        CheckButtonRateApp();
        // Leaves only the level and dollar bars in the top HUD while the panel is open.
        // OnOutAnimationStart shows all the bars again.
        Singleton<MainMenuUIController>.Instance.PlayerHudPanel.ShowHideTopBarEnum(TopPanelEnum.PlayerLevelBar, TopPanelEnum.DollarBar);
    }

    public override void OnOutAnimationStart()
    {
        base.OnOutAnimationStart();
        Singleton<MainMenuUIController>.Instance.PlayerHudPanel.ShowHideAllTopBar(true);
    }
    string avatarFileName = "avatarFileName.png";
}
