/*
 * Shows a notification popup chosen by a NotificationPopup key and reports the player's choice
 * through callbacks. ShowPanel waits WaitUtils.Wait0p3Sec, then shows the panel and fills the icon
 * and the localized title, content and button text from the inspector dictionaries. It stores the
 * callbacks only after that wait. Confirm and close each play a click and hide the panel, then run
 * their stored callback after the same wait. OnShown and OnHidden place a shared background panel
 * one sorting order under the popup and later hand it back. They use the main menu controller when
 * currentScene is 3 and the battle controller otherwise.
 */
using System;
using DoozyUI;
using CalreVex;
using System.Collections.Generic;
using Polyglot;
using Sirenix.OdinInspector;

using ValtaRa.Utils;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public class PopupNotificationUI : SerializedMonoBehaviour
{
    //---------------------------------------------
    // DATA VARIABLES
    //---------------------------------------------
    [Header("Popup Notification Text")]
    public Dictionary<NotificationPopup, String> titlePopup;
    /// <summary>
    /// Each dictionary needs an entry for every key GetPopupText maps, or the lookup throws
    /// KeyNotFoundException.
    /// </summary>
    public Dictionary<NotificationPopup, String> contentPopup;
    public Dictionary<NotificationPopup, String> buttonTextDict;

    //---------------------------------------------
    // EXPOSED VARIABLES
    //---------------------------------------------
    [Space(10), SerializeField] TextMeshProUGUI txtTitle;
    [SerializeField] TextMeshProUGUI txtContent;
    [SerializeField] TextMeshProUGUI txtButton;
    [SerializeField] Image imgIcon;

    [SerializeField] Button btnConfirm;
    public GameObject BtnConfitmTrans => btnConfirm.gameObject;
    [SerializeField] Button btnClose;

    //---------------------------------------------
    // PRIVATE VARIABLES
    //---------------------------------------------
    [SerializeField] UIElement uiPanel;
    /// <summary>
    /// Replaced on every show, so a show without callbacks clears the previous ones. Null callbacks
    /// are skipped by ?.Invoke.
    /// </summary>
    System.Action confirmCallback;
    System.Action closeCallback;
    /// <summary>
    /// Changed only while the decor tutorial is incomplete; otherwise it keeps its last value.
    /// </summary>
    bool isAnimationFinish = false;
    public bool IsAnimationFinish { get => isAnimationFinish; set => isAnimationFinish = value; }

    /// <summary>
    /// Background fetched in OnShown and returned in OnHidden, so OnShown must run before OnHidden.
    /// </summary>
    UIElement background;

    //---------------------------------------------
    private void Start()
    {
        btnConfirm.onClick.AddListener(OnButtonConfirmClick);
        btnClose.onClick.AddListener(OnButtonCloseClick);
        
        int scene = GameManager.Instance.currentScene;
    }
    
    public void OnInAnimationStart()
    {
        if (!GameManager.Instance.PlayerProfile.TutorialProfile.IsTutorialDecorComplete)
        {
            isAnimationFinish = false;
        }
    }

    public void OnInAnimationFinish()
    {
        if (!GameManager.Instance.PlayerProfile.TutorialProfile.IsTutorialDecorComplete)
        {
            isAnimationFinish = true;
        }
    }

    public void OnButtonConfirmClick()
    {
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.ButtonClick);
        uiPanel.Hide(false);
        
        Debug.Log("Popup Notification UI OnButtonConfirmClick");

        // The confirm callback runs from a coroutine after the wait, not inside this click
        // handler.
        StartCoroutine(openShopPurchase());
    }

    IEnumerator openShopPurchase()
    {
        yield return WaitUtils.Wait0p3Sec;

        confirmCallback?.Invoke();
    }

    public void OnButtonCloseClick()
    {
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.ButtonClick);
        uiPanel.Hide(false);
        
        Debug.Log("Popup Notification UI OnButtonCloseClick");

        StartCoroutine(closePopupPurchase());
    }

    IEnumerator closePopupPurchase()
    {
        yield return WaitUtils.Wait0p3Sec;

        closeCallback?.Invoke();
    }

    public void ShowPanel(NotificationPopup key, System.Action confirmCallback = null, Action closeCallback = null)
    {
        Debug.Log("Popup Notification UI show panel");
        // Runs on a coroutine, so the panel appears and the callbacks are stored one wait later.
        StartCoroutine(showPopupPurchase(key, confirmCallback, closeCallback));
    }

    IEnumerator showPopupPurchase(NotificationPopup key, System.Action confirmCallback = null, System.Action closeCallback = null)
    {
        yield return WaitUtils.Wait0p3Sec;

        uiPanel.Show(false);
        SetInfo(key);

        this.confirmCallback = confirmCallback;
        this.closeCallback = closeCallback;
    }

    public void SetInfo(NotificationPopup key)
    {
        imgIcon.sprite = GameManager.Instance.SpriteCollection.GetNotificationPopupSprite(key);
        txtTitle.text = Localization.Get(GetPopupText(key, titlePopup));
        txtContent.text = Localization.Get(GetPopupText(key, contentPopup));
        txtButton.text = Localization.Get(GetPopupText(key, buttonTextDict));
    }

    private string GetPopupText(NotificationPopup key, Dictionary<NotificationPopup, string> dict)
    {
        string value = string.Empty;
        // Only these five keys are mapped. Any other key yields string.Empty, which is then passed
        // to Localization.Get.
        switch (key)
        {
            case NotificationPopup.Dollar:
                value = dict[NotificationPopup.Dollar];
                break;
            case NotificationPopup.Silver:
                value = dict[NotificationPopup.Silver];
                break;
            case NotificationPopup.Gold:
                value = dict[NotificationPopup.Gold];
                break;
            case NotificationPopup.Star:
                value = dict[NotificationPopup.Star];
                break;
            case NotificationPopup.Video:
                value = dict[NotificationPopup.Video];
                break;
        }
        return value;
    }

    public void OnShown()
    {
        if (GameManager.Instance.currentScene == 3)
        {
            background = MainMenuUIController.Instance.GetBackgroundPanel();
            // One below the popup's sorting order, so the background draws beneath it.
            background.Canvas.sortingOrder = uiPanel.Canvas.sortingOrder - 1;
        }
        else
        {
            background = BattleUIController.Instance.GetBackgroundPanel();
            background.Canvas.sortingOrder = uiPanel.Canvas.sortingOrder - 1;
        }
    }

    public void OnHidden()
    {
        // Uses the same scene test as OnShown, so the background goes back to the controller it
        // came from.
        if (GameManager.Instance.currentScene == 3)
        {
            MainMenuUIController.Instance.HideBackgroundPanel(background);
        }
        else
        {
            BattleUIController.Instance.HideBackgroundPanel(background);
        }
    }
}
