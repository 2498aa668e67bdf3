/*
 * Draws one day cell of the daily login grid from a gift info and its status. The cell shows a
 * localized day label, an "x{quantity}" value, a reward icon from the sprite collection, a
 * background chosen by the caller, a tick, and a label color for the status. A cell for a day at
 * or past the configured max day shows "{max day}+" and hides its reward details until that day is
 * received. A tap plays the click sound and hands this cell's gift info to the owner's callback.
 */
using System;
using CalreVex;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DailyGiftItemUI : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI labelTxt;
    [SerializeField] private TextMeshProUGUI giftValue;
    [SerializeField] private GameObject iconTick;
    [SerializeField] private Image iconReward;
    [SerializeField] private Image background;
    [SerializeField] private Button dailyItem;

    private DailyLoginGiftInfo giftInfo;
    private Color32 colorLock;
    /// <summary>
    /// These colors are set in Start and picked by status in SetInfo: one for Locked, one for
    /// Unlocked, one for Received.
    /// </summary>
    private Color32 colorUnLock;
    private Color32 colorReceived;

    private void Start()
    {
        colorLock = new Color32(141, 64, 118, 255);
        colorUnLock = new Color32(65, 115, 171, 255);
        colorReceived = new Color32(166, 194, 102, 255);
    }

    public void SetInfo(DailyLoginGiftInfo _giftInfo, DailyGiftStatus _status, Sprite bg, Action<DailyLoginGiftInfo> OnItemTap)
    {
        giftInfo = _giftInfo;
        string takeDay = Polyglot.Localization.Get("T_DL_D_1");
        labelTxt.text = string.Format(takeDay, this.giftInfo.Day);
        giftValue.text = string.Format("x{0}", this.giftInfo.Quantity);
        // The tick is shown for Unlocked and Received and hidden only for Locked.
        iconTick.gameObject.SetActive(_status != DailyGiftStatus.Locked);
        // Example with max day 7: a gift whose Day is 7 or more is labelled as day 7 with "+"
        // appended.
        if (giftInfo.Day >= SerializedSingleton<GameManager>.Instance.gameConfig.DailyLoginMaxDay)
        {
            string take = Polyglot.Localization.Get("T_DL_D_1");
            string day = string.Format(takeDay, SerializedSingleton<GameManager>.Instance.gameConfig.DailyLoginMaxDay);
            labelTxt.text = string.Format("{0}+", day);
            if (_status != DailyGiftStatus.Received)
            {
                giftValue.text = "?";
                iconTick.SetActive(false);
                giftValue.text = "";
                iconReward.gameObject.SetActive(false);
                giftValue.gameObject.SetActive(false);
            }
            else
            {
                iconReward.gameObject.SetActive(true);
                giftValue.gameObject.SetActive(true);
            }
        }
        // The same Param is cast to both a gift type and a booster type; the sprite collection
        // chooses which one matters for the item type.
        iconReward.sprite = SerializedSingleton<GameManager>.Instance.SpriteCollection.GetRewardDailySprite((RewardItemType)this.giftInfo.ItemType, (BoosterGifType)this.giftInfo.Param, (BoosterType)this.giftInfo.Param);
        background.sprite = bg;
        if (_status == DailyGiftStatus.Unlocked)
        {
            // A zero-length DOScale sets the scale at once. Because cells are filled again on
            // every refresh, each call must set the scale, either 1.5 for the claimable cell or 1
            // for the rest.
            iconTick.transform.DOScale(1.5f, 0f);
        }
        else
        {
            iconTick.transform.DOScale(1f, 0f);
        }
        switch (_status)
        {
            case DailyGiftStatus.Locked:
                labelTxt.color = colorLock;
                break;

            case DailyGiftStatus.Unlocked:
                labelTxt.color = colorUnLock;
                break;
            case DailyGiftStatus.Received:
                labelTxt.color = colorReceived;
                break;
        }


        // All listeners are cleared first so that repeated SetInfo calls do not pile up tap
        // handlers.
        dailyItem.onClick.RemoveAllListeners();
        dailyItem.onClick.AddListener(() =>
       {
           Singleton<SoundController>.Instance.PlayOneShot(SoundType.ButtonClick);
           OnItemTap(giftInfo);
       });
    }
}
