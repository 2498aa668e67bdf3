/*
 * Drives one guest-team row of the guestpedia. SetGuestTeam fills the header key and the dollar
 * bonus and leaves the claim button off. SetGuestTeamStatus then picks the look from a status of
 * 0, 1 or 2 and from whether any team guest is still missing; a status of 0 with no missing guest
 * is saved as 1 in the DecorationProfile. Claim plays the reward fly effect, and OnReceived,
 * called when the effect finishes, pays BonusDollar and saves status 2, so the calls go set team,
 * set status, then claim.
 */
using CalreVex;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GuestpediaCollectionUI : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI textHeader;
    [SerializeField] private Polyglot.LocalizedTextMeshProUGUI textHeaderLocalized;
    [SerializeField] private Button btnClaim;
    [SerializeField] private GameObject bgLock;
    [SerializeField] private GameObject bgUnLock;
    [SerializeField] private TextMeshProUGUI textBonusValue;
    [SerializeField] private Image iconReward;
    [SerializeField] private GuestpediaItemsUI[] prefabsItems;
    [SerializeField] private Transform rewardPos;
    [SerializeField] private GameObject bgReward;
    [SerializeField] private GameObject tick_image;
    private GuestTeamInfo guestTeam;

    /// <summary>
    /// These are the per-guest slots that GuestpediaUICanvas fills by index, one for each guest of
    /// the team.
    /// </summary>
    public GuestpediaItemsUI[] PrefabsItems { get => prefabsItems; set => prefabsItems = value; }

    public void SetGuestTeam(GuestTeamInfo _guestTeam)
    {
        guestTeam = _guestTeam;
        textHeaderLocalized.Key = guestTeam.Name;
        iconReward.sprite =
            SerializedSingleton<GameManager>.Instance.SpriteCollection.rewardGiftSprites[RewardItemType.Dollar];
        textBonusValue.text = guestTeam.BonusDollar.ToString();
        // The button stays off until SetGuestTeamStatus finds the team claimable.
        btnClaim.interactable = false;
    }


    public void SetGuestTeamStatus(int status, bool isLocked)
    {
        // The reward and tick objects are reset first, so only case 2 swaps them.
        bgReward.SetActive(true);
        tick_image.SetActive(false);
        switch (status)
        {
            case 0:
                if (isLocked)
                {
                    btnClaim.interactable = false;
                    bgLock.SetActive(true);
                    bgUnLock.SetActive(false);
                }
                else
                {
                    btnClaim.interactable = true;
                    bgLock.SetActive(false);
                    bgUnLock.SetActive(true);
                    // Once 1 is stored, later loads take case 1, which ignores isLocked and keeps
                    // the team claimable.
                    SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile
                        .SetGuestTeamStatus(guestTeam.Id, 1);
                }

                break;
            case 1:
                btnClaim.interactable = true;
                bgLock.SetActive(false);
                bgUnLock.SetActive(true);
                break;
            // Status 2 marks a claimed team: locked look, reward hidden, tick shown.
            case 2:
                btnClaim.interactable = false;
                bgLock.SetActive(true);
                bgUnLock.SetActive(false);
                bgReward.SetActive(false);
                tick_image.SetActive(true);
                break;
        }
    }

    public void Claim()
    {
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.ComfirmPay);
        // The team name is tracked in English, so the event value does not depend on the player's
        // language.
        TrackingManager.UnityTracking.TrackEvent(TrackingEvent.GuestPedia_Reward, TrackingParameter.Guest_Team,
            Polyglot.Localization.Get(guestTeam.Name, Polyglot.Language.English));
        // Turning the button off here stops repeat taps from starting more reward effects before
        // OnReceived runs.
        btnClaim.interactable = false;
        Singleton<MainMenuUIController>.Instance.MoveRewardEffect.ShowEffectClaimReward(rewardPos.position,
            RewardItemType.Dollar, BoosterGifType.None, OnReceived);
    }

    private void OnReceived()
    {
        bgLock.SetActive(true);
        bgUnLock.SetActive(false);
        bgReward.SetActive(false);
        tick_image.SetActive(true);
        Singleton<MainMenuUIController>.Instance.MoveRewardEffect.OnReceivedRewardEffect(RewardItemType.Dollar);
        // Dollars are added only when the effect calls back, and status 2 is stored last, which
        // matches case 2 on the next load.
        SerializedSingleton<GameManager>.Instance.PlayerProfile.AddDollar(guestTeam.BonusDollar);
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.GoldReceive);
        SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.SetGuestTeamStatus(guestTeam.Id, 2);
    }
}
