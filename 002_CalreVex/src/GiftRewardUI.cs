/*
 * Draws progress toward the last milestone of the decor event data as a slider, places one gift
 * animation per milestone along it, and grants each milestone's rewards once. A gift counts as
 * claimed when the PlayerPrefs int under HALLOWEEN_REWARD_INDEX plus its index is nonzero, and
 * enabling the object shows those gifts as opened. OnChangeProgress reads the saved progress and
 * tweens the slider. When the tween ends, it takes the first reached but unclaimed milestone, adds
 * its rewards to the profile, fills RewardUI and calls TapGift, which stores the claim and
 * switches HalloweenDecorUI to its reward panel.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using ValtaRa.Utils;
using CalreVex;
using QuickEngine.Extensions;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
public class GiftRewardUI : MonoBehaviour
{
    /// <summary>
    /// Gift animations by milestone index. The same index selects the tap button and the claim key,
    /// and decorEventInfos needs at least this many entries.
    /// </summary>
    [SerializeField] private SkeletonGraphic[] giftsAnim;
    [SerializeField] private RectTransform giftProgressHeight;
    [SerializeField] private Button[] btnTapGift;
    [SerializeField] private Slider progressEvent;
    /// <summary>
    /// Latest progress value, refreshed from the profile in OnChangeProgress and by progress
    /// events, and read when the tween completes.
    /// </summary>
    int halloweenCoinProgress;
    /// <summary>
    /// Milestone of the last decor event entry, used as the denominator so the slider runs from 0
    /// to 1.
    /// </summary>
    int totalCoinRequire;

    private void OnEnable()
    {
        EventManager.Instance.AddListener<HalloweenSilverProgressChange>(HalloweenSilverProgressCalback);
        SetGiftOpen();
    }

    private void OnDisable()
    {
        EventManager.Instance.RemoveListener<HalloweenSilverProgressChange>(HalloweenSilverProgressCalback);
    }

    private void Start()
    {
        DisiableBtnGift();
        SetGiftPosition();
    }

    private void DisiableBtnGift()
    {
        foreach (var button in btnTapGift)
        {
            button.gameObject.SetActive(false);
        }
    }

    private void SetProgressInit()
    {
        halloweenCoinProgress = SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorHalloweenEventProfile.HalloweenSilverProgress;
        var decorEventInfos = SerializedSingleton<GameManager>.Instance.DecorEventInfoData.decorEventInfos;
        totalCoinRequire = decorEventInfos[decorEventInfos.Count - 1].Milestone;
        progressEvent.value = (float)halloweenCoinProgress / totalCoinRequire;
        
    }
    
    private void HalloweenSilverProgressCalback(HalloweenSilverProgressChange e)
    {
        halloweenCoinProgress = e.SilverProgress;
    }

    /// <summary>
    /// Returns while the object is inactive, because a coroutine can't be started on an inactive
    /// object. Otherwise the target is progress over the last milestone, so 250 of 500 gives 0.5.
    /// </summary>
    public void OnChangeProgress()
    {
        if (!this.gameObject.activeSelf)
        {
            return;
        }
        halloweenCoinProgress = SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorHalloweenEventProfile.HalloweenSilverProgress;
        var decorEventInfos = SerializedSingleton<GameManager>.Instance.DecorEventInfoData.decorEventInfos;
        totalCoinRequire = decorEventInfos[decorEventInfos.Count - 1].Milestone;
    
        StartCoroutine(CoProgressEventChange((float)halloweenCoinProgress / totalCoinRequire));
    }

    /// <summary>
    /// Places each gift 35 units down, at the same fraction of the bar's width as its milestone is
    /// of the last one. For a 600-wide bar and milestones 100, 300 and 500, the x positions are
    /// 120, 360 and 600.
    /// </summary>
    private void SetGiftPosition()
    {
        var data = SerializedSingleton<GameManager>.Instance.DecorEventInfoData;
        float width = giftProgressHeight.GetWidth();
        float yValue = -35f;
        for (var i = 0; i < giftsAnim.Length; i++)
        {
            float xValue = data.decorEventInfos[i].Milestone * width /
                           (float)data.decorEventInfos[data.decorEventInfos.Count - 1].Milestone;

            giftsAnim[i].GetComponent<RectTransform>().anchoredPosition = new Vector3(xValue, yValue, 0);
        }
    }

    /// <summary>
    /// Shows each gift whose claim flag is set as opened, with its button hidden. Once every gift
    /// is claimed, the slider is forced full whatever the saved progress.
    /// </summary>
    private void SetGiftOpen()
    {
        int CountGiftReceived = 0;
        for (int i = 0; i < giftsAnim.Length; i++)
        {
            if (PlayerPrefs.GetInt(PlayerPrefParams.HALLOWEEN_REWARD_INDEX + i) != 0)
            {
                giftsAnim[i].AnimationState.SetAnimation(0, AnimatorParameters.ExportGift, false);
                btnTapGift[i].gameObject.SetActive(false);
                CountGiftReceived++;
            }
            
        }

        if (CountGiftReceived >= giftsAnim.Length)
        {
            progressEvent.value = 1.0f;
        }
    }
    /// <summary>
    /// The flag is set to 1 before the panels switch, so a repeat call for the same index does
    /// nothing. RewardUI then plays the opening for this index.
    /// </summary>
    public void TapGift(int index)
    {
        if (PlayerPrefs.GetInt(PlayerPrefParams.HALLOWEEN_REWARD_INDEX + index) != 1)
        {
            PlayerPrefs.SetInt(PlayerPrefParams.HALLOWEEN_REWARD_INDEX + index, 1);
            Singleton<MainMenuUIController>.Instance.HalloweenDecorUI.DecorPanel.SetActive(false);
            Singleton<MainMenuUIController>.Instance.HalloweenDecorUI.RewardPanel.SetActive(true);
            Singleton<MainMenuUIController>.Instance.HalloweenDecorUI.RewardUI.ActiveGiftAnim(index);
        }
        
    }
    
    public void SetGiftAnim(int index)
    {
        giftsAnim[index].AnimationState.SetAnimation(0, AnimatorParameters.ExportGift, false);
        btnTapGift[index].gameObject.SetActive(false);
    }
    /// <summary>
    /// After the end of the frame, a slider below the target is tweened up over one second. A
    /// slider at or above the target is set straight to progress over the last milestone, so a
    /// lower value applies without animation.
    /// </summary>
    private IEnumerator CoProgressEventChange(float value)
    {
        yield return new WaitForEndOfFrame();
        
        if (progressEvent.value < value)
        {
            DOTween.To(() => progressEvent.value, x =>   progressEvent.value = x, value, 1.0f).OnComplete(() =>
            {
                // Because of the break, only the first milestone that is reached and still has a
                // zero flag is granted per tween, and later ones wait for another call. Rewards
                // and SetItemInfo run before TapGift, so RewardUI already holds the reward count
                // when the opening animation plays.
                var il = SerializedSingleton<GameManager>.Instance.DecorEventInfoData.decorEventInfos;
                for (int index = 0; index < il.Count; index++)
                {
                    if (halloweenCoinProgress >= il[index].Milestone && PlayerPrefs.GetInt(PlayerPrefParams.HALLOWEEN_REWARD_INDEX + index) == 0)
                    {
                        giftsAnim[index].AnimationState.SetAnimation(index, AnimatorParameters.ExportGift, false);
                        var rewardList = il[index].Rewards;
                        SerReward(rewardList);
                        Singleton<MainMenuUIController>.Instance.HalloweenDecorUI.RewardUI.SetItemInfo(rewardList);
                        
                        TapGift(index);
                        break;
                    }
                }

            });
        }
        else
        {
            progressEvent.value = (float)halloweenCoinProgress / totalCoinRequire;
        }
      
     
    }
    
    /// <summary>
    /// Adds each reward pair to the profile. The key is narrowed to a byte and read as
    /// ShopItemType, the value is cast to int, and types without a case are skipped.
    /// </summary>
    private void SerReward(List<PairIntLong> Rewards)
    {
        for (int i = 0; i < Rewards.Count; i++)
        {
            var value = (int)Rewards[i].Value;
            switch (((ShopItemType)(byte)Rewards[i].Key))
            {
                case ShopItemType.Dollar:
                    SerializedSingleton<GameManager>.Instance.PlayerProfile.AddDollar(value);
                    break;
                case ShopItemType.Hammer:
                    SerializedSingleton<GameManager>.Instance.PlayerProfile.AddBooster(BoosterType.ClearOneBlock, value);
                    break;
                case ShopItemType.Rainbow:
                    SerializedSingleton<GameManager>.Instance.PlayerProfile.AddBoosterGift(BoosterGifType.RainbowBall, value);
                    break;
                case ShopItemType.TwoBomb:
                    SerializedSingleton<GameManager>.Instance.PlayerProfile.AddBoosterGift(BoosterGifType.TwoBomb, value);
                    break;
                case ShopItemType.RainbowBomb:
                    SerializedSingleton<GameManager>.Instance.PlayerProfile.AddBoosterGift(BoosterGifType.RainbowBallBomb, value);
                    break;
                case ShopItemType.FreeSwitch:
                    SerializedSingleton<GameManager>.Instance.PlayerProfile.AddBooster(BoosterType.FreeSwitch, value);
                    break;
                case ShopItemType.Cleaner:
                    SerializedSingleton<GameManager>.Instance.PlayerProfile.AddBooster(BoosterType.OneCrossBreakChip, value);
                    break;
                case ShopItemType.Gold:
                    SerializedSingleton<GameManager>.Instance.PlayerProfile.AddGold(value);
                    break;    
                case ShopItemType.Decor:
                    AddDecorReward(value);
                    break;

            }

        }
    }

    /// <summary>
    /// Sets the item's remaining quantity to 1 in the general decor dictionary and saves it with
    /// ObscuredPrefs under a key built from DECOR_ITEM_REMAINING and the id. The id must already be
    /// a key there.
    /// </summary>
    private void AddDecorReward(int decorId)
    {
        SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.DecorItemDict[decorId].RemainingQuantity = 1;
        ObscuredPrefs.SetInt(SerializedSingleton<GameManager>.Instance.PlayerProfile.GetPlayerPrefKey(
            new[] { PlayerPrefParams.DECOR_ITEM_REMAINING, decorId.ToString() }), SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.DecorItemDict[decorId].RemainingQuantity);
    }
}
