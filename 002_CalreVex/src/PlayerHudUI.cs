/*
 * Drives the player's top HUD. Start fills the gold, dollar, star, level, experience and lives
 * displays from GameManager's player profile, and the event handlers subscribed in OnEnable keep
 * them current. Most value changes are animated with DOTween and count from the number currently
 * shown, so the displayed text also serves as each tween's start value. The level, lives, dollar
 * and gold bars slide between scene-assigned hidePos and showPos transforms. ReDrawTop shows only
 * the requested bars, and topPanelEnums remembers that request so OnInStart can replay it and
 * OnOutStart can clear it.
 */
using System;
using System.Collections;
using DG.Tweening;
using DoozyUI;
using CalreVex;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Methods use the serialized references below directly, without null checks, so each one must be
/// assigned in the Inspector.
/// </summary>
public class PlayerHudUI : MonoBehaviour
{
    /// <summary>
    /// The DoozyUI element's isVisible flag picks between the instant and the animated branch of
    /// ReDrawTop, and it gates the power-up countdown text.
    /// </summary>
    public DoozyUI.UIElement UiElement
    {
        get => uiElement;
    }

    /// <summary>
    /// Read from levelPos on every access, so it follows the transform if the layout moves.
    /// </summary>
    public Vector3 LevelPosition => levelPos.transform.position;

    [SerializeField]
    private DoozyUI.UIElement uiElement;

    [SerializeField]
    private TextMeshProUGUI goldTxt;

    [SerializeField]
    private Transform goldPos;

    [SerializeField]
    private TextMeshProUGUI dollarTxt;

    [SerializeField]
    private Transform dollarPos;
    [SerializeField]
    private TextMeshProUGUI playerLevelTxt;

    [SerializeField]
    private Slider expBar;

    [SerializeField]
    private Slider liveBar;

    [SerializeField]
    private TextMeshProUGUI currentValue;

    [SerializeField]
    private TextMeshProUGUI liveCountTxt;

    [SerializeField]
    private Image infinityImg;

    [SerializeField]
    private Transform infinityPos;

    [SerializeField]
    private Button liveButton;

    [SerializeField]
    private Button shopButton;

    [SerializeField]
    private Transform levelPos;

    [SerializeField]
    private Transform levelTrans;


    [SerializeField]
    private GameObject PlayerLevelBarObj;

    [SerializeField]
    private GameObject LifeBarObj;

    [SerializeField]
    private GameObject StarBarObj;

    [SerializeField]
    private GameObject DollarBarObj;

    [SerializeField]
    private GameObject GoldBarObj;

    /// <summary>
    /// Slots are indexed per bar: 0 is level, 1 is lives, 3 is dollar and 4 is gold. Slot 0 also
    /// receives the lives bar when the level bar is not requested, and slot 4 receives the dollar
    /// bar when the gold bar is not requested. Both arrays therefore need at least five entries.
    /// </summary>
    [SerializeField]
    private Transform[] hidePos;

    [SerializeField]
    private Transform[] showPos;
    /// <summary>
    /// Holds the bar set last passed to ShowHideTopBarEnum. OnInStart treats an empty array as
    /// "show every bar", and OnOutStart resets it to empty.
    /// </summary>
    public TopPanelEnum[] topPanelEnums = new TopPanelEnum[0];

    [SerializeField]
    private Image defaultAvatar;

    [SerializeField]
    private Image facebookAvatar;

    [SerializeField]
    private GameObject facebookAvatarGo;

    /// <summary>
    /// Cumulative experience needed for the next level, read from playerLevelInfos[PlayerLevel].
    /// The bar fraction is measured between this value and the current level's entry.
    /// </summary>
    private int nextLevelRequiredExp;

    /// <summary>
    /// Cached so that each yield in CoPlayerChangeLevelProgress does not allocate a new 2.2 second
    /// wait.
    /// </summary>
    private WaitForSeconds waitChange = new WaitForSeconds(2.2f);

    [SerializeField]
    private TextMeshProUGUI starCount;

    private WaitForEndOfFrame waitForEndOfFrame;


