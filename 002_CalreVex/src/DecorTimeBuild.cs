/*
 * Shows and keeps current a build timer for one decoration slot. ShowInfo binds the slot, works
 * out the time left from the saved finish timestamp and subscribes to the slot's tick events. The
 * rewarded-ad handler is attached only while the popup animates in and is detached as it animates
 * out. Close unsubscribes from ticks and clears the bound slot, so any tick or ad reward that
 * arrives later is ignored.
 */
using CalreVex;
using EasyMobile;
using Polyglot;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup with the build timer of a slot whose item is still being built (StateRaced). It follows
/// the slot's DecorTimeBuildEvent ticks and closes when the build completes. A rewarded video,
/// offered again only showButtonWatchVideoAffter seconds after the last one, cuts
/// reduceTimeWatchVideo seconds off the build.
/// </summary>
public class DecorTimeBuild : BaseUI
{
    [SerializeField] private TextMeshProUGUI txtItemName;
    [SerializeField] private TextMeshProUGUI txtTime;
    [SerializeField] private Image imgItem;
    [SerializeField] private Slider progressBar;
    [SerializeField] private GameObject btnWatchVideo;

    private DecorationSlot slot;

    private PlayerDecorationProfile Profile => GameManager.Instance.PlayerProfile.DecorationProfile;

    public void ShowInfo(DecorationSlot decorSlot)
    {
        slot = decorSlot;
        DecorItemInfo item = slot.CurrentItemInfo;
        txtItemName.text = Localization.Get(item.Name);
        imgItem.sprite = item.Icon != null ? item.Icon : item.Image;
        // The saved finish time and Now are both in seconds; a finish of 1000 with Now at 940
        // leaves 60.
        long remaining = Profile.GetTimeDecorRaced(item.DecorSlotType, slot.RoomSlotInfo.Id) - Now();
        SetTime(remaining, item.CompleteTime);
        // The video button appears only once the saved wait before the next video has run down to
        // zero or below.
        btnWatchVideo.SetActive(Profile.GetTimeShowButtonWatchVideo() <= 0);
        EventManager.Instance.AddListener<DecorTimeBuildEvent>(OnDecorTimeBuild);
        uIElement.Show(false);
    }

    public void OnWatchVideoClick()
    {
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.ButtonClick);
        if (Advertising.IsRewardedAdReady())
            Advertising.ShowRewardedAd();
        else
            Singleton<MainMenuUIController>.Instance.PopupNotificationUI.ShowPanel(NotificationPopup.Video);
    }

    public void OnCloseClick()
    {
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.ButtonClick);
        Close();
    }

    public override void OnInAnimationStart()
    {
        base.OnInAnimationStart();
        Advertising.RewardedAdCompleted += OnRewardedAdCompleted;
    }

    public override void OnOutAnimationStart()
    {
        base.OnOutAnimationStart();
        Advertising.RewardedAdCompleted -= OnRewardedAdCompleted;
    }

    /// <summary>
    /// Removes both handlers again, so a popup destroyed while still open leaves no listener
    /// behind.
    /// </summary>
    private void OnDestroy()
    {
        EventManager.Instance.RemoveListener<DecorTimeBuildEvent>(OnDecorTimeBuild);
        Advertising.RewardedAdCompleted -= OnRewardedAdCompleted;
    }

    private void OnRewardedAdCompleted(RewardedAdNetwork network, AdPlacement placement)
    {
        // Close sets slot to null, so a reward that completes after closing changes nothing.
        if (slot == null)
            return;
        GameConfig config = GameManager.Instance.gameConfig;
        int slotType = slot.CurrentItemInfo.DecorSlotType;
        // Moves the finish time earlier: a finish of 1000 with reduceTimeWatchVideo 300 becomes
        // 700.
        long finishTime = Profile.GetTimeDecorRaced(slotType, slot.RoomSlotInfo.Id) - config.reduceTimeWatchVideo;
        Profile.SetTimeDecorRaced(slotType, slot.RoomSlotInfo.Id, finishTime);
        Profile.SetTimeShowButtonWatchVideo(config.showButtonWatchVideoAffter);
        GameManager.Instance.PlayerProfile.AddWatchedVideos(1);
        btnWatchVideo.SetActive(false);
        long remaining = finishTime - Now();
        SetTime(remaining, slot.CurrentItemInfo.CompleteTime);
        // The slot's own countdown restarts from the new remaining time, clamped to zero when the
        // cut goes past the finish.
        slot.SetCurrentTimeRunning((int)Mathf.Max(0, remaining));
        TrackingManager.TrackEvent(TrackingEvent.Video_Ads_Completed, TrackingParameter.Ads_Network, network.ToString(),
            TrackingParameter.Ads_Place, TrackingParameter.Decor_Item);
    }

    private void OnDecorTimeBuild(DecorTimeBuildEvent e)
    {
        // Ticks for other slots are dropped; a slot matches only when both its id and its slot
        // type are equal.
        if (slot == null || e.slotId != slot.RoomSlotInfo.Id || e.slotType != slot.CurrentItemInfo.DecorSlotType)
            return;
        if (e.isComplete)
        {
            Close();
            return;
        }
        SetTime(e.timeCountdown, e.totalTime);
    }

    private void SetTime(long remaining, long total)
    {
        remaining = remaining < 0 ? 0 : remaining;
        txtTime.text = TimeUtils.FormatTime(remaining);
        // With a total of 100 and 25 left, the bar reads 0.75; a total of zero or less shows a
        // full bar.
        progressBar.value = total > 0 ? (total - remaining) / (float)total : 1f;
    }

    private void Close()
    {
        EventManager.Instance.RemoveListener<DecorTimeBuildEvent>(OnDecorTimeBuild);
        slot = null;
        if (uIElement.isVisible)
            uIElement.Hide(false);
    }

    private static long Now() => TimeUtils.ConvertToTimeInSecondLong(UnbiasedTime.Instance.Now());
}
