/*
 * Draws one row of the online-event leaderboard: the place, name and point count, plus
 * place-driven decoration, and lets the player preview the reward for that place. The list owner
 * calls SetItemData and then SetPlace for each row. SetPlace picks the shield and arrow for places
 * that move up or down a league and the gift box and star for reward places, and stores that
 * place's reward list in arrReward. PreviewReward turns the stored list into preview entries,
 * lifts the gift box and sun above neighbouring rows, and asks the main menu's preview panel to
 * show them. OnClosePreviewReward undoes that when the panel reports back. Listeners live only
 * between OnEnable and OnDisable, so a pooled row listens only while it is active.
 */
using DG.Tweening;
using System.Collections.Generic;
using ValtaRa.Utils;
using CalreVex;
using Polyglot;
using SuperScrollView;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BotItemUI : MonoBehaviour
{
    /// <summary>
    /// Star icons for places one to three, indexed 0 to 2 by SetPlace.
    /// </summary>
    [SerializeField] private Sprite[] iconStars;

    /// <summary>
    /// Gift box sprites: indexes 0 to 2 for places one to three, and index 3 for the configured
    /// fourth-place range.
    /// </summary>
    [SerializeField] private Sprite[] imgGiftBoxs;

    /// <summary>
    /// Index 0 is used for rows in the promotion zone and index 1 for rows in the demotion zone.
    /// </summary>
    [SerializeField] private Sprite[] imgUpDown;

    /// <summary>
    /// Indexed by league: imgShield[leagueId] marks promotion and imgShield[leagueId - 2] marks
    /// demotion. For example, leagueId 3 uses index 3 going up and index 1 going down.
    /// </summary>
    [SerializeField] private Sprite[] imgShield;

    [SerializeField] private Sprite[] iconEventSprites;

    [SerializeField] private Image imgEvent;
    [SerializeField] private Image iconStar;
    [SerializeField] private Image iconAvatar;
    [SerializeField] private Image imgUpDownLeague;
    [SerializeField] private Image imgGiftBox;
    [SerializeField] private Image imgSelect;
    [SerializeField] private Image imgArrow;
    [SerializeField] private TextMeshProUGUI txtPlace;
    [SerializeField] private TextMeshProUGUI txtName;
    [SerializeField] private TextMeshProUGUI txtNumerRocket;
    [SerializeField] private Transform imgSun;
    [SerializeField] private RectTransform rectTransform;
    [SerializeField] private Canvas giftBoxCanvas;
    [SerializeField] private Canvas imgSunCanvas;

    [HideInInspector] public int currentPoint;
    
    /// <summary>
    /// The first three colours tint the names at places one to three; nameColorNormalPlace is used
    /// for every other place.
    /// </summary>
    private Color nameColor1Place = new Color(221f / 255f, 161f / 255f, 31f / 255f);
    private Color nameColor2Place = new Color(0f, 162f / 255f, 231f / 255f);
    private Color nameColor3Place = new Color(239f / 255f, 108f / 255f, 43f / 255f);
    private Color nameColorNormalPlace = new Color(190f / 255f, 126f / 255f, 20f / 255f);
    /// <summary>
    /// Target angle for one full turn of the sun; it is set in Start.
    /// </summary>
    private Vector3 vtRotate;
    /// <summary>
    /// Number of leagues, refreshed on each SetPlace; a promotion shield is shown only below this
    /// league.
    /// </summary>
    private int leagueNumber;
    /// <summary>
    /// Set to Vector3.one in Start and used as the resting scale of the gift box after a preview
    /// closes.
    /// </summary>
    private Vector3 vector3;
    /// <summary>
    /// Reward list for this row's place, assigned by SetPlace only in the reward branches and read
    /// by PreviewReward.
    /// </summary>
    private List<PairIntLong> arrReward;
    private OnlineEventElectricUI popupOnline;
    
    /// <summary>
    /// Resets the sun to angle 0 first so the tween starts from a known angle. It then spins one
    /// full turn every 10 seconds at constant speed, looping forever; Incremental loops continue
    /// from the last angle rather than snapping back.
    /// </summary>
    private void Start()
    {
        vector3 = Vector3.one;

        vtRotate = new Vector3(0, 0, 360);

        imgSun.rotation = Quaternion.Euler(0, 0, 0);
        imgSun.DORotate(vtRotate, 10, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
        
        SetImageIconEvent();
    }

    /// <summary>
    /// Looks up the event icon in the config by the profile's current event type.
    /// </summary>
    private void SetImageIconEvent()
    {
        imgEvent.sprite = SerializedSingleton<GameManager>.Instance.onlineEventConfig.iconEventDict[SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineEventsProfile.OnlineEventType];
    }

    /// <summary>
    /// Paired with OnDisable so that deactivated pooled rows stop reacting to preview and Facebook
    /// events.
    /// </summary>
    private void OnEnable()
    {
        EventManager.Instance.AddListener<PreviewRewardEvent>(OnClosePreviewReward);
        EventManager.Instance.AddListener<FacebookEvent>(FacebookEventCallback);
    }

    /// <summary>
    /// Only the player's own row, the one whose imgSelect is showing, reacts. A user-info change
    /// copies the logged-in Facebook name into both the profile and the label; any other Facebook
    /// event resets both to the config's default player name.
    /// </summary>
    private void FacebookEventCallback(FacebookEvent e)
    {
        if (e.isChangeUserInfo)
        {
            if (imgSelect.IsActive())
            {
                SerializedSingleton<GameManager>.Instance.PlayerProfile.PlayerName = Singleton<FacebookController>.Instance.LoggedInUserInfo.Name;
                txtName.text = Singleton<FacebookController>.Instance.LoggedInUserInfo.Name;
            }
        }
        else
        {
            if (imgSelect.IsActive())
            {
                // Chained assignment: the config name goes into the profile first, and that same
                // value then goes into the label.
                txtName.text = SerializedSingleton<GameManager>.Instance.PlayerProfile.PlayerName = SerializedSingleton<GameManager>.Instance.gameConfig.PlayerName;
            }
        }
    }

    private void OnDisable()
    {
        EventManager.Instance.RemoveListener<PreviewRewardEvent>(OnClosePreviewReward);
        EventManager.Instance.RemoveListener<FacebookEvent>(FacebookEventCallback);
    }

    /// <summary>
    /// place is zero-based, so index 0 shows "1". The highlight marks the row whose InitPlace
    /// equals the configured player start place, which is the player's own row.
    /// </summary>
    public void SetItemInfo(BotInfoOnlineEvent botInfo, int place)
    {
        txtPlace.text = (place + 1).ToString();
        txtName.text = botInfo.Name;
        txtNumerRocket.text = botInfo.CurrentPoint.ToString();
        if (botInfo.InitPlace == SerializedSingleton<GameManager>.Instance.gameConfig.playerInitPlaceOnlineEvent)
        {
            imgSelect.enabled = true;
        }
        else
        {
            imgSelect.enabled = false;
        }
    }

    /// <summary>
    /// currPlace is one-based. Places 1 to 3 hide the number text and take their own name colour;
    /// every other place shows the number.
    /// </summary>
    private void SetColorName(int currPlace)
    {
        if (currPlace == 1)
        {
            txtName.color = nameColor1Place;
            txtPlace.enabled = false;
        }
        else if (currPlace == 2)
        {
            txtName.color = nameColor2Place;
            txtPlace.enabled = false;
        }
        else if (currPlace == 3)
        {
            txtName.color = nameColor3Place;
            txtPlace.enabled = false;
        }
        else
        {
            txtName.color = nameColorNormalPlace;
            txtPlace.enabled = true;
        }
    }
    
    /// <summary>
    /// playerPlace is the zero-based index in the points-sorted list. leagueId is one-based, so
    /// league settings are read from fireworkShowInfos[leagueId - 1]. With UpLeageCount 5, places 1
    /// to 5 take the promotion branch. With 30 bots and DownLeageCount 5, the demotion branch
    /// covers places 30 - 5 + 1 = 26 to 30.
    /// </summary>
    public void SetPlace(int playerPlace)
    {
        //So cup
        int leagueId = SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineEventsProfile.BotLogicProfile.LeagueId;
        // So Bot tang top
        int botTopCount = SerializedSingleton<GameManager>.Instance.OnlineEventInfoData.fireworkShowInfos[leagueId - 1].UpLeageCount;
        // So Bot Rot check
        int botBottomCount = SerializedSingleton<GameManager>.Instance.OnlineEventInfoData.fireworkShowInfos[leagueId - 1].DownLeageCount;
        // So bot trong online Event
        int botNoOnlineEvent = SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineEventsProfile.BotLogicProfile.BotListLogicProfile.Count;

        txtPlace.text = (playerPlace + 1).ToString();
        int currPlace = playerPlace + 1;
        
        //change color
        SetColorName(currPlace);

        // So league
        leagueNumber = SerializedSingleton<GameManager>.Instance.OnlineEventInfoData.fireworkShowInfos.Count;

        //if place <= topPlace --> gift box up
        if (currPlace <= botTopCount)
        {
            // The top league (leagueId == leagueNumber) has no next league, so its shield sprite
            // is left as it is.
            if (leagueId < leagueNumber)
            {
                SetItemSprite(ref imgUpDownLeague, imgShield[leagueId]);
            }

            SetItemSprite(ref imgArrow, imgUpDown[0]);

            imgSun.gameObject.SetActive(true);
        }
        // if place >botBottomPlace --> gift box down
        else if (currPlace >= (botNoOnlineEvent - botBottomCount + 1))
        {
            imgUpDownLeague.enabled = true;
            // League 1 has no lower league, so no demotion shield sprite is assigned there.
            if (leagueId > 1)
            {
                SetItemSprite(ref imgUpDownLeague, imgShield[leagueId - 2]);
            }

            SetItemSprite(ref imgArrow, imgUpDown[1]);

            imgSun.gameObject.SetActive(false);
        }
        else
        {
            imgUpDownLeague.gameObject.SetActive(false);
            imgGiftBox.gameObject.SetActive(false);
            iconStar.gameObject.SetActive(false);
            imgArrow.gameObject.SetActive(false);
            imgSun.gameObject.SetActive(false);
        }

        // The reward block runs independently of the up/down block. Places match TOP1, TOP2 or
        // TOP3 exactly, or fall inside the inclusive range top4OnlineEvent[0] to
        // top4OnlineEvent[1].
        if (currPlace == SerializedSingleton<GameManager>.Instance.gameConfig.TOP1_ONLINE_EVENT)
        {
            SetItemSprite(ref imgGiftBox, imgGiftBoxs[0]);
            SetItemSprite(ref iconStar, iconStars[0]);
            arrReward = SerializedSingleton<GameManager>.Instance.OnlineEventInfoData.fireworkShowInfos[leagueId - 1].FirstPlaceReward;
        }
        else if (currPlace == SerializedSingleton<GameManager>.Instance.gameConfig.TOP2_ONLINE_EVENT)
        {
            SetItemSprite(ref imgGiftBox, imgGiftBoxs[1]);
            SetItemSprite(ref iconStar, iconStars[1]);
            arrReward = SerializedSingleton<GameManager>.Instance.OnlineEventInfoData.fireworkShowInfos[leagueId - 1].SecondPlaceReward;
        }
        else if (currPlace == SerializedSingleton<GameManager>.Instance.gameConfig.TOP3_ONLINE_EVENT)
        {
            SetItemSprite(ref imgGiftBox, imgGiftBoxs[2]);
            SetItemSprite(ref iconStar, iconStars[2]);
            arrReward = SerializedSingleton<GameManager>.Instance.OnlineEventInfoData.fireworkShowInfos[leagueId - 1].ThirdPlaceReward;
        }
        else if (currPlace >= SerializedSingleton<GameManager>.Instance.gameConfig.top4OnlineEvent[0] &&
                 currPlace <= SerializedSingleton<GameManager>.Instance.gameConfig.top4OnlineEvent[1])
        {
            SetItemSprite(ref imgGiftBox, imgGiftBoxs[3]);
            iconStar.gameObject.SetActive(false);
            arrReward = SerializedSingleton<GameManager>.Instance.OnlineEventInfoData.fireworkShowInfos[leagueId - 1].FourToTenPlaceReward;
        }
        else
        {
            // Outside every reward place this also hides the sun, even when the promotion branch
            // above had shown it.
            imgSun.gameObject.SetActive(false);
            iconStar.gameObject.SetActive(false);
            imgGiftBox.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Activating the GameObject here undoes any SetActive(false) left over from an earlier
    /// SetPlace on this pooled row.
    /// </summary>
    private void SetItemSprite(ref Image img, Sprite sp)
    {
        img.sprite = sp;
        img.gameObject.SetActive(true);
    }
    
    /// <summary>
    /// Called before SetPlace with the same zero-based index. On the player's row, the profile's
    /// PlayerName replaces the bot's stored name.
    /// </summary>
    public void SetItemData(BotInfoOnlineEvent botInfo, int itemIndex)
    {
        txtPlace.text = (itemIndex + 1).ToString();
        txtName.text = botInfo.Name;
        txtNumerRocket.text = botInfo.CurrentPoint.ToString();

        if (botInfo.InitPlace == SerializedSingleton<GameManager>.Instance.gameConfig.playerInitPlaceOnlineEvent)
        {
            imgSelect.enabled = true;
            txtName.text = SerializedSingleton<GameManager>.Instance.PlayerProfile.PlayerName;
        }
        else
        {
            imgSelect.enabled = false;
        }
    }
    
    /// <summary>
    /// Each pair's Key is read as the reward type. Its Value is narrowed to int for the sprite
    /// lookup, while the full long value is shown as text.
    /// </summary>
    public void PreviewReward()
    {
        List<PreviewReward> previewRewardList = new List<PreviewReward>();
        for (int i = 0; i < arrReward.Count; i++)
        {
            PreviewReward previewReward = new PreviewReward();
            int rewardType = arrReward[i].Key;
            int rewardParam = (int)arrReward[i].Value;
            previewReward.sprite =
                SerializedSingleton<GameManager>.Instance.SpriteCollection.GetGiftRewardSprite(
                    (RewardType) rewardType,
                    rewardParam);
            previewReward.valueOrName = arrReward[i].Value.ToString();
            previewRewardList.Add(previewReward);
        }
            
            
        // The panel is anchored 4 world units left of this row and opens right-to-left.
        Vector2 pos = rectTransform.position;
        pos.x -= 4f;
        
        // Overriding sorting with orders 10 and 11 on the "UI" layer draws the sun, and the gift
        // box above it, over other rows. Order 11 is also what OnClosePreviewReward checks to
        // recognise this row.
        imgSunCanvas.overrideSorting = true;
        imgSunCanvas.sortingOrder = 10;
        imgSunCanvas.sortingLayerName = "UI";
        
        giftBoxCanvas.overrideSorting = true;
        giftBoxCanvas.sortingOrder = 11;
        giftBoxCanvas.sortingLayerName = "UI";

        // Records the gift box's current position and scale so the tween chain below can return to
        // them.
        Vector2 initGiftBoxPos = imgGiftBox.transform.position;
        Vector3 initGiftBoxScale = imgGiftBox.transform.localScale;
        
        // The gift box grows to 1.5x in 0.15 s, then moves to its recorded position with InBack,
        // then returns to its recorded scale with OutBack. Each step starts in the previous step's
        // OnComplete.
        imgGiftBox.transform.DOScale(vector3 * 1.5f, 0.15f).OnComplete(() => {
            imgGiftBox.transform.DOMove(initGiftBoxPos, 0.15f).SetEase(Ease.InBack).OnComplete(() => {
                imgGiftBox.transform.DOScale(initGiftBoxScale, 0.15f).SetEase(Ease.OutBack);
            });
        });
        
        Singleton<MainMenuUIController>.Instance.PreviewRewardUI.SetPositionPanel(PreviewDirectionEnum.RightToLeft, pos);
        Singleton<MainMenuUIController>.Instance.PreviewRewardUI.ShowRewardPreview("T_PULU_D_2", previewRewardList);
    }
    
    /// <summary>
    /// Every enabled row receives this event. Only one whose gift-box canvas still has sorting
    /// order 11 from PreviewReward scales back to 1 and then drops the sorting overrides, so the
    /// rows draw in normal order again.
    /// </summary>
    private void OnClosePreviewReward(PreviewRewardEvent preview)
    {
        if (preview.isCallBack)
        {
            if (giftBoxCanvas.sortingOrder == 11)
            {
                imgGiftBox.transform.DOScale(vector3, 0.15f).OnComplete(() =>
                {
                    imgSunCanvas.overrideSorting = false;
                    giftBoxCanvas.overrideSorting = false;
                });
            }
        }
    }
}