    private void Start()
    {
        this.waitForEndOfFrame = new WaitForEndOfFrame();
        // These texts must stay plain integers, because OnGoldChanged and OnDollarChanged parse
        // them back with long.Parse to start their count tweens.
        this.goldTxt.text = GameManager.Instance.PlayerProfile.GoldCount.ToString();
        this.dollarTxt.text = GameManager.Instance.PlayerProfile.DollarCount.ToString();
        this.playerLevelTxt.text = string.Format("Lv: {0}", GameManager.Instance.PlayerProfile.PlayerLevel.ToString());
        this.starCount.text = GameManager.Instance.PlayerProfile.StarCount.ToString();

        // Below level 2 the bar is shown empty. Otherwise it shows progress between two
        // thresholds. Example: level 3 with playerLevelInfos[2].RequiredExp = 200,
        // playerLevelInfos[3].RequiredExp = 500 and Exp = 350 gives (350 - 200) / 300 = 0.5.
        if((int)GameManager.Instance.PlayerProfile.PlayerLevel < 2)
        {
            expBar.value = 0;
        }
        else
        {
            nextLevelRequiredExp = GameManager.Instance.PlayerLevelData.playerLevelInfos[(int)GameManager.Instance.PlayerProfile.PlayerLevel].RequiredExp;
            int currentLevelRequiredExp = GameManager.Instance.PlayerLevelData.playerLevelInfos[(int)GameManager.Instance.PlayerProfile.PlayerLevel - 1].RequiredExp;
            expBar.value = ((long)GameManager.Instance.PlayerProfile.Exp - currentLevelRequiredExp) / (float)(nextLevelRequiredExp - currentLevelRequiredExp);
            if ((long)GameManager.Instance.PlayerProfile.Exp == GameManager.Instance.PlayerLevelData.playerLevelInfos[(int)GameManager.Instance.PlayerProfile.PlayerLevel - 1].RequiredExp)
            {
                expBar.value = 0;
            }
        }
        // Shows the raw experience total. OnPlayerExpChanged parses this text with int.Parse as
        // the start of its count tween.
        currentValue.text = GameManager.Instance.PlayerProfile.Exp.ToString();

        // With infinite lives, the infinity icon is shown, the buy-lives button is disabled and
        // the bar is full. liveCountTxt is left in whatever state it already has.
        if (GameManager.Instance.PlayerProfile.LiveProfile.IsInfinityLive)
        {
            infinityImg.gameObject.SetActive(true);
            liveButton.interactable = false;
            liveBar.value = 1;
        }
        else
        {
            infinityImg.gameObject.SetActive(false);
            liveCountTxt.gameObject.SetActive(true);
            liveCountTxt.text = GameManager.Instance.PlayerProfile.LiveProfile.LiveCount.ToString();
            // A count at or above liveCountMax shows "Full" and disables buying. Otherwise the
            // text shows count/max and the bar shows that ratio, e.g. 3 lives of 5 gives "3/5" and
            // 0.6.
            if ((int)GameManager.Instance.PlayerProfile.LiveProfile.LiveCount >= GameManager.Instance.gameConfig.liveCountMax)
            {
                liveCountTxt.text = "Full";
                liveButton.interactable = false;
                liveBar.value = 1;
            }
            else
            {
                liveButton.interactable = true;
                liveCountTxt.text = string.Format("{0}/{1}", GameManager.Instance.PlayerProfile.LiveProfile.LiveCount, GameManager.Instance.gameConfig.liveCountMax);
                liveBar.value = ((int)GameManager.Instance.PlayerProfile.LiveProfile.LiveCount) * 1f / GameManager.Instance.gameConfig.liveCountMax;
            }
        }

        //Check Facebook User Avatar
        if (FacebookController.Instance != null && FacebookController.Instance.IsLoggedIn)
        {
            // The early return keeps the default avatar hidden once the logged-in profile picture
            // has been applied.
            facebookAvatar.sprite = FacebookController.Instance.UserProfilePicture;
            defaultAvatar.gameObject.SetActive(false);
            facebookAvatarGo.SetActive(true);
            return;
        }
        defaultAvatar.gameObject.SetActive(true);
        facebookAvatarGo.SetActive(false);
    }

