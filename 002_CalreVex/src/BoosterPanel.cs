using System.Collections.Generic;
using DoozyUI;
using CalreVex;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

public class BoosterPanel : MonoBehaviour
{

    public UIElement UiElement
    {
        get
        {
            return uiElement;
        }
    }

    [SerializeField]
    private UIElement uiElement;
    [SerializeField]
    private ToggleGroup toggleGroup;
    [SerializeField]
    private List<Booster> boosterList;
    [SerializeField]
    private Transform[] defaultBoosters;

    private Dictionary<byte, Booster> boosterDict;
    private Coroutine remindEffect;

    void Start()
    {
        // Subscribed in Start and removed in OnDestroy, unlike BonusPanel, which follows enable
        // and disable.
        EventManager.Instance.AddListener<PlaceBoosterEvent>(OffAllToogle);
        EventManager.Instance.AddListener<BoosterEvent>(BoosterAddCallback);
        InitPanel();
    }

    void OnDestroy()
    {
        EventManager.Instance.RemoveListener<PlaceBoosterEvent>(OffAllToogle);
        EventManager.Instance.RemoveListener<BoosterEvent>(BoosterAddCallback);
    }

    void BoosterAddCallback(BoosterEvent eventData)
    {
        for (int i = 0; i < boosterList.Count; i++)
        {
            boosterList[i].SetInfo(GameManager.Instance.PlayerProfile.BoosterList[(byte)boosterList[i].Type]);
        }
    }

    private void InitPanel()
    {
        boosterDict = new Dictionary<byte, Booster>(boosterList.Count);
        for (int i = 0; i < boosterList.Count; i++)
        {
            // In the editor only, these five booster types are set to 100 in the profile each time
            // the panel starts, overwriting the stored count.
#if UNITY_EDITOR
            if (boosterList[i].Type == BoosterType.Bomb 
                || boosterList[i].Type == BoosterType.Fire
                || boosterList[i].Type == BoosterType.Rainbow
                || boosterList[i].Type == BoosterType.Dynamite
                || boosterList[i].Type == BoosterType.TntBarrel)
            {
                GameManager.Instance.PlayerProfile.BoosterList[(byte)boosterList[i].Type] = 100;
            }
#endif

            boosterList[i].SetInfo(GameManager.Instance.PlayerProfile.BoosterList[(byte)boosterList[i].Type]);
            // Dictionary.Add throws if two boosters in the list share a type.
            boosterDict.Add((byte)boosterList[i].Type, boosterList[i]);
        }
    }

    internal void Hide()
    {
        uiElement.Hide();
    }

    private void OffAllToogle(PlaceBoosterEvent placeEventData)
    {
        if (placeEventData.IsSuccess)
        {
            // Only a successful placement uses up a booster, but all toggles are cleared either
            // way.
            boosterDict[(byte)placeEventData.Type].DecreaseQuantity();
        }
        toggleGroup.SetAllTogglesOff();
    }

    public void Show()
    {
        uiElement.Show();
    }

    /// <summary>
    /// Pulses each default booster to OneP2 scale and back, one every 0.2 seconds, for five full
    /// passes over the array.
    /// </summary>
    IEnumerator CoShowRemindEffect()
    {
        int index = 0;
        int count = 0;
        while (count < 5)
        {
            Transform booster = defaultBoosters[index];
            booster.DOScale(Vector3Utils.OneP2, 0.2f).OnComplete(() =>
            {
                booster.DOScale(Vector3Utils.One, 0.2f);
            });
            yield return WaitUtils.Wait0p2Sec;
            // count grows only when index wraps around, so an empty defaultBoosters array never
            // gets here without failing on the index.
            if (++index == defaultBoosters.Length)
            {
                index = 0;
                count++;
            }
        }
        // Cleared so that ShowRemindEffect can start the effect again.
        remindEffect = null;
    }

    public void ShowRemindEffect()
    {
        // At most one reminder runs at a time; calls while it is running are ignored.
        if (remindEffect == null)
        {
            remindEffect = StartCoroutine(CoShowRemindEffect());
        }
    }

    public void CancelRemindEffect()
    {
        if (remindEffect != null)
        {
            StopCoroutine(remindEffect);
            remindEffect = null;
        }
    }
}
