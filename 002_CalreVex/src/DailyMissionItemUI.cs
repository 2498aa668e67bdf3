/*
 * Shows one daily mission row: the reward icon and amount, the mission icon, a localized
 * description, a progress bar and a claim button whose state follows the mission's status in the
 * player profile. SetInfo first promotes the mission from Lock to UnLock when the day's progress
 * meets its target, then builds the view. The mission's update listener re-runs SetInfo and
 * reports the new count of claimable missions through the callback. Claiming marks the mission
 * Done and plays a fly-in effect for each reward; the rewards are granted when an effect
 * completes.
 */
using DG.Tweening;
using ValtaRa.Utils;
using CalreVex;
using Polyglot;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DailyMissionItemUI : MonoBehaviour
{
    [SerializeField] private Image rewardIcon;
    [SerializeField] private TextMeshProUGUI rewardText;
    [SerializeField] private Image questIcon;
    [SerializeField] private LocalizedTextMeshProUGUI description;
    [SerializeField] private Slider progressBar;
    [SerializeField] private TextMeshProUGUI progressTxt;
    [SerializeField] private Button claimedButton;

    /// <summary>
    /// Mission shown by this row, kept so the update listener, the claim handler and OnDestroy can
    /// reach it.
    /// </summary>
    private DailyMissionBase dailyMission;
    /// <summary>
    /// Receives the number of missions currently in UnLock status, recomputed after each change.
    /// </summary>
    private Action<int> Callback;
    [SerializeField] private Transform rewardPos;
    /// <summary>
    /// Rewards of the last claim, held until a fly-in effect completes and OnReceived grants them,
    /// then replaced by an empty list.
    /// </summary>
    private List<PairIntLong> pairIntLongs;
    [SerializeField] private GameObject reward_panel;
    [SerializeField] private GameObject tick_image;
    [SerializeField] private GameObject fill_bar;
    [SerializeField] private Image bgImg;
    [SerializeField] private Sprite image_default;
    [SerializeField] private Sprite image_lock;
    [SerializeField] private GameObject text_done;
    public void SetInfo(DailyMissionBase _info, Action<int> _callback)
    {
        reward_panel.SetActive(true);
        tick_image.SetActive(false);
        // Runs before the status is read for the claim button, so a mission that has just reached
        // its target already shows as claimable in this same pass.
        SetStatus(_info.BaseInfo.Id, _info.CurrentValueInDay, _info.BaseInfo.Count);
        dailyMission = _info;
        Callback = _callback;
        bgImg.sprite = image_default;

        dailyMission.AddUpdateDailyMissionListener(UpdateDailyMission);

        progressBar.interactable = false;

        // Only the first reward entry is displayed: its key selects the sprite and its value
        // becomes the amount text.
        var reward = dailyMission.BaseInfo.Rewards[0];
        rewardIcon.sprite = GameManager.Instance.SpriteCollection.
            GetRewardSprite((RewardItemType)reward.Key, BoosterGifType.None);
        rewardText.text = reward.Value.ToString();

        int status = GameManager.Instance.PlayerProfile.DailyMissionProfile.DailyMissionsStatus[dailyMission.BaseInfo.Id];
        SetClaimButton(status, _callback);

        // A mission without parameters falls back to parameter 0 when its icon is chosen.
        int missionParam = dailyMission.BaseInfo.Param.Count > 0 ? dailyMission.BaseInfo.Param[0] : 0;
        questIcon.sprite = GameManager.Instance.SpriteCollection.
            GetDailyMissionSprite((DailyMissionType)dailyMission.BaseInfo.Type, (DailyMissionParamType)missionParam);
        description.Key = dailyMission.BaseInfo.Description;

        // The ratio is computed in double; for example, 3 of 5 done gives 0.6 and the text "3/5".
        // The fill object is hidden at zero progress.
        float progressBarVal = (float)(dailyMission.CurrentValueInDay * 1.0d / dailyMission.BaseInfo.Count);
        fill_bar.SetActive(progressBarVal > 0 ? true : false);
        progressBar.value = progressBarVal;
        progressTxt.text = $"{dailyMission.CurrentValueInDay}/{dailyMission.BaseInfo.Count}";
    }

    /// <summary>
    /// Registered as the mission's update listener: it rebuilds the row and then reports the new
    /// claimable count.
    /// </summary>
    private void UpdateDailyMission()
    {
        SetInfo(dailyMission, Callback);
        Callback(GetUnlockCount());
    }

    /// <summary>
    /// Scans every mission in the profile, not only this row's, so the count covers the whole list.
    /// </summary>
    private int GetUnlockCount()
    {
        int unLockCount = 0;
        for (int i = 0; i < GameManager.Instance.PlayerProfile.
                DailyMissionProfile.DailyMissionBaseList.Length; i++)
        {
            DailyMissionBase dailyReward = GameManager.Instance.PlayerProfile.DailyMissionProfile.DailyMissionBaseList[i];

            if (GameManager.Instance.PlayerProfile.DailyMissionProfile.DailyMissionsStatus[dailyReward.BaseInfo.Id] == (int)DailyMissionStatus.UnLock)
            {
                unLockCount++;
            }
        }
        return unLockCount;
    }

    private void SetClaimButton(int status, Action<int> _callback)
    {
        // Hidden first so that each status case decides visibility itself; a status outside the
        // three cases leaves the button hidden.
        claimedButton.gameObject.SetActive(false);
        switch (status)
        {
            case (int)DailyMissionStatus.Lock:
                claimedButton.interactable = false;
                bgImg.sprite = image_lock;
                text_done.SetActive(false);
                claimedButton.gameObject.SetActive(true);
                break;
            case (int)DailyMissionStatus.UnLock:
                claimedButton.gameObject.SetActive(true);
                bgImg.sprite = image_default;
                claimedButton.interactable = true;
                text_done.SetActive(false);
                // Cleared before adding because SetInfo can run many times on the same row, and
                // claim handlers would otherwise pile up.
                claimedButton.onClick.RemoveAllListeners();
                claimedButton.onClick.AddListener(() => OnGiftReceived(dailyMission, _callback));
                break;
            case (int)DailyMissionStatus.Done:
                reward_panel.SetActive(false);
                claimedButton.interactable = false;
                // Scaling to 1 over 0.8 seconds serves as the wait before the button is swapped
                // for the tick and the done text.
                claimedButton.transform.DOScale(1, 0.8f).OnComplete(() =>
                {
                    claimedButton.gameObject.SetActive(false);
                    tick_image.SetActive(true);
                    text_done.SetActive(true);
                });
                break;
        }
    }

    /// <summary>
    /// totalValue is today's progress and rewardValue the target count. Only a Lock mission is
    /// promoted, so a Done mission is never reverted; for example, 5 of 5 turns Lock into UnLock.
    /// </summary>
    private void SetStatus(int id, int totalValue, int rewardValue)
    {
        int status = GameManager.Instance.PlayerProfile.DailyMissionProfile.DailyMissionsStatus[id];

        if (totalValue >= rewardValue && status == (int)DailyMissionStatus.Lock)
        {
            GameManager.Instance.PlayerProfile.DailyMissionProfile.SetDailyMissionsStatus(id, (int)DailyMissionStatus.UnLock);
        }
    }

    private void OnGiftReceived(DailyMissionBase _info, Action<int> _callback)
    {
        // Disabled at once so that a second tap during the effect can't start another claim.
        claimedButton.interactable = false;
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.ComfirmPay);

        List<PairIntLong> reward = _info.BaseInfo.Rewards;
        pairIntLongs = reward;

        // Set to Done before SetInfo runs at the end, so the row redraws in its Done state.
        GameManager.Instance.PlayerProfile.DailyMissionProfile.SetDailyMissionsStatus(_info.BaseInfo.Id, (int)DailyMissionStatus.Done);

        GameManager.Instance.PlayerProfile.DailyMissionProfile.AddDailyMissionRewardComplete(1);

        // Plays one fly-in effect per reward entry; each completion invokes OnReceived.
        for (int i = 0; i < reward.Count; i++)
        {
            int rewardKey = reward[i].Key;
            Singleton<MainMenuUIController>.Instance.MoveRewardEffect.ShowEffectClaimReward(rewardPos.position,
                (RewardItemType)(byte)rewardKey,
                BoosterGifType.None,
                () => OnReceived());
        }
        _callback(GetUnlockCount());
        SetInfo(_info, _callback);

    }
    /// <summary>
    /// Grants every held reward whose amount is positive, with the amount narrowed to int, then
    /// clears the held list.
    /// </summary>
    private void OnReceived()
    {
        for (int i = 0; i < pairIntLongs.Count; i++)
        {
            int rewardKey = pairIntLongs[i].Key;
            long rewardValue = pairIntLongs[i].Value;
            if (rewardValue > 0)
            {
                GameManager.Instance.PlayerProfile.AddReward(pairIntLongs[i].Key, 0, (int)rewardValue);
                Singleton<MainMenuUIController>.Instance.MoveRewardEffect.OnReceivedRewardEffect((RewardItemType)(byte)rewardKey);
            }
        }

        Singleton<SoundController>.Instance.PlayOneShot(SoundType.GoldReceive);
        pairIntLongs = new List<PairIntLong>();
    }

    public void DoQuest(DailyMissionBase _info)
    {
        Singleton<MainMenuUIController>.Instance.QuestPanel.Hide(false);
    }

    /// <summary>
    /// Detaches the listener so the mission no longer calls back into a destroyed row.
    /// </summary>
    private void OnDestroy()
    {
        if (dailyMission != null)
        {
            dailyMission.RemoveAddUpdateDailyMissionListener();
        }
    }
}