    /// <summary>
    /// OnDisable removes these same nine handlers, so any handler added here must also be removed
    /// there.
    /// </summary>
    private void OnEnable()
    {
        EventManager.Instance.AddListener<DollarChangeEvent>(this.OnDollarChanged);
        EventManager.Instance.AddListener<GoldChangeEvent>(this.OnGoldChanged);
        EventManager.Instance.AddListener<LiveCountChangeEvent>(this.OnLiveChanged);
        EventManager.Instance.AddListener<PlayerLevelChangeEvent>(this.OnPlayerLevelChanged);
        EventManager.Instance.AddListener<PlayerExpChangeEvent>(this.OnPlayerExpChanged);
        EventManager.Instance.AddListener<PowerUpUsedEvent>(this.OnStartPowerUp);
        EventManager.Instance.AddListener<PowerUpCountTimeEvent>(this.OnPowerUpCountTimeChanged);
        EventManager.Instance.AddListener<StarChangeEvent>(this.OnStarChanged);
        EventManager.Instance.AddListener<FacebookEvent>(this.OnAvatarChanged);
    }

    private void OnDisable()
    {
        EventManager.Instance.RemoveListener<DollarChangeEvent>(this.OnDollarChanged);
        EventManager.Instance.RemoveListener<GoldChangeEvent>(this.OnGoldChanged);
        EventManager.Instance.RemoveListener<LiveCountChangeEvent>(this.OnLiveChanged);
        EventManager.Instance.RemoveListener<PlayerLevelChangeEvent>(this.OnPlayerLevelChanged);
        EventManager.Instance.RemoveListener<PlayerExpChangeEvent>(this.OnPlayerExpChanged);
        EventManager.Instance.RemoveListener<PowerUpUsedEvent>(this.OnStartPowerUp);
        EventManager.Instance.RemoveListener<PowerUpCountTimeEvent>(this.OnPowerUpCountTimeChanged);
        EventManager.Instance.RemoveListener<StarChangeEvent>(this.OnStarChanged);
        EventManager.Instance.RemoveListener<FacebookEvent>(this.OnAvatarChanged);
    }

    private void OnAvatarChanged(FacebookEvent eventData)
    {
        // A true flag shows the current profile picture from FacebookController. Any other event
        // switches back to the default avatar.
        if (eventData.isChangeAvatar)
        {
            facebookAvatar.sprite = FacebookController.Instance.UserProfilePicture;
            defaultAvatar.gameObject.SetActive(false);
            facebookAvatarGo.SetActive(true);
            return;
        }
        defaultAvatar.gameObject.SetActive(true);
        facebookAvatarGo.SetActive(false);
    }
    private void OnStarChanged(StarChangeEvent eventData)
    {
        starCount.text = eventData.StarCount.ToString();
    }
    /// <summary>
    /// While time remains, the lives text shows the formatted countdown, updated only when the HUD
    /// is visible. At zero or below, the lives display is rebuilt from the profile using the same
    /// Full or count/max rules as Start.
    /// </summary>
    private void OnPowerUpCountTimeChanged(PowerUpCountTimeEvent eventData)
    {
        if(eventData.CurrentTime > 0)
        {
            if (uiElement.isVisible)
            {
                liveCountTxt.text = TimeUtils.FormatTime(eventData.CurrentTime);
            }
            return;
        }
        if ((int)GameManager.Instance.PlayerProfile.LiveProfile.LiveCount >= GameManager.Instance.gameConfig.liveCountMax)
        {
            liveCountTxt.text = "Full";
            liveButton.interactable = false;
            liveBar.value = 1;
            return;
        }
        liveCountTxt.text = string.Format("{0}/{1}", GameManager.Instance.PlayerProfile.LiveProfile.LiveCount, GameManager.Instance.gameConfig.liveCountMax);
        liveButton.interactable = true;
        liveBar.value = ((int)GameManager.Instance.PlayerProfile.LiveProfile.LiveCount) * 1f / GameManager.Instance.gameConfig.liveCountMax;
    }

