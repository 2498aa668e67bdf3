/*
 * Binds one achievement row: progress toward the current tier, that tier's rewards, a cup icon per
 * tier, and a claim button. UpdateUI first promotes reached tiers to claimable in the profile and
 * picks the tier to show with GetIndexCurrent. It then fills the visuals and registers
 * UpdateAchievement, so a progress change redraws the row and reports a fresh claimable count.
 * Claiming marks the tier received and saves it, then starts reward fly effects. OnReceived then
 * credits the rewards, notifies the parent list and redraws the row.
 */
using System.Collections.Generic;
using System.Linq;
using ValtaRa.Utils;
using CalreVex;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Polyglot;
using DoozyUI;
using System;

public class AchievementItemsUI : MonoBehaviour
{
    [SerializeField] Image iconAchievement;
    [SerializeField] Image[] iconGift;
    [SerializeField] TextMeshProUGUI[] textGift;
    [SerializeField] GameObject[] giftObj;

    [SerializeField] TextMeshProUGUI textName;
    [SerializeField] TextMeshProUGUI textDescription;

    [SerializeField] Slider sliderValues;
    [SerializeField] TMP_Text sliderText;

    [SerializeField] Image[] buttonCups;
    [SerializeField] Sprite[] imageCupsLocked;
    [SerializeField] Sprite[] imageCups;

    [SerializeField] Button claimedButton;
    [SerializeField] Sprite[] claimedSprite; //[0] = FULL[1] = NOT FULL

    [SerializeField] Transform rewardPos;

    [SerializeField] GameObject tick_image, text_done, fill_bar;

    /// <summary>
    /// The row's bound data and parent callback, kept so listener-driven and post-claim redraws can
    /// rerun UpdateUI.
    /// </summary>
    private AchievementBaseInfo achievementBaseInfo = null;
    private Action<int> CallbackReceived;
    /// <summary>
    /// Rewards of the tier being claimed, held between OnGiftReceived and the effect completion
    /// handled in OnReceived.
    /// </summary>
    private List<PairIntLong> pairIntLongsReward = null;

    /// <summary>
    /// Progress-change handler: redraws with the stored data, then passes the number of
    /// achievements that have a claimable tier to the parent.
    /// </summary>
    private void UpdateAchievement()
    {
        UpdateUI(achievementBaseInfo, CallbackReceived);

        int countReward = 0;

        for (int i = 0; i < GameManager.Instance.PlayerProfile.AchievementBaseInfoList.Length; i++)
        {
            var item = GameManager.Instance.PlayerProfile.AchievementBaseInfoList[i];

            var status = GameManager.Instance.PlayerProfile.AchievementStatus[item.BaseInfo.Id];

            if (status.Contains((byte)ReceivedGiftStatus.IsCanReceivedGift))
            {
                countReward++;
            }
        }
        CallbackReceived(countReward);
    }

    public void SetInfo(AchievementBaseInfo info, Action<int> _callback)
    {

        UpdateUI(info, _callback);
    }

