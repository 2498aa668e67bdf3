/*
 * Shows the opening of one claimed gift and then its reward rows. SetItemInfo fills the first rows
 * with each reward's sprite, amount and type and records how many there are. ActiveGiftAnim hides
 * every gift animation and plays only the one at the index. Any Spine event from a gift animation
 * reveals that many rows and, one second later, the continue button, and TapBackground returns to
 * the decor panel.
 */
using System.Collections;
using System.Collections.Generic;
using ValtaRa.Utils;
using CalreVex;
using Spine;
using Spine.Unity;
using UnityEngine;
using Event = Spine.Event;

public class RewardUI : MonoBehaviour
{
    [SerializeField] private SkeletonGraphic[] giftsOpenAnim;
    [SerializeField] private List<ItemRewardOnlineEvent> Items;
    [SerializeField] private GameObject btnContinue;

    /// <summary>
    /// Reward count from the last SetItemInfo call. At zero, the animation event reveals no rows.
    /// </summary>
    int totalGiftReward = 0;
    private void Start()
    {
        RegisterGiftEvent();
        foreach (var VARIABLE in Items)
        {
            VARIABLE.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Subscribed in Start, so every event from any gift animation triggers the reveal.
    /// </summary>
    private void RegisterGiftEvent()
    {
        foreach (var VARIABLE in giftsOpenAnim)
        {
            VARIABLE.AnimationState.Event += AnimationEventCallback;
        }
    }

    private void RemoveEvent()
    {
        foreach (var VARIABLE in giftsOpenAnim)
        {
            VARIABLE.AnimationState.Event -= AnimationEventCallback;
        }
    }

    private void AnimationEventCallback(TrackEntry trackentry, Event e)
    {
        ActiveGiftInfo(totalGiftReward);
    }
    private void ActiveGiftInfo(int numberItemActive)
    {
        for (int i = 0; i < numberItemActive; i++)
        {
            Items[i].gameObject.SetActive(true);
        }
        StartCoroutine(ActiveBtnContinue());
    }

    private void DisableGiftAnim()
    {
        foreach (var VARIABLE in giftsOpenAnim)
        {
            VARIABLE.gameObject.SetActive(false);
        }
        btnContinue.SetActive(false);
    }

    IEnumerator ActiveBtnContinue()
    {
        yield return WaitUtils.Wait1Sec;
        btnContinue.SetActive(true);
    }

    /// <summary>
    /// For an index outside the array, everything is hidden, including the continue button, and
    /// nothing is shown.
    /// </summary>
    public void ActiveGiftAnim(int index)
    {
        DisableGiftAnim();
        for (int i = 0; i < giftsOpenAnim.Length; i++)
        {
            if (i == index)
            {
                giftsOpenAnim[index].gameObject.SetActive(true);
                giftsOpenAnim[index].AnimationState.SetAnimation(0, AnimatorParameters.ExportGift, false);
                return;
            }
        }
    }

    public void TapBackground()
    {
        MainMenuUIController.Instance.HalloweenDecorUI.DecorPanel.SetActive(true);
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Items must have at least as many rows as there are rewards. Each key is narrowed to a byte
    /// and read as ShopItemType for both the sprite lookup and the row.
    /// </summary>
    public void SetItemInfo(List<PairIntLong> rewardList)
    {
        DisableGiftAnim();
        totalGiftReward = rewardList.Count;
        
        for (var index = 0; index < totalGiftReward; index++)
        {
            var temp = rewardList[index].Key;
            var value = (int)rewardList[index].Value;
            Sprite rwSprite = SerializedSingleton<GameManager>.Instance.SpriteCollection.GetGiftHalloweenSprite((ShopItemType)(byte)temp);
            Items[index].SetInfo2(rwSprite, value, (ShopItemType)(byte)temp);
        }
    }
}