    private void OnStartPowerUp(PowerUpUsedEvent eventData)
    {
        // Id is 1-based, so Id 2 reads powerUpInfos[1]. A power-up of Type 1 shows the infinity
        // icon and fills the lives bar.
        if (GameManager.Instance.PowerUpData.powerUpInfos[eventData.Id - 1].Type == 1)
        {
            infinityImg.gameObject.SetActive(true);
            liveBar.value = 1;
        }
    }

    /// <summary>
    /// Both thresholds are read from the profile's level at the time the event arrives. The number
    /// text counts from the displayed value to the new Exp over 0.2 s, after a 2.5 s delay.
    /// </summary>
    private void OnPlayerExpChanged(PlayerExpChangeEvent eventData)
    {
        nextLevelRequiredExp = GameManager.Instance.PlayerLevelData.playerLevelInfos[(int)GameManager.Instance.PlayerProfile.PlayerLevel].RequiredExp;
        int currentLevelRequiredExp = GameManager.Instance.PlayerLevelData.playerLevelInfos[(int)GameManager.Instance.PlayerProfile.PlayerLevel - 1].RequiredExp;
        var currentExp = int.Parse(currentValue.text);
        DOTween.To(x =>
        {
            SetExpText((long)x);
        }, currentExp, (long)GameManager.Instance.PlayerProfile.Exp, 0.2f).SetDelay(2.5f).OnComplete(() =>
        {

        });

        // If the new fraction is not above the bar's current value, the bar wraps. Example: with
        // the bar at 0.8 and a new fraction of 0.3, it fills 0.8 to 1 over 1 s, snaps to 0, then
        // fills 0 to 0.3 after a further 1 s delay.
        var valueCurrent = ((long)GameManager.Instance.PlayerProfile.Exp - currentLevelRequiredExp) / (float)(nextLevelRequiredExp - currentLevelRequiredExp);
        if (expBar.value >= valueCurrent)
        {
            DOTween.To(() => expBar.value, x => expBar.value = x, 1, 1).SetDelay(0.2f).OnComplete(() =>
            {
                expBar.value = 0;
                DOTween.To(() => expBar.value, x => expBar.value = x, valueCurrent, 1).SetDelay(1f).OnComplete(() =>
                {
                    // A fraction of 1 or more means Exp has reached the next threshold, so the bar
                    // ends empty instead of full.
                    if (valueCurrent >= 1)
                    {
                        expBar.value = 0;
                    }
                });
            });
            return;
        }
        // Ordinary gain within a level: the bar moves straight to the new fraction over 2 s after
        // a 1 s delay.
        DOTween.To(() => expBar.value, x => expBar.value = x, valueCurrent, 2).SetDelay(1).OnComplete(() =>
        {
            if (valueCurrent >= 1)
            {
                expBar.value = 0;
            }
        });
    }

    private void OnPlayerLevelChanged(PlayerLevelChangeEvent eventData)
    {
        playerLevelTxt.text = string.Format("lv:{0}", eventData.PlayerLevel.ToString());
    }

    /// <summary>
    /// Waits 2.2 s, then applies the same wrap-or-fill choice as OnPlayerExpChanged with shorter
    /// timings. Both paths finish by setting the bar to 0.
    /// </summary>
    IEnumerator CoPlayerChangeLevelProgress(float value)
    {
        yield return waitChange;
        if (expBar.value >= value)
        {
            DOTween.To(() => expBar.value, x => expBar.value = x, 1, 0.25f).OnComplete(() =>
            {
                expBar.value = 0;
                DOTween.To(() => expBar.value, x => expBar.value = x, value, 1).OnComplete(() =>
                {
                    expBar.value = 0;
                });

            });
            yield break;
        }
        else
        {
            DOTween.To(() => expBar.value, x => expBar.value = x, value, 1).OnComplete(() =>
            {
                expBar.value = 0;
            });

            yield break;
        }

    }