    private void UpdateUI(AchievementBaseInfo info, Action<int> _callback)
    {
        // Runs before the status is read below, so newly reached thresholds already show as
        // claimable.
        SetStatus(info.BaseInfo.Count, info.CurrentValue, info.BaseInfo.Id);

        this.achievementBaseInfo = info;
        this.CallbackReceived = _callback;

        achievementBaseInfo.AddUpdateAchievementListener(UpdateAchievement);

        sliderValues.interactable = false;
        var status = GameManager.Instance.PlayerProfile.AchievementStatus[info.BaseInfo.Id];
        int currentIndex = GetIndexCurrent(status);

        ShowClaimButton(currentIndex, status, achievementBaseInfo.BaseInfo, achievementBaseInfo.CurrentValue, _callback);

        // Cups before the current tier, and any tier whose status byte is 2, use the unlocked
        // sprite; all others use the locked sprite. buttonCups, imageCups and imageCupsLocked must
        // be at least as long as status.
        for (int i = 0; i < status.Length; i++)
        {
            if (i < currentIndex)
            {
                buttonCups[i].sprite = imageCups[i];
            }
            else if (status[i] == 2)
            {
                buttonCups[i].sprite = imageCups[i];
            }
            else
            {
                buttonCups[i].sprite = imageCupsLocked[i];
            }
        }

        // Rewards is indexed by tier, so it needs an entry for every index GetIndexCurrent can
        // return.
        var _reward = achievementBaseInfo.BaseInfo.Rewards[currentIndex];

        for (int i = 0; i < giftObj.Length; i++)
        {
            giftObj[i].SetActive(false);
        }
        for (int i = 0; i < _reward.Count; i++)
        {
            var k = i;
            // A lone PremiumBox reward is shown in slot 1 instead of slot 0. For example, rewards
            // [PremiumBox x1] activate giftObj[1] only.
            if (_reward[i].Key == (int)RewardItemType.PremiumBox && _reward.Count == 1)
            {
                k = 1;
            }
            textGift[k].text = _reward[i].Value.ToString();
            iconGift[k].sprite = GameManager.Instance.SpriteCollection.GetRewardSprite((RewardItemType)(byte)_reward[i].Key, BoosterGifType.None);
            giftObj[k].SetActive(true);
            claimedButton.gameObject.SetActive(true);
        }

        // When the last tier's status byte is 2, the gift slots and claim button are hidden and
        // the done tick and text are shown.
        if (currentIndex >= status.Length - 1 && status[currentIndex] == 2)
        {
            for (int i = 0; i < giftObj.Length; i++)
            {
                giftObj[i].gameObject.SetActive(false);
            }

            tick_image.SetActive(true);
            text_done.SetActive(true);
            claimedButton.gameObject.SetActive(false);
        }

        sliderText.text = $"{achievementBaseInfo.CurrentValue}/{achievementBaseInfo.BaseInfo.Count[currentIndex]}";

        // Progress toward the shown tier's threshold, computed in double precision. For example,
        // 30 of 50 gives 0.6. The fill bar object is hidden at 0.
        float percent = (float)(achievementBaseInfo.CurrentValue * 1.0 / achievementBaseInfo.BaseInfo.Count[currentIndex]); ;

        fill_bar.SetActive(percent > 0 ? true : false);
        sliderValues.value = percent;

        // Falls back to 0 for the icon lookup when the achievement has no params.
        var param = achievementBaseInfo.BaseInfo.Param.Count > 0 ? achievementBaseInfo.BaseInfo.Param[0] : 0;

        iconAchievement.sprite = GameManager.Instance.SpriteCollection.GetAchievementSprite((AchievementType)(byte)achievementBaseInfo.BaseInfo.Type, (AchievementParamType)(byte)param);

        textName.text = Localization.Get(achievementBaseInfo.BaseInfo.Name);

        string text = Localization.Get(achievementBaseInfo.BaseInfo.Description);

        // The shown tier's threshold fills placeholder {0} of the localized description.
        textDescription.text = string.Format(text, achievementBaseInfo.BaseInfo.Count[currentIndex]);
    }

    /// <summary>
    /// Promotes each tier whose threshold _reward[i] the current value has reached from
    /// IsCanNotReceivedGift to IsCanReceivedGift, then writes the array back. For example,
    /// thresholds [10, 50, 100] with value 60 promote tiers 0 and 1. Tiers already received keep
    /// their state.
    /// </summary>
    private void SetStatus(List<int> _reward, int _countValue, int id)
    {
        var status = GameManager.Instance.PlayerProfile.AchievementStatus[id];

        for (int i = 0; i < _reward.Count; i++)
        {
            if (_countValue >= _reward[i] && status[i] == (int)ReceivedGiftStatus.IsCanNotReceivedGift)
            {
                status[i] = (int)ReceivedGiftStatus.IsCanReceivedGift;
            }
        }

        GameManager.Instance.PlayerProfile.SetAchievementStatus(id, status);
    }

    /// <summary>
    /// Returns the first claimable tier; otherwise the tier after the last received one, capped at
    /// the last index. Examples: [Received, Received, CanNot] gives 2; [Received, CanReceive,
    /// CanNot] stops at 1; three Received gives 2.
    /// </summary>
    private int GetIndexCurrent(byte[] status)
    {
        int currentIndex = 0;
        for (int j = 0; j < status.Length; j++)
        {
            if (status[j] == (int)ReceivedGiftStatus.IsReceivedGift)
            {
                currentIndex = currentIndex < status.Length - 1 ? j + 1 : j;
            }
            if (status[j] == (int)ReceivedGiftStatus.IsCanReceivedGift)
            {
                currentIndex = j;
                break;
            }
        }
        return currentIndex;
    }

