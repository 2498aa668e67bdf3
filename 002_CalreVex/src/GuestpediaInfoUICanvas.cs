/*
 * Fills and animates the detail popup for one guest: name, description, portrait, a VIP or normal
 * border and, when the guest has an effect, the effect's name, description, icon and extra plus
 * and money icons. Opening the popup also stores status 0 for the guest in NewGuestpedia, which
 * clears the new-guest notice that GuestpediaUICanvas counts. The bottom effect panel starts at
 * the top anchor's position, and ReMoveBottom slides it to the bottom anchor and then pops
 * specialNameObj. Without an effect, the bottom panel stays hidden and no animation runs.
 */
using System;
using System.Collections;
using DG.Tweening;
using Polyglot;
using CalreVex;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GuestpediaInfoUICanvas : BaseUI
{
    [SerializeField] private LocalizedTextMeshProUGUI textGuestName;
    [SerializeField] private LocalizedTextMeshProUGUI textGuestDescription;
    [SerializeField] private LocalizedTextMeshProUGUI textEffectName;
    [SerializeField] private LocalizedTextMeshProUGUI textEffectDescription;
    [SerializeField] private Image icon;
    [SerializeField] private Image iconEffect;
    [SerializeField] private GameObject topObject;
    [SerializeField] private GameObject bottomObject;
    [SerializeField] private RectTransform topPos;
    [SerializeField] private RectTransform bottomPos;
    [SerializeField] private Image moneyIcon;
    [SerializeField] private Image plusIcon;
    [SerializeField] private GameObject specialNameObj;
    [SerializeField] private Sprite borderVip;
    [SerializeField] private Sprite borderNomal;
    [SerializeField] private Image borderGuest;
    private Vector2 topGetPos;
    private Vector3 vector3;

    private void Start()
    {
        // vector3 is the rest scale that the pop tweens in ReMoveBottom grow from and return to.
        vector3 = Vector3.one;
    }

    public void Show(GuestInfo guestInfo, GuestEffectInfo guestEffect, bool isVip)
    {
        // Each Show moves the bottom panel back to the top anchor, so the slide replays from the
        // same start.
        topGetPos = topPos.localPosition;
        bottomObject.transform.localPosition = topGetPos;
        // It stays hidden until the slide ends, when ReMoveBottom shows it and pops it.
        specialNameObj.SetActive(false);
        // The id is cast to byte for this key, so only ids from 0 to 255 map one-to-one.
        SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.
            SetNewGuestStatus((byte) guestInfo.Id,0);
        if (guestInfo != null)
        {
            textGuestName.Key = guestInfo.Name;
            textGuestDescription.Key = guestInfo.Description;
            icon.sprite = guestInfo.Image;
        }
        borderGuest.sprite = isVip? borderVip : borderNomal;
        // Both extra icons are hidden first, so cases 0, 4, 5 and 6 show neither one.
        plusIcon.gameObject.SetActive(false);
        moneyIcon.gameObject.SetActive(false);
        if (guestEffect != null)
        {
            textEffectName.Key = guestEffect.Name;
            textEffectDescription.Key = guestEffect.Description;
            iconEffect.sprite = guestEffect.Image;

            // ObjectType 1 adds only the plus icon, 2 adds the plus icon and the gold money
            // sprite, and 3 adds the plus icon and the dollar money sprite.
            switch (guestEffect.ObjectType)
            {
                case 0:
                    break;
                // Effect names containing "Everyday" get the Sun sprite instead of plus; the test
                // reads the localization key, not the displayed text.
                case 1:
                    //plusIcon, increase value
                    plusIcon.sprite = guestEffect.Name.Contains("Everyday")
                        ? SerializedSingleton<GameManager>.Instance.SpriteCollection.Sun
                        : SerializedSingleton<GameManager>.Instance.SpriteCollection.plus;
                    plusIcon.gameObject.SetActive(true);
                    break;
                case 2://gold
                    //plusIcon, increase value
                    plusIcon.sprite = guestEffect.Name.Contains("Everyday")
                        ? SerializedSingleton<GameManager>.Instance.SpriteCollection.Sun
                        : SerializedSingleton<GameManager>.Instance.SpriteCollection.plus;
                    plusIcon.gameObject.SetActive(true);
                    moneyIcon.sprite =
                        SerializedSingleton<GameManager>.Instance.SpriteCollection.moneySprite[MoneyType.Gold];
                    moneyIcon.gameObject.SetActive(true);
                    break;
                case 3://dollar
                    //plusIcon, increase value
                    plusIcon.sprite = guestEffect.Name.Contains("Everyday")
                        ? SerializedSingleton<GameManager>.Instance.SpriteCollection.Sun
                        : SerializedSingleton<GameManager>.Instance.SpriteCollection.plus;
                    plusIcon.gameObject.SetActive(true);
                    moneyIcon.sprite =
                        SerializedSingleton<GameManager>.Instance.SpriteCollection.moneySprite[MoneyType.Dollar];
                    moneyIcon.gameObject.SetActive(true);
                    break;
                case 4:

                    break;
                case 5:

                    break;
                case 6:

                    break;
            }
            bottomObject.SetActive(true);
            StartCoroutine(ReMoveBottom());
        }
        else
        {
            // Blank keys overwrite the previous guest's effect text while the panel is hidden.
            textEffectName.Key = "";
            textEffectDescription.Key = " ";
            bottomObject.SetActive(false);
        }
    }

    private IEnumerator ReMoveBottom()
    {
        // Timing: after a 0.3 s wait, the slide starts after another 0.31 s delay and lasts 0.31
        // s, so the name appears about 0.92 s after Show; it then scales to 1.3 in 0.2 s and back
        // to 1 in 0.2 s with OutBack.
        yield return WaitUtils.Wait0p3Sec;
        bottomObject.transform.DOLocalMove(bottomPos.localPosition, 0.31f).SetDelay(0.31f).OnComplete(delegate
        {
            specialNameObj.SetActive(true);
            specialNameObj.transform.DOScale(vector3 * 1.3f, 0.2f).OnComplete(()=>
            {
                specialNameObj.transform.DOScale(vector3,0.2f).SetEase(Ease.OutBack);
            });
        });
    }
    public override void OnOutAnimationStart()
    {
        base.OnOutAnimationStart();
    }

    public override void OnInAnimationStart()
    {
        base.OnInAnimationStart();
    }
}