    private void OnLiveChanged(LiveCountChangeEvent eventData)
    {
        // Any change in the life count ends the infinity display: the icon is hidden and the
        // numeric text is shown.
        infinityImg.gameObject.SetActive(false);
        liveCountTxt.gameObject.SetActive(true);
        liveCountTxt.text = eventData.LiveCount.ToString();
        // Same display rules as Start, but based on the count carried by the event. For example, 5
        // with a maximum of 5 shows "Full" and disables buying.
        if (eventData.LiveCount >= GameManager.Instance.gameConfig.liveCountMax)
        {
            liveCountTxt.text = "Full";
            liveButton.interactable = false;
            liveBar.value = 1;
            return;
        }
        liveCountTxt.text = string.Format("{0}/{1}", eventData.LiveCount, GameManager.Instance.gameConfig.liveCountMax);
        liveButton.interactable = true;
        liveBar.value = eventData.LiveCount * 1f / GameManager.Instance.gameConfig.liveCountMax;
    }

    public void SetExpText(long exp)
    {
        this.currentValue.text = exp.ToString();
    }

    public void SetGoldText(long gold)
    {
        this.goldTxt.text = gold.ToString();
    }

    /// <summary>
    /// Takes an int, so OnDollarChanged casts its tweened value down before calling it.
    /// </summary>
    public void SetDollarText(int dollar)
    {
        this.dollarTxt.text = dollar.ToString();
    }

    public void ShowShop()
    {
        MainMenuUIController.Instance.ShopPanel.UiElement.Show(false);
    }

