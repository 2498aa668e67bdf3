/*
 * Renders one mail row and wires its button according to the mail type. Claiming disables the
 * button and flies an effect from the reward slot to the HUD's infinity position. When the effect
 * finishes, OnReceived grants the reward, re-enables the button and deletes the mail from the
 * profile. _mail carries the mail from SetInfo to that later callback.
 */
using System;
using CalreVex;
using Polyglot;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MailBoxItem : MonoBehaviour
{
    [SerializeField] private Image imageAvatar;
    [SerializeField] private TextMeshProUGUI textName;
    [SerializeField] private TextMeshProUGUI textDesciption;
    [SerializeField] private TextMeshProUGUI textDate;
    [SerializeField] private Image imageMailReward;
    [SerializeField] private GameObject objReward;
    [SerializeField] private Transform rewardPos;
    [SerializeField] private Button btnClaim;
    [SerializeField] private LocalizedTextMeshProUGUI textClaim;


    /// <summary>
    /// Set in SetInfo and read by OnReceived after the effect ends; overwritten whenever the row is
    /// rebound to another mail.
    /// </summary>
    private Mail _mail;

    public void SetInfo(Mail mail, int itemIndex)
    {
        _mail = mail;
        imageAvatar.sprite = GameManager.Instance.SpriteCollection.mailBoxSprite[(MailBoxType)mail.Type];
        // Resets the reward object, date and label first because list rows are reused: only Reward
        // and AddLife turn the reward object back on, and only Event sets a date and a different
        // label.
        objReward.gameObject.SetActive(false);
        textDate.text = "";

        textClaim.Key = "T_BT_1";
        switch (mail.Type)
        {
            case MailType.Reward:
                objReward.gameObject.SetActive(true);
                textName.text = Localization.Get(mail.Name);
                textDesciption.text = string.Format(Localization.Get("T_M_N_2"), Localization.Get(mail.Name), mail.Description);
                imageMailReward.sprite = GetSpriteRewardMail(mail.Rewards.Key);
                
                // Clearing listeners before adding stops a reused row from keeping the handler of
                // the mail it showed before.
                btnClaim.onClick.RemoveAllListeners();
                btnClaim.onClick.AddListener((() =>
                {
                    Singleton<SoundController>.Instance.PlayOneShot(SoundType.ButtonClick);
                    // If that power-up is already infinite, a message is shown instead of
                    // claiming.
                    if (!GameManager.Instance.PlayerProfile.PowerUpProfile.IsInfinity((int)mail.Rewards.Key))
                    {
                        Claim();
                    }
                    else
                    {
                        // powerUpInfos is indexed by key minus one, e.g. key 1 reads entry 0.
                        var msg = string.Format(Localization.Get("T_PUM_D_2"),Localization.Get(GameManager.Instance.PowerUpData.powerUpInfos[(int)mail.Rewards.Key - 1].Name));
                        Singleton<MainMenuUIController>.Instance.MessagePurcharseUI.SetMessageEvent(msg);
                    }
                }));
                break;
            case MailType.AddLife:
                textName.text = Localization.Get(mail.Name);
                textDesciption.text = string.Format(Localization.Get("T_M_D_1"), mail.Description);
                imageMailReward.sprite = GameManager.Instance.SpriteCollection.mailAddLife;
                objReward.gameObject.SetActive(true);
                btnClaim.onClick.RemoveAllListeners();
                btnClaim.onClick.AddListener((() =>
                {
                    Singleton<SoundController>.Instance.PlayOneShot(SoundType.ButtonClick);
                    // With lives at or above the configured maximum, e.g. 5 of 5, the claim is
                    // refused with a message.
                    if (GameManager.Instance.PlayerProfile.LiveProfile.LiveCount >= GameManager.Instance.gameConfig.liveCountMax)
                    {
                        Singleton<MainMenuUIController>.Instance.MessagePurcharseUI.SetMessageEvent(Localization.Get("T_PUM_D_1"));
                    }
                    else
                    {
                        Claim();
                    }
                }));
                break;
            case MailType.Event:
                textName.text = mail.Name;
                textDesciption.text = mail.Description;
                textClaim.Key = "T_BT_10";
                textDesciption.text = mail.Description;

                textDate.text = $"{TimeUtils.ConvertToDateTimeLong(mail.startDate)} - {TimeUtils.ConvertToDateTimeLong(mail.endDate)}";
                btnClaim.onClick.RemoveAllListeners();
                btnClaim.onClick.AddListener((() =>
                {
                    Singleton<SoundController>.Instance.PlayOneShot(SoundType.ButtonClick);
                    GotoScreen();
                }));
                break;
            case MailType.Message:
                textName.text = mail.Name;
                textDesciption.text = mail.Description;
                // Message mails get no button handler; each bind marks the mail updated and opens
                // the message popup at once.
                GameManager.Instance.PlayerProfile.MailBoxProfile.UpdateMail(mail.Id);
                Singleton<MainMenuUIController>.Instance.MessagePurcharseUI.SetMessageEvent(Localization.Get(mail.Name),Localization.Get(mail.Description));
                break;
        }
    }

    private Sprite GetSpriteRewardMail(int key)
    {
        Sprite sprite;
        // The three infinite-life variants share one sprite; every other key gets the
        // infinite-time sprite.
        switch ((PoweUpTypeEvent)key)
        {
            case PoweUpTypeEvent.Infinity_live_5m:
            case PoweUpTypeEvent.Infinity_live_15m:
            case PoweUpTypeEvent.Infinity_live_30m:
                sprite = GameManager.Instance.SpriteCollection.mailInfinityLife;
                break;
            default:
                sprite = GameManager.Instance.SpriteCollection.mailInfinityTime;
                break;
        }

        return sprite;
    }

    private void GotoScreen()
    {
    }

    private void Claim()
    {
        // Disabled until OnReceived so taps during the effect cannot start a second claim.
        btnClaim.interactable = false;
        GameManager.Instance.Macth3Effect.MoveEffect(EffectType.ClaimEmail, rewardPos.position,
            Singleton<MainMenuUIController>.Instance.PlayerHudPanel.GetInfinityPosPosition(),false, OnReceived);
    }

    private void OnReceived()
    {
        btnClaim.interactable = true;
        switch (_mail.Type)
        {
            case MailType.Reward:
                GameManager.Instance.PlayerProfile.PowerUpProfile.StartPowerUp((int)_mail.Rewards.Key);
                break;
            case MailType.AddLife:
                // AddLife grants Rewards.Value lives, whereas Reward uses Rewards.Key as the
                // power-up id.
                GameManager.Instance.PlayerProfile.LiveProfile.AddLive((int)_mail.Rewards.Value);

                break;
        }


        // Reached only through Claim, so only Reward and AddLife mails are deleted here.
        GameManager.Instance.PlayerProfile.MailBoxProfile.DeleteMailBox(_mail.Id);
    }
}
