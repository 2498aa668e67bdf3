/*
 * Shows the win-series event reward after a victory. CheckAnimationActive resets the popup,
 * decides from the player profile whether a milestone was reached, and if so queues the popup.
 * When shown, CoSetAnimation plays the cat animation, reveals the milestone's reward items, and
 * enables the continue button. GoToHome then hides the popup and starts each reward item's fly-out
 * effect. Rewards is only filled once CoSetItemReward has run, so GoToHome depends on the reveal
 * sequence having reached that point.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using ValtaRa.Utils;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Spine.Unity;
public class RewardWinSeriesUI : BaseUI
{
   
    [SerializeField]
    private SkeletonGraphic catAnimEvent;

    [SerializeField]
    private Transform contentItemReward;
    [SerializeField]
    private GameObject itemGift;
    [SerializeField]
    private List<ItemRewardOnlineEvent> rewardItemUIList;
    [SerializeField]
    private List<GameObject> listItemTrans;
    [SerializeField]
    private Sprite[] congratulationsSprite;
    [SerializeField] private Image imgCongratulation;
    [SerializeField] private GameObject tapToContinue;
    [SerializeField] private GameObject txtInfo;
    [SerializeField] private Button btnTapContinue;

    /// <summary>
    /// Spine animation names played in order by CoSetAnimation.
    /// </summary>
    private string StartAnim ="start";
    private string Idle = "idle";
    private string Open = "open";
    /// <summary>
    /// One-based milestone index; CoSetItemReward reads the milestone at winSeriesEventNumber - 1.
    /// </summary>
    private int winSeriesEventNumber;
    
    private List<PairIntLong> Rewards;
    
    private void Start()
    {
        btnTapContinue.interactable = false;
    }

    /// <summary>
    /// Returns whether the popup will be shown, and resets its visuals first: the texts and image
    /// are hidden at zero scale, and the endless tap-to-continue pulse is set up.
    /// </summary>
    public bool CheckAnimationActive ()
    {
        tapToContinue.transform.DOScale(1.1f, 1.5f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
        tapToContinue.gameObject.SetActive(false);
        txtInfo.gameObject.SetActive(false);
        imgCongratulation.enabled = false;
        txtInfo.transform.localScale = imgCongratulation.transform.localScale = Vector3Utils.Zero;

        for (int i = 0; i < listItemTrans.Count; i++)
        {
            listItemTrans[i].SetActive(false);
        }

        winSeriesEventNumber = GameManager.Instance.PlayerProfile.WinSeriesEventProfile.NumberWinSeriesBattle;
        // Past the last configured milestone, the event is marked finished and the index falls
        // back to the configured finish milestone.
        if (winSeriesEventNumber >= GameManager.Instance.winSeriesEventInfoData.winSeriesEventInfos.Count)
        {
            GameManager.Instance.PlayerProfile.WinSeriesEventProfile.WinSeriesEventIsFinish = true;
            winSeriesEventNumber = GameManager.Instance.gameConfig.finishMilestoneWinSeriesEvent;
        }

        // Shown only while the event runs, a milestone above 0 is reached, and the last match was
        // won.
        bool isActive = GameManager.Instance.PlayerProfile.WinSeriesEventProfile.WinSeriesEventIsRunning && winSeriesEventNumber >
                        0 && GameManager.Instance.PlayerProfile.IsVictory;

        if (isActive)
        {
            MainMenuUIController.Instance.CheckAndShowPopupFromQueue(() =>
            {
                uIElement.Show(true);
                catAnimEvent.enabled = true;
                // The cat's Spine skin is named after the milestone number, for example "3", and
                // Initialize(true) rebuilds the skeleton with that skin.
                catAnimEvent.initialSkinName = winSeriesEventNumber.ToString();
                catAnimEvent.Initialize(true);
                SetAnimationWinSeriesEvent();
                SetCongratulation();
            });
        }
        return isActive;
    }

    IEnumerator CoSetItemReward()
    {
        Rewards = GameManager.Instance.winSeriesEventInfoData.winSeriesEventInfos[winSeriesEventNumber - 1].Rewards;
        // Items are shown only when there are enough UI slots for every reward. Otherwise none are
        // filled, though the coroutine still waits 0.5s.
        if (rewardItemUIList.Count >= Rewards.Count)
        {
            for (int i = 0; i < Rewards.Count; i++)
            {
                rewardItemUIList[i].transform.localScale = Vector3Utils.Zero;
                rewardItemUIList[i].gameObject.SetActive(true);
                rewardItemUIList[i].transform.DOScale(Vector3Utils.One, 0.3f).SetEase(Ease.OutCubic);
                // Each reward pair passes its Value, cast from long to int, as the amount and its
                // Key as the item type.
                rewardItemUIList[i].SetInfo((int)Rewards[i].Value,Rewards[i].Key);
            }
        }

        yield return WaitUtils.Wait0p5Sec;
    }

    private void SetCongratulation()
    {
        var indexRandom = Random.Range(0, congratulationsSprite.Length);
        imgCongratulation.sprite = congratulationsSprite[indexRandom];
    }
    
    void SetItemReward()
    {
        StartCoroutine(CoSetItemReward());
    }

    public void SetAnimationWinSeriesEvent()
    {
        StartCoroutine(CoSetAnimation());
    }

    /// <summary>
    /// Hides the popup and hides the first Rewards.Count items, then starts their fly-out effects.
    /// </summary>
    public void GoToHome()
    {
        uIElement.Hide();
        for (int i = 0; i < Rewards.Count; i++)
        {
            rewardItemUIList[i].gameObject.SetActive(false);
        }

        CoGoToBattle();
    }

    void CoGoToBattle()
    {
        for (int i = 0; i < Rewards.Count; i++)
        {
            StartCoroutine(rewardItemUIList[i].MovePreBattleFx());
        }
    }

    /// <summary>
    /// Timed reveal. It waits 0.5s, plays start and one frame later open, waits 1.8s, then loops
    /// idle. It pops in the rewards and waits 0.5s, scales in the congratulation image, then after
    /// 0.4s the info text, and after 0.2s enables continue.
    /// </summary>
    IEnumerator CoSetAnimation()
    {
        yield return WaitUtils.Wait0p5Sec;
        catAnimEvent.AnimationState.SetAnimation(0, StartAnim, false);
        yield return WaitUtils.WaitForFrame;
        catAnimEvent.AnimationState.SetAnimation(0, Open, false);
        yield return WaitUtils.Wait1p8Sec;
        catAnimEvent.AnimationState.SetAnimation(0, Idle, true);
        yield return CoSetItemReward();
        imgCongratulation.enabled = true;
        imgCongratulation.transform.DOScale(Vector3Utils.OneP3, 0.3f).SetEase(Ease.OutCubic);
        yield return WaitUtils.Wait0p4Sec;
        txtInfo.SetActive(true);
        txtInfo.transform.DOScale(Vector3Utils.One, 0.2f).SetEase(Ease.OutCubic);
        yield return WaitUtils.Wait0p2Sec;
        tapToContinue.SetActive(true);
        btnTapContinue.interactable = true;
    }
}
