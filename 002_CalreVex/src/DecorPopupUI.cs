/*
 * A popup that points the player at a decoration, showing its icon, its name and its VIP guest,
 * along with either a Yes button or a watch-video button depending on the video type. ShowInfo
 * fills the view, then hands the actual showing to the main menu's popup queue, which also moves
 * the camera to the decoration's room. Rewarded-ad events are subscribed while the popup animates
 * in and removed when it animates out. Yes, close and a completed ad each hide the popup and place
 * the pointer hand on the decoration's first slot.
 */
using DG.Tweening;
using CalreVex;
using Polyglot;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DecorPopupUI : BaseUI
{
    [SerializeField] private TextMeshProUGUI txtDecorName;
    [SerializeField] private TextMeshProUGUI txtNumberVipGuest;
    [SerializeField] private TextMeshProUGUI txtTitle;
    [SerializeField] private TextMeshProUGUI txtTip;
    [SerializeField] private Image imgDecor;
    [SerializeField] private Image imgVipGuest;
    [SerializeField] private GameObject btnWatchVideo;
    [SerializeField] private GameObject btnYes;

    /// <summary>
    /// The decoration last passed to ShowInfo; FocusDecor reads it, so ShowInfo must run before any
    /// button or ad handler.
    /// </summary>
    private PlayerDecorItem playerDecorItem;
    /// <summary>
    /// Localization keys for the tip and title texts, chosen in SetActiveButton.
    /// </summary>
    string watchVideoKeyTip = "T_VD_D_0";
    string notEnoughtVideoKeyTip = "T_VD_D_0";
    string titleKeyEnoughVideo = "T_VD_D_1";
    string titleKeyNotEnougtVideo = "T_VD_D_2";
    public override void OnInAnimationStart()
    {
        base.OnInAnimationStart();
        Debug.Log("DecorPopup OnInAnimationStart");
        // Subscribed here and removed in OnOutAnimationStart, so ad results reach this popup only
        // between the start of its in and out animations.
        EasyMobile.Advertising.RewardedAdSkipped += OnRewardedAdSkipped;
        EasyMobile.Advertising.RewardedAdCompleted += OnRewardedAdCompleted;
    }
    public override void OnOutAnimationStart()
    {
        base.OnOutAnimationStart();
        Debug.Log("DecorPopup OnOutAnimationStart");
        EasyMobile.Advertising.RewardedAdSkipped -= OnRewardedAdSkipped;
        EasyMobile.Advertising.RewardedAdCompleted -= OnRewardedAdCompleted;
    }

    /// <summary>
    /// Adds one to each of three profile video counters, shows the pointer hand, logs the
    /// completion with its ad network, then hides the popup.
    /// </summary>
    private void OnRewardedAdCompleted(EasyMobile.RewardedAdNetwork arg1, EasyMobile.AdPlacement arg2)
    {
        Debug.Log("DecorPopup OnRewardedAdCompleted");
        GameManager.Instance.PlayerProfile.AddWatchedVideos(1);
        GameManager.Instance.PlayerProfile.AddVideoCountIn5Match(1);

        GameManager.Instance.PlayerProfile.AddStackVideoInDay(1);
        FocusDecor();

        TrackingManager.TrackEvent(TrackingEvent.Video_Ads_Completed,
            TrackingParameter.Ads_Network, arg1.ToString(),
            TrackingParameter.Ads_Place, TrackingParameter.One_More_Video);

        uIElement.Hide();
    }

    private void OnRewardedAdSkipped(EasyMobile.RewardedAdNetwork arg1, EasyMobile.AdPlacement arg2)
    {
        Debug.Log("DecorPopup OnRewardedAdSkipped");
        TrackingManager.TrackEvent(TrackingEvent.Video_Ads_Skipped, TrackingParameter.Ads_Network, arg1.ToString(),
            TrackingParameter.Ads_Place, TrackingParameter.One_More_Video);

        uIElement.Hide();
    }

    public void ShowInfo(PlayerDecorItem decorItem, VideoType videoType)
    {
        SetActiveButton(videoType);
        playerDecorItem = decorItem;
        imgDecor.sprite = decorItem.BaseInfo.Icon;
        foreach (var guesst in decorItem.BaseInfo.Guests)
        {
            // Guest keys are 1-based, so key 1 reads guestInfos[0]. Only VIP guests set the image
            // and count; with several VIP guests, the last one in the list is shown.
            var guestInfo = GameManager.Instance.GuestData.guestInfos[guesst.Key - 1];
            if (guestInfo.Type == (int)GuestType.VIP)
            {
                imgVipGuest.sprite = guestInfo.Image;
                txtNumberVipGuest.text = guesst.Value.ToString();
            }
        }
        // The popup is shown from a callback run by the main menu's queue, so the click counter
        // reset, the name text and the camera move all wait until that callback runs.
        Singleton<MainMenuUIController>.Instance.CheckAndShowPopupFromQueue(() =>
        {
            GameManager.Instance.PlayerProfile.CloseDecorVideoClickCount = 0;
            uIElement.Show();
            txtDecorName.text = Localization.Get(decorItem.BaseInfo.Name);
            Vector3 decorPos = DecorationController.Instance.RoomDict[decorItem.BaseInfo.RequiredUnlockRoom].transform.position;
            DecorationController.Instance.CameraController.FocusOn(decorPos);
        });
    }

    public void ClickBtnWathVideo()
    {
        // In the Windows editor no ad is played: the completion handler runs at once, and it also
        // hides the popup.
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            OnRewardedAdCompleted(EasyMobile.RewardedAdNetwork.AdMob, EasyMobile.AdPlacement.Default);
        }
        else
        {
            EasyMobile.Advertising.ShowRewardedAd();
        }
        // These flags are set right after the ad request, without waiting for its result.
        GameManager.Instance.PlayerProfile.IsWatchDecorVideoClick = true;
        GameManager.Instance.PlayerProfile.CloseDecorVideoClickCount = 0;
        FocusDecor();
    }
    public void ClickBtnYes()
    {
        uIElement.Hide();
        FocusDecor();
        GameManager.Instance.PlayerProfile.IsWatchDecorVideoClick = true;
        GameManager.Instance.PlayerProfile.CloseDecorVideoClickCount = 0;
    }
    public void ClickBtnClose()
    {
        // Counts consecutive closes; Yes, watch-video and each queued show reset it to zero.
        GameManager.Instance.PlayerProfile.CloseDecorVideoClickCount++;
        GameManager.Instance.PlayerProfile.IsWatchDecorVideoClick = false;
        uIElement.Hide();
        FocusDecor();
    }
    private void FocusDecor()
    {
        int roomIndex = playerDecorItem.BaseInfo.RequiredUnlockRoom;
        // Does nothing when the decoration has no slots; otherwise the hand is placed at the first
        // slot, using that slot's sprite height.
        if (playerDecorItem.BaseInfo.RoomDecorSlots != null && playerDecorItem.BaseInfo.RoomDecorSlots.Count > 0)
        {
            Vector3 decorPos = DecorationController.Instance.RoomDict[roomIndex].DecorSlotDict[playerDecorItem.BaseInfo.RoomDecorSlots[0]].transform.position;
            float heightDecor = DecorationController.Instance.RoomDict[roomIndex].DecorSlotDict[playerDecorItem.BaseInfo.RoomDecorSlots[0]].SpriteRender.size.y;
            DecorationController.Instance.PointerHandDecor.Show(decorPos, heightDecor);
        }
    }

    /// <summary>
    /// Any VideoType other than these two cases leaves the buttons and texts as they were.
    /// </summary>
    private void SetActiveButton(VideoType videoType)
    {
        switch (videoType)
        {
            case VideoType.EnoughVideo:
                btnYes.SetActive(true);
                btnWatchVideo.SetActive(false);
                txtTip.text = Localization.Get(watchVideoKeyTip);
                txtTitle.text = Localization.Get(titleKeyEnoughVideo);
                break;
            case VideoType.Missing1Video:
                btnWatchVideo.SetActive(true);
                btnYes.SetActive(false);
                txtTip.text = Localization.Get(notEnoughtVideoKeyTip);
                txtTitle.text = Localization.Get(titleKeyNotEnougtVideo);
                break;
        }
    }
}