    /// <summary>
    /// Counts the gold text from the displayed amount to the new amount over 1 s. It also plays the
    /// receive effect at the gold icon and pulses the icon to 1.08 scale and back over 0.2 s each
    /// way.
    /// </summary>
    private void OnGoldChanged(GoldChangeEvent eventData)
    {
        var currentValue = long.Parse(goldTxt.text);
        DOTween.To(x =>
        {
            SetGoldText((long)x);
        }, currentValue, eventData.GoldCount, 1f).OnComplete(() =>
        {

        });
        GameManager.Instance.Macth3Effect.ShowTargetBarReceive(GetGoldPosition());
        goldPos.DOScale(1.08f, 0.2f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            goldPos.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.InBack);
        });
    }

    private void OnDollarChanged(DollarChangeEvent eventData)
    {
        var currentValue = long.Parse(dollarTxt.text);
        // Only when currentScene is 3 does the dollar change get the count tween, effect and
        // pulse. In any other scene the text is set at once.
        if (GameManager.Instance.currentScene == 3)
        {
            DOTween.To(x =>
            {
                SetDollarText((int)x);
            }, currentValue, eventData.DollarCount, 1).OnComplete(() =>
            {

            });
            GameManager.Instance.Macth3Effect.ShowTargetBarReceive(GetDollarPosition());
            dollarPos.DOScale(1.08f, 0.2f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                dollarPos.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.InBack);
            });
            return;
        }

        SetDollarText((int)eventData.DollarCount);
    }
    /// <summary>
    /// Pulses the level transform to 1.5 scale and back, taking 0.2 s each way.
    /// </summary>
    public void DoScaleLevelTrans()
    {
        levelTrans.DOScale(1.5f, 0.2f).OnComplete(() =>
        {
            levelTrans.DOScale(1, 0.2f);
        });
    }

    public Vector3 GetDollarPosition()
    {
        return dollarPos.position;
    }
    public Vector3 GetGoldPosition()
    {
        return goldPos.position;
    }

    public Vector3 GetInfinityPosPosition()
    {
        return infinityPos.position;
    }

    /// <summary>
    /// The shop button follows isShow. The live button can only be re-enabled when lives are finite
    /// and below liveCountMax.
    /// </summary>
    public void InteractableButton(bool isShow)
    {
        this.shopButton.interactable = isShow;
        if (GameManager.Instance.PlayerProfile.LiveProfile.IsInfinityLive || (int)GameManager.Instance.PlayerProfile.LiveProfile.LiveCount >= GameManager.Instance.gameConfig.liveCountMax)
        {
            liveButton.interactable = false;
            return;
        }
        liveButton.interactable = isShow;
    }

    /// <summary>
    /// Runs in two phases. First, bars that were not requested are removed: instantly parked and
    /// deactivated if the HUD was hidden, or slid up over 0.3 s with InBack (staying active) if it
    /// was visible. Then each requested bar is activated, moved to its show slot after a 0.1 s
    /// delay, and scaled back to one.
    /// </summary>
    private void ReDrawTop(params TopPanelEnum[] enums)
    {
        if (!this.UiElement.isVisible)
        {
            this.UiElement.Show(false);
            if (Array.IndexOf(enums, TopPanelEnum.PlayerLevelBar) < 0)
            {
                PlayerLevelBarObj.transform.DOLocalMoveY(this.hidePos[0].localPosition.y, 0, false);
                PlayerLevelBarObj.SetActive(false);
            }
            if (Array.IndexOf(enums, TopPanelEnum.GoldBar) < 0)
            {
                GoldBarObj.transform.DOLocalMoveY(this.hidePos[4].localPosition.y, 0, false);
                GoldBarObj.SetActive(false);
            }

            if (Array.IndexOf(enums, TopPanelEnum.LifeBar) < 0)
            {
                LifeBarObj.transform.DOLocalMoveY(this.hidePos[1].localPosition.y, 0, false);
                LifeBarObj.SetActive(false);
            }
            else if (Array.IndexOf(enums, TopPanelEnum.PlayerLevelBar) < 0)
            {
                LifeBarObj.transform.DOLocalMove(this.hidePos[0].localPosition, 0, false);
                LifeBarObj.SetActive(false);
            }

            if (Array.IndexOf(enums, TopPanelEnum.DollarBar) < 0)
            {
                DollarBarObj.transform.DOLocalMoveY(this.hidePos[3].localPosition.y, 0, false).OnComplete(() =>
                {
                    DollarBarObj.SetActive(false);
                });
            }
            else if (Array.IndexOf(enums, TopPanelEnum.GoldBar) < 0)
            {
                DollarBarObj.transform.DOLocalMove(this.hidePos[4].localPosition, 0, false);
                DollarBarObj.SetActive(false);
            }
        }
        else
        {
            if (Array.IndexOf(enums, TopPanelEnum.PlayerLevelBar) < 0)
            {
                // If lives is listed after the first entry and already sits at or above the level
                // bar's hidden height, lives is snapped horizontally to that slot. Otherwise the
                // level bar slides out of view.
                if (Array.IndexOf(enums, TopPanelEnum.LifeBar) > 0 && LifeBarObj.transform.localPosition.y >= hidePos[0].localPosition.y)
                {
                    LifeBarObj.transform.DOLocalMoveX(this.hidePos[0].localPosition.x, 0, false);
                }
                else
                {
                    PlayerLevelBarObj.transform.DOLocalMoveY(this.hidePos[0].localPosition.y, 0.3f, false).SetEase(Ease.InBack);
                }
            }
            if (Array.IndexOf(enums, TopPanelEnum.GoldBar) < 0)
            {
                // Mirrors the lives and level case above for the dollar and gold bars, using slots
                // 3 and 4.
                if (Array.IndexOf(enums, TopPanelEnum.DollarBar) > 0 && DollarBarObj.transform.localPosition.y >= hidePos[3].localPosition.y)
                {
                    DollarBarObj.transform.DOLocalMoveX(this.hidePos[4].localPosition.x, 0, false);
                }
                else
                {
                    GoldBarObj.transform.DOLocalMoveY(this.hidePos[4].localPosition.y, 0.3f, false).SetEase(Ease.InBack);
                }
            }

            if (Array.IndexOf(enums, TopPanelEnum.LifeBar) < 0)
            {
                LifeBarObj.transform.DOLocalMoveY(this.hidePos[1].localPosition.y, 0.3f, false).SetEase(Ease.InBack);
            }

            if (Array.IndexOf(enums, TopPanelEnum.DollarBar) < 0)
            {
                DollarBarObj.transform.DOLocalMoveY(this.hidePos[3].localPosition.y, 0.3f, false).SetEase(Ease.InBack);
            }
        }
        // Requested bars are shown in the order given in enums. Each one's move tween is followed
        // by a scale tween that returns it to unit size.
        for (int i = 0; i < enums.Length; i++)
        {
            switch (enums[i])
            {
                case TopPanelEnum.PlayerLevelBar:
                    PlayerLevelBarObj.SetActive(true);
                    PlayerLevelBarObj.transform.DOLocalMove(showPos[0].localPosition, 0.2f, false).SetDelay(0.1f).OnComplete(() =>
                    {
                        PlayerLevelBarObj.gameObject.transform.DOScale(Vector3Utils.One, 0.25f).SetEase(Ease.OutBack);
                    });
                    break;
                case TopPanelEnum.LifeBar:
                    LifeBarObj.SetActive(true);
                    // When the level bar is also requested, lives uses its own slot, showPos[1].
                    // Otherwise it takes the level slot, showPos[0].
                    if (Array.IndexOf(enums, TopPanelEnum.PlayerLevelBar) >= 0 || Array.IndexOf(enums, TopPanelEnum.LifeBar) < 0)
                    {
                        LifeBarObj.transform.DOLocalMove(showPos[1].localPosition, 0.2f, false).SetDelay(0.1f).OnComplete(() =>
                        {
                            LifeBarObj.gameObject.transform.DOScale(Vector3Utils.One, 0.25f).SetEase(Ease.OutBack);
                        });
                    }
                    else
                    {
                        // If the level bar is still at or below its show height, the lives bar's
                        // 0.3 s delay matches the level bar's 0.3 s hide tween, so lives starts
                        // moving only after the level bar has left. Otherwise lives moves after
                        // 0.1 s.
                        if (PlayerLevelBarObj.transform.localPosition.y <= showPos[0].localPosition.y)
                        {
                            LifeBarObj.transform.DOLocalMove(showPos[0].localPosition, 0.3f, false).SetDelay(0.3f).OnComplete(() =>
                            {
                                LifeBarObj.gameObject.transform.DOScale(Vector3Utils.One, 0.25f).SetEase(Ease.OutBack);
                            });
                        }
                        else
                        {
                            LifeBarObj.transform.DOLocalMove(showPos[0].localPosition, 0.2f, false).SetDelay(0.1f).OnComplete(() =>
                            {
                                LifeBarObj.gameObject.transform.DOScale(Vector3Utils.One, 0.25f).SetEase(Ease.OutBack);
                            });
                        }
                    }
                    break;
                case TopPanelEnum.DollarBar:
                    DollarBarObj.SetActive(true);
                    // When the gold bar is also requested, dollar uses its own slot, showPos[3].
                    // Otherwise it takes the gold slot, showPos[4], with the same timing rules as
                    // the lives bar.
                    if (Array.IndexOf(enums, TopPanelEnum.GoldBar) >= 0 || Array.IndexOf(enums, TopPanelEnum.DollarBar) < 0)
                    {

                        DollarBarObj.transform.DOLocalMove(showPos[3].localPosition, 0.2f, false).SetDelay(0.1f).OnComplete(() =>
                         {
                             DollarBarObj.gameObject.transform.DOScale(Vector3Utils.One, 0.25f).SetEase(Ease.OutBack);
                         });
                    }
                    else
                    {
                        if (GoldBarObj.transform.localPosition.y <= showPos[4].localPosition.y)
                        {
                            DollarBarObj.transform.DOLocalMove(showPos[4].localPosition, 0.3f, false).SetDelay(0.3f).OnComplete(() =>
                            {
                                DollarBarObj.gameObject.transform.DOScale(Vector3Utils.One, 0.25f).SetEase(Ease.OutBack);
                            });
                        }
                        else
                        {
                            DollarBarObj.transform.DOLocalMove(showPos[4].localPosition, 0.2f, false).SetDelay(0.1f).OnComplete(() =>
                            {
                                DollarBarObj.gameObject.transform.DOScale(Vector3Utils.One, 0.25f).SetEase(Ease.OutBack);
                            });
                        }

                    }
                    break;
                case TopPanelEnum.GoldBar:
                    GoldBarObj.SetActive(true);
                    GoldBarObj.transform.DOLocalMove(showPos[4].localPosition, 0.2f, false).SetDelay(0.1f).OnComplete(() =>
                    {
                        GoldBarObj.gameObject.transform.DOScale(Vector3Utils.One, 0.25f).SetEase(Ease.OutBack);
                    });
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Stores the request before drawing it, so a later OnInStart can replay the same set of bars.
    /// </summary>
    public void ShowHideTopBarEnum(params TopPanelEnum[] enums)
    {
        this.topPanelEnums = enums;
        this.ReDrawTop(enums);
    }

    /// <summary>
    /// Showing makes the element visible, activates all four bars and returns each to its own show
    /// slot. Hiding slides each bar up but leaves it active, and then resets the lives and dollar
    /// bars' x to their own hidden slots. This undoes any earlier shift into the level or gold
    /// slot. The star bar is deactivated in both cases.
    /// </summary>
    public void ShowHideAllTopBar(bool isShow)
    {
        if (isShow)
        {
            if (!this.UiElement.isVisible)
            {
                this.UiElement.Show(false);
            }
            PlayerLevelBarObj.SetActive(true);
            LifeBarObj.SetActive(true);
            DollarBarObj.SetActive(true);
            GoldBarObj.SetActive(true);
            PlayerLevelBarObj.transform.DOLocalMove(showPos[0].localPosition, 0.3f, false).SetEase(Ease.OutBack);
            LifeBarObj.transform.DOLocalMove(showPos[1].localPosition, 0.3f, false).SetEase(Ease.OutBack);
            DollarBarObj.transform.DOLocalMove(showPos[3].localPosition, 0.3f, false).SetEase(Ease.OutBack);
            GoldBarObj.transform.DOLocalMove(showPos[4].localPosition, 0.3f, false).SetEase(Ease.OutBack);
        }
        else
        {
            PlayerLevelBarObj.transform.DOLocalMoveY(hidePos[0].localPosition.y, 0.3f, false).SetEase(Ease.InBack);
            LifeBarObj.transform.DOLocalMoveY(hidePos[1].localPosition.y, 0.3f, false).SetEase(Ease.InBack).OnComplete(() =>
            {
                LifeBarObj.transform.DOLocalMoveX(hidePos[1].localPosition.x, 0, false);
            });
            DollarBarObj.transform.DOLocalMoveY(hidePos[3].localPosition.y, 0.3f, false).SetEase(Ease.InBack).OnComplete(() =>
            {
                DollarBarObj.transform.DOLocalMoveX(hidePos[3].localPosition.x, 0, false);
            });
            GoldBarObj.transform.DOLocalMoveY(hidePos[4].localPosition.y, 0.3f, false).SetEase(Ease.InBack);
        }
        StarBarObj.SetActive(false);
    }

    public void OnInStart()
    {
        // An empty stored set means no specific bars were requested, so every bar is shown.
        if (this.topPanelEnums.Length == 0)
        {
            this.ShowHideAllTopBar(true);
            return;
        }
        this.ReDrawTop(this.topPanelEnums);
    }

    /// <summary>
    /// Clearing the stored set means the next OnInStart shows all bars unless ShowHideTopBarEnum is
    /// called again first.
    /// </summary>
    public void OnOutStart()
    {
        ShowHideAllTopBar(false);
        this.topPanelEnums = new TopPanelEnum[0];
    }

    public void ShowbuyLivePanel()
    {
        // Plays the click sound first, then opens the buy-lives panel through
        // MainMenuUIController.
        SoundController.Instance.PlayOneShot(SoundType.ButtonClick);
        MainMenuUIController.Instance.BuyLivesPanelUI.ShowBuyLive();
    }
}
