/*
 * Shows the purchase-result popup. SetMessage fills up to listItem.Length item slots from the
 * purchased list, credits each item to the player profile, and animates a banner and a happy or
 * sad character before showing the UI element. MoveItemShop then either redirects to the
 * first-time-purchase bonus or flies each item icon through the current scene's reward effect,
 * whose completion calls OnReceived. itemShop is the state these steps share: SetMessage or
 * SetMessageEvent sets it, and OnReceived clears it. Scene 3 routes through MainMenuUIController,
 * and other scenes route through BattleUIController.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DoozyUI;
using ValtaRa.Utils;
using CalreVex;
using Polyglot;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class MessagePurcharse : BaseUI
{
    [SerializeField] private TextMeshProUGUI textTitle;
    [SerializeField] private TextMeshProUGUI textDescription;
    [SerializeField] private GameObject[] listItem;
    [SerializeField] private Image[] imageSprite;
    [SerializeField] private Image[] imageInfinityIcon;
    [SerializeField] private TextMeshProUGUI[] textValue;
    [SerializeField] private GameObject msgCongfiguration;
    [SerializeField] private GameObject sunRotato;
    [SerializeField] private TextMeshProUGUI textCongfiguration;
    [SerializeField] private UIElement character;
    /// <summary>
    /// Full-turn target for the sun's endless rotation.
    /// </summary>
    private Vector3 vector3Rotato = new Vector3(0, 0, 360);
    /// <summary>
    /// Items of the current message. MoveItemShop and OnReceived read it, and OnReceived empties it
    /// after delivery.
    /// </summary>
    private List<PairIntLong> itemShop;

    /// <summary>
    /// The character starts hidden; OnInAnimationStart shows it.
    /// </summary>
    private void Start()
    {
        CharacterAnim.SetActive(false);
        character.Hide(false);
    }

    /// <summary>
    /// item must not be null. Items beyond listItem.Length get no slot and no profile credit.
    /// Crediting happens here, before any animation or show call.
    /// </summary>
    public void SetMessage(string title, string description, List<PairIntLong> item, bool isCompletePurchase = false)
    {
        itemShop = item;
        for (var i = 0; i < listItem.Length; i++)
        {
            // Each slot is hidden first, so slots left over from a longer earlier list disappear.
            listItem[i].SetActive(false);
            if (item.Count > 0 && i < item.Count)
            {
                imageSprite[i].sprite  = SerializedSingleton<GameManager>.Instance.SpriteCollection.shopItemTypeSprite[(ShopItemType)(byte)item[i].Key];
                textValue[i].text      = $"x{item[i].Value}";
                imageInfinityIcon[i].enabled = false;
                listItem[i].SetActive(true);
                // Key 11 marks a power-up. Its Value is a 1-based powerUpInfos index rather than a
                // quantity. For example, Value 3 reads powerUpInfos[2], swaps in that power-up's
                // sprite, shows its hours such as "12h" and turns on the infinity icon.
                if(item[i].Key == 11)
                {
                    PowerUpInfo powerUpInfo = SerializedSingleton<GameManager>.Instance.PowerUpData.powerUpInfos[(int)item[i].Value - 1];
                    imageSprite[i].sprite = SerializedSingleton<GameManager>.Instance.SpriteCollection.powerUpSprites[(PowerUpType)(byte)powerUpInfo.Type];
                    textValue[i].text      = $"{powerUpInfo.AffectedTimeInHours}h";
                    imageInfinityIcon[i].enabled = true;
                }
            }
        }

        for (var i = 0; i < listItem.Length; i++)
        {
            if (itemShop.Count > 0 && i < itemShop.Count)
            {
                var value = (int)itemShop[i].Value;
                // Zero or negative values are skipped. For key 11 the index value itself is what
                // gets passed as the amount.
                if (value > 0) SerializedSingleton<GameManager>.Instance.PlayerProfile.AddItemBuyShop(itemShop[i].Key, value);
            }
        }


        textTitle.text       = title;
        textDescription.text = title;

        // A non-empty list shows the sun rays and title and hides the description. An empty list
        // shows the description with the sun off.
        if (itemShop.Count > 0)
        {
            msgCongfiguration.gameObject.SetActive(true);
            msgCongfiguration.gameObject.transform.localScale = Vector3Utils.Zero;
            // The first tween scales from zero to zero over 0.3 s, so it acts only as a delay. Its
            // completion pops the banner to full size over 0.5 s and starts typing the localized
            // text from zero visible characters.
            var seq = msgCongfiguration.gameObject.transform.DOScale(Vector3Utils.Zero, 0.3f).SetEase(Ease.OutBack).OnComplete(() => {
                msgCongfiguration.gameObject.transform.DOScale(Vector3Utils.One, 0.5f).SetEase(Ease.OutBack);
                textCongfiguration.text            = Localization.Get("T_ON_D_2");
                textCongfiguration.maxVisibleCharacters = 0;
                StartCoroutine(ShowText(textCongfiguration));
            });
            sunRotato.gameObject.SetActive(true);
            // Killing earlier tweens keeps a previous infinite rotation from stacking with the new
            // one before the angle is reset.
            sunRotato.transform.DOKill();
            sunRotato.transform.rotation = Quaternion.Euler(0, 0, 0);
            sunRotato.transform.DOScale(1.5f, 2f);
            // Incremental loops add 360° every 10-second cycle, so the sun spins forever at a
            // constant speed.
            sunRotato.transform.DORotate(vector3Rotato, 10, RotateMode.FastBeyond360) .SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
            textTitle.gameObject.SetActive(true);
            textDescription.gameObject.SetActive(false);
        }
        else
        {
            msgCongfiguration.gameObject.SetActive(true);
            msgCongfiguration.gameObject.transform.localScale = Vector3Utils.Zero;
            var seq = msgCongfiguration.gameObject.transform.DOScale(Vector3Utils.Zero, 0.3f).SetEase(Ease.OutBack).OnComplete(() => {
                msgCongfiguration.gameObject.transform.DOScale(Vector3Utils.One, 0.5f).SetEase(Ease.OutBack);
                textCongfiguration.text            = Localization.Get("T_PUNEG_N_1");
                textCongfiguration.maxVisibleCharacters = 0;
                StartCoroutine(ShowText(textCongfiguration));
            });
            msgCongfiguration.gameObject.SetActive(true);
            sunRotato.gameObject.SetActive(false);
            textTitle.gameObject.SetActive(false);
            textDescription.gameObject.SetActive(true);
        }

        // In scene 3, the popup goes through the main menu's popup queue when that queue holds no
        // actions and shows at once otherwise. Other scenes show it one frame later through
        // CoShow.
        if (SerializedSingleton<GameManager>.Instance.currentScene == 3)
        {
            if (MainMenuUIController.Instance.ManagerQueueAction.Count < 1)
            {
                MainMenuUIController.Instance.CheckAndShowPopupFromQueue(() => {
                    ShowAnimLady(isCompletePurchase);
                    UiElement.Show(false);
                });
            }
            else
            {
                ShowAnimLady(isCompletePurchase);
                UiElement.Show(false);
            }
        }
        else
        {
            ShowAnimLady(isCompletePurchase);
            StartCoroutine(CoShow());
        }
    }

    private IEnumerator CoShow()
    {
        yield return WaitUtils.WaitForFrame;
        UiElement.Show(false);
    }

    /// <summary>
    /// Activates the character and triggers Happy for a completed purchase and Sad otherwise.
    /// </summary>
    private void ShowAnimLady(bool isCompletePurchase)
    {
        if (isCompletePurchase)
        {
            CharacterAnim.SetActive(true);
            AnimatorControll.SetTrigger(AnimatorParameters.Happy);
        }

        else
        {
            CharacterAnim.SetActive(true);
            AnimatorControll.SetTrigger(AnimatorParameters.Sad);
        }
    }

    /// <summary>
    /// Empties itemShop so a later MoveItemShop or OnReceived delivers nothing. description and
    /// item are not used, and the description label receives the title.
    /// </summary>
    public void SetMessageEvent(string title, string description = null, List<PairIntLong> item = null)
    {
        itemShop             = new List<PairIntLong>();
        textTitle.text       = title;
        textDescription.text = title;
        StartCoroutine(IeShow());
    }

    /// <summary>
    /// Uses the same banner sequence as SetMessage's empty-list branch, after a one-frame wait. The
    /// character triggers Question, and every item slot is hidden.
    /// </summary>
    private IEnumerator IeShow()
    {
        yield return WaitUtils.WaitForFrame;
        for (var i = 0; i < listItem.Length; i++) listItem[i].SetActive(false);

        textDescription.gameObject.SetActive(true);
        msgCongfiguration.gameObject.SetActive(true);
        msgCongfiguration.gameObject.transform.localScale = Vector3Utils.Zero;
        var seq = msgCongfiguration.gameObject.transform.DOScale(Vector3Utils.Zero, 0.3f).SetEase(Ease.OutBack).OnComplete(() => {
            msgCongfiguration.gameObject.transform.DOScale(Vector3Utils.One, 0.5f).SetEase(Ease.OutBack);
            textCongfiguration.text            = Localization.Get("T_PUNEG_N_1");
            textCongfiguration.maxVisibleCharacters = 0;
            StartCoroutine(ShowText(textCongfiguration));
        });
        msgCongfiguration.gameObject.SetActive(true);
        sunRotato.gameObject.SetActive(false);
        textTitle.gameObject.SetActive(false);
        textDescription.gameObject.SetActive(true);
        CharacterAnim.SetActive(true);
        AnimatorControll.SetTrigger(AnimatorParameters.Question);
        UiElement.Show(false);
    }

    /// <summary>
    /// After 0.25 s, looks up the first-time purchase entry by the profile's index and reuses
    /// SetMessage with its items as a completed purchase. It then marks the bonus claimed so
    /// MoveItemShop does not redirect again.
    /// </summary>
    private IEnumerator IeShowBonusPopup()
    {
        yield return WaitUtils.Wait0p25Secs;
        var index = (int)SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.FirstTimePurcharseIndex;
        // The entry's Name is formatted raw into the description and used as a localization key
        // for the title.
        var des   = string.Format(Localization.Get("T_PUPC_D_1"), SerializedSingleton<GameManager>.Instance.timePurchaseData.firstTimePurchases[index].Name);
        var titl  = Localization.Get(SerializedSingleton<GameManager>.Instance.timePurchaseData.firstTimePurchases[index].Name);
        SetMessage(titl, des, SerializedSingleton<GameManager>.Instance.timePurchaseData.firstTimePurchases[index].Items, true);
        SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.IsFirstTimeClaimed = true;
        SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.InitBonusFirstTimePurchase();
    }

    public void MoveItemShop()
    {
        // The bonus check runs first. The popup hides and is replaced by the bonus message, and no
        // items are flown on this call.
        if (SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.IsFirstTimePurchase && !SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.IsFirstTimeClaimed)
        {
            UiElement.Hide(false);
            StartCoroutine(IeShowBonusPopup());
            return;
        }

        for (var i = 0; i < listItem.Length; i++)
        {
            if (itemShop.Count > 0 && i < itemShop.Count)
            {
                // One icon flight per filled slot, each passing OnReceived as its completion
                // callback.
                if (SerializedSingleton<GameManager>.Instance.currentScene == 3)
                    MainMenuUIController.Instance.MoveRewardEffect.ShowEffectShop(imageSprite[i].transform.position, (ShopItemType)(byte)itemShop[i].Key, OnReceived);
                else
                    BattleUIController.Instance.MoveRewardEffect.ShowEffectShop(imageSprite[i].transform.position, (ShopItemType)(byte)itemShop[i].Key, OnReceived);
            }
        }

        UiElement.Hide(false);
    }

    /// <summary>
    /// Delivers every remaining item with a positive value in one pass, plays the receive sound if
    /// the list was non-empty, then empties itemShop. If several flight callbacks arrive, only the
    /// first finds items to deliver.
    /// </summary>
    private void OnReceived()
    {
        for (var i = 0; i < listItem.Length; i++)
        {
            if (itemShop.Count > 0 && i < itemShop.Count && (int)itemShop[i].Value > 0)
            {
                if (SerializedSingleton<GameManager>.Instance.currentScene == 3)
                {
                    MainMenuUIController.Instance.MoveRewardEffect.OnReceivedEffectShop((ShopItemType)(byte)itemShop[i].Key);
                }

                else
                {
                    BattleUIController.Instance.MoveRewardEffect.OnReceivedEffectShop((ShopItemType)(byte)itemShop[i].Key);
                }
            }
        }
        if(itemShop.Count > 0)
        {
           SoundController.Instance.PlayOneShot(SoundType.GoldReceive); 
        }
        itemShop = new List<PairIntLong>();
    }

    /// <summary>
    /// Typewriter reveal that shows one more character every 0.03 s. The loop runs to Length
    /// inclusive so the last step shows the whole string; a 10-character text takes 11 steps, about
    /// 0.33 s.
    /// </summary>
    private IEnumerator ShowText(TextMeshProUGUI text)
    {
        for (var i = 0; i <= text.text.Length; i++)
        {
            text.maxVisibleCharacters = i;
            yield return WaitUtils.Wait0p03Sec;
        }
    }

    /// <summary>
    /// The character element appears with the popup's in-animation. On the out-animation it is
    /// hidden again along with its animator object.
    /// </summary>
    public override void OnInAnimationStart()
    {
        base.OnInAnimationStart();
        character.Show(false);
    }

    public override void OnOutAnimationStart()
    {
        base.OnOutAnimationStart();
        CharacterAnim.SetActive(false);
        character.Hide(false);
    }
}
