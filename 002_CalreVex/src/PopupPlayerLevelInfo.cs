/*
 * Shows the player level-up popup and pays out its rewards. ShowLevelUp appends the level's
 * rewards to a pending list and sets the titles. It starts the delayed ShowPopupLevelUp only when
 * isShow allows, so several level-ups before a claim share one popup that shows summed Gold and
 * Dollar totals. SetReward picks the default panel, which lists decorations, or the lock panel
 * when the level has none; that choice also sets the fly-effect start points in Claimed and the
 * typed message in OnInAnimationStart. Claimed starts fly effects whose callback, OnGiftReceived,
 * pays the pending rewards, empties the list and re-arms isShow.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using ValtaRa.Utils;
using Polyglot;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace
public class PopupPlayerLevelInfo : BaseUI
{
    [SerializeField] private TextMeshProUGUI titlePlayerLevel;
    /// <summary>
    /// decorObj, decorImage and borderVip are parallel per slot and are walked up to
    /// decorObj.Length, so the other two must be at least as long.
    /// </summary>
    [SerializeField] private GameObject[] decorObj;
    [SerializeField] private Image[] decorImage;
    /// <summary>
    /// Slot 0 of each reward array holds the Gold total and slot 1 the Dollar total, in both the
    /// default and lock versions.
    /// </summary>
    [SerializeField] private GameObject[] rewardObj;
    [SerializeField] private Image[] rewardImage;
    [SerializeField] private GameObject[] borderVip;
    [SerializeField] private TextMeshProUGUI[] valueReward;

    [SerializeField] private GameObject default_panel;
    [SerializeField] private GameObject lock_panel;
    [SerializeField] private TextMeshProUGUI lock_titlePlayerLevel;
    [SerializeField] private GameObject[] lock_rewardObj;
    [SerializeField] private Image[] lock_rewardImage;
    [SerializeField] private TextMeshProUGUI[] lock_valueReward;

    [SerializeField] private Transform rewardPos1;
    [SerializeField] private Transform rewardPos2;
    [SerializeField] private Transform rewardPosUnlock1;
    [SerializeField] private Transform rewardPosUnlock2;
    
    [SerializeField] private Button buttonClaimed1;
    [SerializeField] private Button buttonClaimed2;

    [SerializeField] private GameObject msgCongfiguration;
    [SerializeField] private TextMeshProUGUI textCongfiguration;
    
    /// <summary>
    /// Set by SetReward; true while the default panel is the one showing.
    /// </summary>
    bool isPanelDefault;
    /// <summary>
    /// Rewards waiting to be claimed; SetReward appends to it, while OnGiftReceived replaces it
    /// with a new empty list once it has paid them.
    /// </summary>
    List<PairIntLong> pairIntLongsAll;
    /// <summary>
    /// Cleared when a show coroutine starts and set again only in OnGiftReceived, so ShowLevelUp
    /// calls in between add rewards and update the titles without starting a second coroutine.
    /// </summary>
    bool isShow =true;

    void Start()
    {
        // The character stays hidden until OnInAnimationStart turns it on.
        CharacterAnim.SetActive(false);
    }

    public void ShowLevelUp(int level)
    {
        // Rewards are added before the coroutine reads them; when levels 5 and 6 arrive in a row,
        // the list holds both levels' entries and one popup shows their sum.
        SetReward(level);
        string template = Localization.Get("T_PULU_N");
        titlePlayerLevel.text = string.Format(template, level);
        lock_titlePlayerLevel.text = string.Format(template, level);
        if (isShow)
        {
            isShow = false;
            StartCoroutine(ShowPopupLevelUp(WaitUtils.Wait4p65Secs));
        }

    }

    void SetReward(int newLevel)
    {
        buttonClaimed1.interactable = true;
        buttonClaimed2.interactable = true;
        // This table is indexed by the level itself, while playerLevelInfos below uses newLevel -
        // 1, so level 1 reads entry 0 there.
        var resData = GameManager.Instance.ClassifiedPlayerLevelInfoData.ListDecorByPlayerLevel[newLevel];
        if (resData.Count > 0)
        {
            isPanelDefault = true;
            default_panel.SetActive(true);
            lock_panel.SetActive(false);
            
            for (int i = 0; i < decorObj.Length; i++)
            {
                decorObj[i].SetActive(false);
                borderVip[i].SetActive(false);
                // A slot shows only if a decoration exists for it and the current quest room id is
                // no higher than that entry's RequiredLevel; other slots stay hidden, with no VIP
                // border.
                if (i < resData.Count &&
                    (int) GameManager.Instance.PlayerProfile.DecorationProfile.CurQuestRoomId <= resData[i].RequiredLevel)
                {
                    if (resData[i].Guests.Count > 0)
                    {
                        // Only the first guest is checked: the border appears when any guest info
                        // with Type equal to typeVip has that id.
                        int id_guest = resData[i].Guests[0].Key;
                        int typeVip = 1;
                        if (GameManager.Instance.GuestData.guestInfos
                                .Where(x=>x.Type == typeVip && x.Id == id_guest).ToArray().Length !=0)
                        {
                            borderVip[i].SetActive(true);
                        }
                    }
                    decorImage[i].sprite = resData[i].Icon;
                    decorObj[i].SetActive(true);
                }
            }
        }
        else
        {
            isPanelDefault = false;
            default_panel.SetActive(false);
            lock_panel.SetActive(true); 
        }

        // Created on first use; later calls keep appending, and entries with the same Key are not
        // merged, so ShowPopupLevelUp sums them.
        if (pairIntLongsAll == null)
        {
            pairIntLongsAll = new List<PairIntLong>();
        }
        var playerLevelInfo = GameManager.Instance.PlayerLevelData.playerLevelInfos[newLevel - 1];
        if (playerLevelInfo.Rewards != null)
        {
            for (int i = 0; i < playerLevelInfo.Rewards.Count; i++) 
            {
                // Each reward is copied into a new PairIntLong, so the list never holds the source
                // pair itself.
                PairIntLong pairInfo = new PairIntLong();
                pairInfo.Key = playerLevelInfo.Rewards[i].Key;
                pairInfo.Value = playerLevelInfo.Rewards[i].Value;
                pairIntLongsAll.Add(pairInfo);
            }
        }
    }

   
    public void Claimed()
    {
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.ButtonClick);
        // Both buttons are disabled together so another tap cannot start a second round of
        // effects; SetReward and ShowPopupLevelUp enable them again.
        buttonClaimed1.interactable = false;
        buttonClaimed2.interactable = false;
        // Only Gold and Dollar entries start a fly effect; other reward types are paid in
        // OnGiftReceived without one, which runs at once when no effect starts.
        for (int i = 0; i < pairIntLongsAll.Count; i++)
        {
            var type = (CalreVex.RewardItemType) (byte) pairIntLongsAll[i].Key;
            switch (type)
            {
                // Each Gold or Dollar entry starts its own effect with OnGiftReceived as its
                // callback. With two Gold entries, the first completion pays everything; the
                // second finds an empty list, so it only plays the sound and sets isShow.
                case CalreVex.RewardItemType.Gold:
                    // The default panel starts from rewardPos1 and rewardPos2, the lock panel from
                    // rewardPosUnlock1 and rewardPosUnlock2, matching slot 0 for Gold and slot 1
                    // for Dollar.
                    if (isPanelDefault)
                    {
                        Singleton<MainMenuUIController>.Instance.MoveRewardEffect.ShowEffectClaimReward(
                            rewardPos1.position, CalreVex.RewardItemType.Gold, CalreVex.BoosterGifType.None, OnGiftReceived);
                    }
                    else
                    {
                        Singleton<MainMenuUIController>.Instance.MoveRewardEffect.ShowEffectClaimReward(
                            rewardPosUnlock1.position, CalreVex.RewardItemType.Gold, CalreVex.BoosterGifType.None, OnGiftReceived);
                    }
                    break;
                case CalreVex.RewardItemType.Dollar:
                    if (isPanelDefault)
                    {
                        Singleton<MainMenuUIController>.Instance.MoveRewardEffect.ShowEffectClaimReward(
                            rewardPos2.position, CalreVex.RewardItemType.Dollar, CalreVex.BoosterGifType.None, OnGiftReceived);
                    }
                    else
                    {
                        Singleton<MainMenuUIController>.Instance.MoveRewardEffect.ShowEffectClaimReward(
                            rewardPosUnlock2.position, CalreVex.RewardItemType.Dollar, CalreVex.BoosterGifType.None, OnGiftReceived);
                    }
                    break;
            }
        }
        // The Key is compared through byte, the same narrowing used for the reward casts above.
        if (!pairIntLongsAll.Exists(p => (byte)p.Key == (byte)CalreVex.RewardItemType.Gold || (byte)p.Key == (byte)CalreVex.RewardItemType.Dollar))
        {
            OnGiftReceived();
        }

        // The popup closes straight after the effects start, without waiting for OnGiftReceived.
        BtnOkClick();
    }

    private IEnumerator ShowText(TextMeshProUGUI text) {
        
            // i runs up to Length inclusive so that the last step shows every character: for "Hi"
            // it sets 0, 1, then 2, waiting WaitUtils.Wait0p03Sec after each.
            for (int i = 0; i <= text.text.Length; i++) {
                text.maxVisibleCharacters = i;
                yield return WaitUtils.Wait0p03Sec;
            }
        
    }

    public void OnGiftReceived()
    {
        for (int i = 0; i < pairIntLongsAll.Count; i++)
        {
            var rewardTypeId = pairIntLongsAll[i].Key;
            var rewardTotalNum = pairIntLongsAll[i].Value;
            // The long Value is cast to int for AddReward, and 0 is passed as the second argument
            // for every entry.
            GameManager.Instance.PlayerProfile.AddReward(rewardTypeId, 0, (int) rewardTotalNum);
            Singleton<MainMenuUIController>.Instance.MoveRewardEffect.OnReceivedRewardEffect((CalreVex.RewardItemType)(byte) rewardTypeId);
        }

        // The sound plays once per call, even when the list was already empty.
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.GoldReceive);
        // A fresh list replaces the old one, and isShow is re-armed so that the next ShowLevelUp
        // can open the popup again.
        pairIntLongsAll = new List<PairIntLong>();
        isShow = true;
    }

    IEnumerator HidePopupLevelUp()
    {
        // Waits WaitUtils.Wait1Sec, then hides the element and passes bg to the main menu
        // controller to hide.
        yield return WaitUtils.Wait1Sec;
        UiElement.Hide(false);
        Singleton<MainMenuUIController>.Instance.HideBackgroundPanel(bg);
    }

    IEnumerator ShowPopupLevelUp(WaitForSeconds wait)
    {
        // ShowLevelUp passes WaitUtils.Wait4p65Secs, so all level-ups arriving during this wait
        // feed into one popup.
        yield return wait;
        buttonClaimed1.interactable = true;
        buttonClaimed2.interactable = true;
        var currGoldGained = 0;
        var goldGainedNum = 0;
        // Totals are summed per type: rewards (Gold,100), (Dollar,5), (Gold,50) give
        // currGoldGained 150 and goldGainedNum 5. Other types are skipped here but are still paid
        // in OnGiftReceived.
        for (int i = 0; i < pairIntLongsAll.Count; i++)
        {
            if ((int) CalreVex.RewardItemType.Gold == pairIntLongsAll[i].Key)
                currGoldGained += (int) pairIntLongsAll[i].Value;
            if ((int) CalreVex.RewardItemType.Dollar == pairIntLongsAll[i].Key)
                goldGainedNum += (int) pairIntLongsAll[i].Value;
        }

        // Every slot is hidden first, so a type with a zero total stays hidden; lock_rewardObj is
        // walked with rewardObj.Length and must be at least as long.
        for (int i = 0; i < rewardObj.Length; i++)
        {
            rewardObj[i].SetActive(false);
            lock_rewardObj[i].SetActive(false);
        }
        if (currGoldGained > 0)
        {
            rewardImage[0].sprite =
                GameManager.Instance.SpriteCollection.GetRewardSprite(CalreVex.RewardItemType.Gold, 
                    CalreVex.BoosterGifType.None);
            valueReward[0].text = currGoldGained.ToString();
            rewardObj[0].SetActive(true);
            
            lock_rewardImage[0].sprite = GameManager.Instance.SpriteCollection.GetRewardSprite(CalreVex.RewardItemType.Gold, 
                CalreVex.BoosterGifType.None);
            lock_valueReward[0].text = currGoldGained.ToString();
            lock_rewardObj[0].SetActive(true);
        }

        if (goldGainedNum > 0)
        {
            rewardImage[1].sprite =
                GameManager.Instance.SpriteCollection.GetRewardSprite(CalreVex.RewardItemType.Dollar, 
                    CalreVex.BoosterGifType.None);
            valueReward[1].text = goldGainedNum.ToString();
            rewardObj[1].SetActive(true);
            
            lock_rewardImage[1].sprite = GameManager.Instance.SpriteCollection.GetRewardSprite(CalreVex.RewardItemType.Dollar, 
                CalreVex.BoosterGifType.None);
            lock_valueReward[1].text = goldGainedNum.ToString();
            lock_rewardObj[1].SetActive(true);
        }

        // The show itself is handed to the main menu queue. Inside the callback, the level-up
        // music plays with a callback that changes back to the main menu music, the side panels
        // and DontClickPanel are hidden, and decoration mode is left if it is on.
        Singleton<MainMenuUIController>.Instance.CheckAndShowPopupFromQueue(() =>
        {
            Singleton<SoundController>.Instance.PlayMusic(SoundType.LevelUp, 
                () => { Singleton<SoundController>.Instance.
                    ChangeBackgroundMusic(SoundType.MainMenuMusic, true); });
            Singleton<MainMenuUIController>.Instance.HideLeftRightBottomPanel();
            Singleton<MainMenuUIController>.Instance.DontClickPanel.Hide();
            UiElement.Show();
            if (SerializedSingleton<DecorationController>.Instance.IsDecorMode)
            {
                HideDecorModeAndShowScreenHome();
            }
        });
    }

    /// <summary>
    /// Tắt chế độ trang trí và hiện màn hình chính
    /// </summary>
    private void HideDecorModeAndShowScreenHome()
    {
        // IsDecorMode is cleared last, after the preview is cancelled and the home UI is restored.
        SerializedSingleton<DecorationController>.Instance.CancelPreviewSelectedSlot();
        Singleton<MainMenuUIController>.Instance.PlayerHudPanel.ShowHideAllTopBar(true);
        Singleton<MainMenuUIController>.Instance.DecorItemSelectionPanel.UIPanel.Hide();
        Singleton<MainMenuUIController>.Instance.ShowLeftRightBottomPanel();
        Singleton<MainMenuUIController>.Instance.BackToHomeModeUI.HideElement();
        SerializedSingleton<DecorationController>.Instance.IsDecorMode = false;
    }

    public void BtnOkClick()
    {
        // Claimed calls this straight after starting the effects, so the tutorial step and the
        // IsPlayerLevelChange reset happen on every claim.
        GameManager.Instance.PlayerProfile.TutorialProfile.DoTutorial();
        
        // When the room quest is finished, the side panels are not shown here; the camera's
        // change-room effect starts instead.
        if (!Singleton<MainMenuUIController>.Instance.QuestPanelUI.IsFinishRoomQuest)
            Singleton<MainMenuUIController>.Instance.ShowLeftRightBottomPanel();
        else
        {
            SerializedSingleton<DecorationController>.Instance.CameraController.StartChangeRoomEffect();
        }

        GameManager.Instance.PlayerProfile.IsPlayerLevelChange = false;

        UiElement.Hide();
    }

    public override void OnInAnimationStart()
    {
        // Only the lock panel gets the message. It is enabled at scale zero, and the first 0.3 s
        // tween from zero to zero only delays. It then scales to one while ShowText types the
        // localized text from zero visible characters.
        if (!isPanelDefault) { 
            msgCongfiguration.gameObject.SetActive(true);
            msgCongfiguration.gameObject.transform.localScale = Vector3.zero;
            msgCongfiguration.gameObject.transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.OutBack)
            .OnComplete(()=>
            {
                msgCongfiguration.gameObject.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
                textCongfiguration.text = Localization.Get("T_ON_D_2");
                textCongfiguration.maxVisibleCharacters = 0;
                StartCoroutine(ShowText(textCongfiguration));
            });
        }
        
        // The base handler runs after the message setup; then the character is shown and its Happy
        // trigger is fired.
        base.OnInAnimationStart();
        CharacterAnim.SetActive(true);
        AnimatorControll.SetTrigger(AnimatorParameters.Happy);
    }

    public override void OnOutAnimationStart()
    {
        // Do super first 
        base.OnOutAnimationStart();
    }

    public override void OnOutAnimationFinish()
    {
        // Do super first 
        base.OnOutAnimationFinish();
        // The character is hidden again after the base handler, the same state Start sets.
        CharacterAnim.SetActive(false);
    }
}
