/*
 * Shows one online gift tile: its quantity, icon, countdown area and claim state. SetInfo refills
 * the tile on every call, clears the countdown and rewires the claim button, so a click plays the
 * click sound and passes this gift to the caller's callback. ShowBackground brings back the
 * countdown image that SetInfo hides.
 */
using DG.Tweening;
using CalreVex;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OnlineGiftItemsUI : MonoBehaviour
{
    public TextMeshProUGUI TextCountdownTime { get => textCountdownTime; set => textCountdownTime = value; }
    public CanvasGroup CanvasGroup => canvasGroup;

    [SerializeField]
    private TextMeshProUGUI giftValue, textCountdownTime;
    
    [SerializeField]
    private Image iconGift;
    
    [SerializeField]
    private Button claimButton;
    
    [SerializeField]
    private GameObject claimedText, claimedBackground, sunImage;
    
    [SerializeField]
    private Transform backlight;

    [SerializeField]
    private GameObject countdownImage;
    
    [SerializeField]
    private Transform rewardPos;

    OnlineGiftInfo Info;
    
    [SerializeField] private CanvasGroup canvasGroup;
    
    public void ShowBackground() {
        if (!countdownImage.activeSelf) {
            countdownImage.SetActive(true);
        }
    }

    /// <summary>
    /// status 0 shows no button and no sun, status 1 shows the claim button with a spinning
    /// backlight, and status 2 shows the claimed marks. Any other value leaves visibility as it
    /// was.
    /// </summary>
    public void SetInfo(OnlineGiftInfo giftInfo, int status, System.Action<OnlineGiftInfo> _OnGiftReceived)
    {
        // Quantity 5 is shown as "x5".
        giftValue.text = $"{"x"}{giftInfo.RewardQuantity}";

        textCountdownTime.text = "";
        countdownImage.SetActive(false);

        switch (status)
        {
            case 0:
                claimedText.SetActive(false);
                claimedBackground.SetActive(false);
                sunImage.SetActive(false);
                claimButton.gameObject.SetActive(false);
                break;
            case 1:
                claimedText.SetActive(false);
                claimedBackground.SetActive(false);
                sunImage.SetActive(true);
                // Killing earlier tweens and resetting the angle keeps repeated SetInfo calls from
                // stacking rotations.
                backlight.DOKill();
                backlight.rotation = Quaternion.Euler(0, 0, 0);
                backlight.DORotate(new Vector3(0, 0, 360), 10, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
                claimButton.gameObject.SetActive(true);
                break;
            case 2:
                claimButton.gameObject.SetActive(false);
                claimedText.SetActive(true);
                claimedBackground.SetActive(true);
                // Stops the backlight spin that status 1 may have started on this tile.
                backlight.DOKill();
                sunImage.SetActive(false);
                break;
            default:
                break;
        }

        iconGift.sprite = SerializedSingleton<GameManager>.Instance.SpriteCollection.GetRewardSprite((RewardItemType)giftInfo.RewardType, (BoosterGifType)giftInfo.Param);
        // Clearing old listeners stops a reused tile from also invoking a previous gift's
        // callback.
        claimButton.onClick.RemoveAllListeners();
        claimButton.onClick.AddListener(() =>
        {
            Singleton<SoundController>.Instance.PlayOneShot(SoundType.ButtonClick);
            _OnGiftReceived.Invoke(giftInfo);
        });
    }
}