    /// <summary>
    /// Resets the button to non-interactable with claimedSprite[1] and hides the done markers. Only
    /// a claimable current tier makes it interactable, with claimedSprite[0] and a click handler.
    /// </summary>
    private void ShowClaimButton(int currentIndex, byte[] status, AchievementInfo info, int _totalValue, Action<int> _callback)
    {
        claimedButton.gameObject.SetActive(true);

        claimedButton.interactable = false;
        claimedButton.image.sprite = claimedSprite[1];

        tick_image.SetActive(false);
        text_done.SetActive(false);

        switch (status[currentIndex])
        {
            case (int)ReceivedGiftStatus.IsCanReceivedGift:
                claimedButton.interactable = true;
                claimedButton.image.sprite = claimedSprite[0];
                // Clearing earlier listeners means a click runs only this row's current claim
                // handler, even after the row is rebound.
                claimedButton.onClick.RemoveAllListeners();
                // The lambda captures currentIndex and this same status array, so OnGiftReceived
                // edits that array in place.
                claimedButton.onClick.AddListener(() =>
                {
                    Singleton<SoundController>.Instance.PlayOneShot(SoundType.ComfirmPay);
                    OnGiftReceived(currentIndex, status, info, _callback);
                });
                break;
            //UNLOCKED
            case (int)ReceivedGiftStatus.IsReceivedGift:
                if (currentIndex < status.Length)
                {
                    buttonCups[currentIndex].sprite = imageCups[currentIndex];
                }
                break;
        }
    }

    /// <summary>
    /// The tier is marked received and saved before any effect runs, and the button is disabled so
    /// this row takes no second click for the tier.
    /// </summary>
    private void OnGiftReceived(int index, byte[] status, AchievementInfo info, Action<int> callback)
    {
        pairIntLongsReward = new List<PairIntLong>();
        status[index] = (int)ReceivedGiftStatus.IsReceivedGift;

        GameManager.Instance.PlayerProfile.SetAchievementStatus(info.Id, status);
        claimedButton.interactable = false;

        var rewards = info.Rewards[index];
        // This replaces the new list from the line above with the tier's own reward list, which
        // OnReceived reads later.
        pairIntLongsReward = rewards;
        for (int i = 0; i < rewards.Count; i++)
        {

            int key = rewards[i].Key;
            // Zero-value rewards get no effect. Each positive reward starts its own effect, with
            // OnReceived as its completion.
            if (pairIntLongsReward[i].Value > 0L)
            {

                MainMenuUIController.Instance.MoveRewardEffect.ShowEffectClaimReward(rewardPos.position, (RewardItemType)(byte)key, BoosterGifType.None, OnReceived);
            }
        }
        TrackingManager.UnityTracking.TrackEvent(TrackingEvent.Achievement_Reward, TrackingParameter.Achievement_Type, ((AchievementType)(byte)info.Type).ToString(), TrackingParameter.Achievement_Level, index.ToString());
    }

    /// <summary>
    /// Each call credits every positive entry of pairIntLongsReward, then swaps in an empty list. A
    /// later call in the same claim therefore credits nothing, but it still notifies the parent and
    /// redraws.
    /// </summary>
    private void OnReceived()
    {
        for (int i = 0; i < pairIntLongsReward.Count; i++)
        {

            int key = pairIntLongsReward[i].Key;
            long value = pairIntLongsReward[i].Value;

            if (value > 0L)
            {
                GameManager.Instance.PlayerProfile.AddReward(key, 0, (int)value);
                Singleton<MainMenuUIController>.Instance.MoveRewardEffect.OnReceivedRewardEffect((RewardItemType)(byte)key);
            }
        }
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.GoldReceive);

        pairIntLongsReward = new List<PairIntLong>();

        // The parent list's callback ignores -1 and recounts claimable rewards itself.
        CallbackReceived(-1);
        UpdateUI(achievementBaseInfo, CallbackReceived);
    }

    /// <summary>
    /// Unhooks from the achievement data so it no longer calls back into this destroyed row.
    /// </summary>
    private void OnDestroy()
    {
        if (achievementBaseInfo != null)
        {
            achievementBaseInfo.RemoveAddUpdateAchievementListener();
        }
    }
}
