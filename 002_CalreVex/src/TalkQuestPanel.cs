/*
 * Runs a scripted quest conversation panel: ShowTalkQuestPanel loads the quest's list of
 * TalkQuestInfo entries, and each tap on btnTapContinue moves conversionStep through that list.
 * Character prefabs come from the GameManager pooler at spawn positions and are tweened with
 * DOTween to talk positions supplied by MainMenuUIController. A character is swapped when an entry
 * names a different one, and all of them go back to the pooler when the list ends. Dialogue
 * entries are typed out one character at a time in txtConversion, with the speaker enlarged and
 * its icon pulsing; monologue entries move the characters out, darken the blur image and fade
 * their sentence into txtTime. Coroutines and tween callbacks share conversionStep, isRunningText
 * and the scratch vectors, so the order in which they set these fields decides what the next tap
 * does.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using CalreVex;
using Polyglot;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Sirenix.OdinInspector;

public class TalkQuestPanel : BaseUI
{
    #region Serialize Field
    /// <summary>
    /// Only indices 1 and 2 are read, by SetConversionIconInit, to pick the icon sprite for
    /// UserTalk and AnotherUserTalk conversations.
    /// </summary>
    [Title("Other"), SerializeField]
    private Sprite[] conversionSprites;
    [SerializeField] private Button btnTapContinue;
    [SerializeField] private string tapToContinueKey;
    [SerializeField] private AudioClip talkQuestSound;

    [Title("Image"), SerializeField] private Image iconConversionLeft;
    [SerializeField] private Image iconConversionRight;
    [SerializeField] private Image imgBarContent;
    [SerializeField] private Image imgLeftCharacter;
    [SerializeField] private Image imgRightCharacter;
    [SerializeField] private Image imgBlur;
    [SerializeField] private Image imgBg;

    [Title("Text"), SerializeField] private TextMeshProUGUI txtConversion;
    [SerializeField] private TextMeshProUGUI txtTime;
    [SerializeField] private TextMeshProUGUI txtTapContinue;
    [SerializeField] private LocalizedTextMeshProUGUI txtLeftNameCharacter;
    [SerializeField] private LocalizedTextMeshProUGUI txtRightNameCharacter;
    
    [Title("GameObject"), SerializeField] private GameObject leftTransformCharacter;
    [SerializeField] private GameObject rightTransformCharacter;
    [SerializeField] private GameObject barNameLeft;
    [SerializeField] private GameObject barNameRight;

    [SerializeField] private Material blurMaterial;

    /// <summary>
    /// Parallel to gameObjectList: entry i is the prefab that produced instance i, and
    /// CoCharacterMoveOutScreen hands each pair back to the pooler together. Every Add to one list
    /// is matched by an Add to the other.
    /// </summary>
    private List<GameObject> prefabCharacterList;
    private List<GameObject> gameObjectList;
    /// <summary>
    /// Entries of the current quest, indexed by conversionStep; null until ShowPanel runs, which is
    /// what TapToContinue checks.
    /// </summary>
    private List<TalkQuestInfo> talkQuestInfoList;

    /// <summary>
    /// Index of the entry the next tap acts on. It advances when a line finishes typing, when a tap
    /// skips the typing, or after the opening monologue fade; once it reaches the list count, the
    /// next tap closes the panel.
    /// </summary>
    private int conversionStep;
    /// <summary>
    /// Despite its name, true means no line is being typed: ShowText sets it false while revealing
    /// characters and true when done, and CoTapToContinue treats false as a request to reveal the
    /// full line instead of advancing.
    /// </summary>
    private bool isRunningText;
    /// <summary>
    /// Instances currently shown on each side; CoChangeCharacter replaces them, while the previous
    /// instances stay in gameObjectList until the conversation ends.
    /// </summary>
    private GameObject leftCharacter, rightCharacter;

    private CharacterMotion leftMotionCharacter, rightMotionCharacter;
    private WaitForSeconds waitText = WaitUtils.Wait0p01Sec, waitChangeCharacter = WaitUtils.Wait0p6Sec;

    /// <summary>
    /// Anchored positions of the text bar: posInitBarContent (y -83) is where it starts and is sent
    /// back to, posBarContentInHome (y 79) is where it sits while characters talk.
    /// </summary>
    private Vector2 posInitBarContent = new Vector2(0f, -83f), posBarContentInHome = new Vector2(0f, 79f);
    /// <summary>
    /// Reused for txtTime; only its alpha changes, set to the start opacity of each fade.
    /// </summary>
    private Color colorTextTime = new Color(1f, 1f, 1f, 1f);

    /// <summary>
    /// Shared scale vectors: vetorScale (2, 2, 2) is for the speaking character and vetorOne (1.3,
    /// 1.3, 1) for a listener and for the icons. Their x sign is set before each use, positive for
    /// the left side and negative to mirror the right side, because the same field serves both.
    /// </summary>
    private Vector3 vetorScale = Vector3.one * 2, vetorOne = new Vector3(1.3f, 1.3f, 1f);
    private WaitForSeconds waitCharacterMoveInScreen, waitCharacterMoveOutScreen;
    private float moveDuration = 0.3f;
    /// <summary>
    /// Names of characters already spawned by SpawnCharacterInit, used to avoid spawning one twice;
    /// the scan stops at two names.
    /// </summary>
    private List<string> nameCharacters = new List<string>(3);
    private WaitForSeconds waitFadeText = WaitUtils.Wait0p4Sec;
    /// <summary>
    /// duration and xySacleIcon drive the speaker icon pulse: scale 1.2 and back every 0.1 s,
    /// looping until SetDeafultIconConversion kills it.
    /// </summary>
    private float duration = 0.1f, xySacleIcon = 1.2f;
    #endregion

    #region MonoBehaviour CallBacks
    /// <summary>
    /// Sets up the tap button, an endless 0.7 s yo-yo pulse of the tap prompt to 1.1 scale, the
    /// empty character lists, and the two move waits: moveDuration * 2 = 0.6 s for moving in and
    /// moveDuration = 0.3 s for moving out.
    /// </summary>
    private void Start()
    {
        btnTapContinue.onClick.AddListener(TapToContinue);

        txtTapContinue.transform.DOScaleX(1.1f, 0.7f).SetLoops(-1, LoopType.Yoyo)
            .SetEase(Ease.Linear);
        txtTapContinue.transform.DOScaleY(1.1f, 0.7f).SetLoops(-1, LoopType.Yoyo)
            .SetEase(Ease.Linear);

        gameObjectList = new List<GameObject>();
        prefabCharacterList = new List<GameObject>();

        waitCharacterMoveInScreen = new WaitForSeconds(moveDuration * 2);
        waitCharacterMoveOutScreen = new WaitForSeconds(moveDuration);
    }
    #endregion

    #region Public Method
    /// <summary>
    /// Jumps to the end of the list, so the next tap that is not skipping typing takes the closing
    /// branch of CoTapToContinue. If a line is still typing, the skip branch raises the step to
    /// count + 1, which still closes on the following tap.
    /// </summary>
    public void SetStep()
    {
        conversionStep = talkQuestInfoList.Count;
    }

    /// <summary>
    /// Ignores taps until ShowPanel has loaded a list. Each call starts a new CoTapToContinue, so
    /// only the button's interactable flag keeps taps from overlapping.
    /// </summary>
    public void TapToContinue()
    {
        if (talkQuestInfoList != null)
        {
            StartCoroutine(CoTapToContinue());
        }
    }
    #endregion

    #region Coroutines
    IEnumerator CoTapToContinue()
    {
        // A tap while a line is typing only finishes it: every character is made visible,
        // StopAllCoroutines ends the ShowText reveal along with any other coroutine on this panel,
        // and the step advances just as ShowText would have done at its end.
        if (!isRunningText)
        {
            SetDeafultIconConversion();

            txtConversion.maxVisibleCharacters = txtConversion.text.Length + 1;
            StopAllCoroutines();
            txtTapContinue.enabled = true;
            isRunningText = true;
            conversionStep++;
            yield break;
        }

        // Past the last entry: the bar slides back and the panel hides when that tween completes,
        // the characters leave and are returned to the pooler, and the main menu HUD and panels
        // come back before the decoration controller checks the quest.
        if (conversionStep >= talkQuestInfoList.Count)
        {
            ActiveConversionIcon(iconConversionLeft, iconConversionRight);
            imgBarContent.rectTransform.DOAnchorPos(posInitBarContent, moveDuration).OnComplete(() =>
            {
                uIElement.Hide(false);
            });
            StartCoroutine(CoCharacterMoveOutScreen(false, true));
            Singleton<MainMenuUIController>.Instance.DontClickPanel.Hide();
			Singleton<MainMenuUIController>.Instance.PlayerHudPanel.UiElement.Show();
            Singleton<MainMenuUIController>.Instance.ShowLeftRightBottomPanel();
            SerializedSingleton<DecorationController>.Instance.CheckFinishQuest();
            yield break;
        }

        // The button stays disabled during character moves; ShowText or a move or fade callback
        // re-enables it.
        btnTapContinue.interactable = false;
        // Characters are brought back to their talk positions when an earlier monologue moved them
        // out or they have not arrived yet.
        if (leftCharacter.transform.position != Singleton<MainMenuUIController>.Instance.GetLeftMovePositionTalkQuestCharacter ||
            rightCharacter.transform.position != Singleton<MainMenuUIController>.Instance.GetRightMovePositionTalkQuestCharacter)
        {
            yield return CoCharacterMoveInScene();
        }

        imgBlur.material.DOColor(Color.white, 0.25f);
        // A monologue entry sends both characters off screen with a black blur and fades its
        // sentence into txtTime; other entries fade txtTime out in 0.2 s.
        if (talkQuestInfoList[conversionStep].Type == (int) TalkType.Monologue) {
            btnTapContinue.interactable = false;
            yield return CoCharacterMoveOutScreen(true);
            yield return CoFadeTxtTime(0f, 1f, false);
        }
        else
        {
            txtTime.DOFade(0, 0.2f);
        }

        // Each side's name localization key holds the name of the prefab currently shown there, so
        // a different prefab name in the entry means that side must be swapped. Right is swapped
        // before left, and each swap waits for its own tween.
        var nameRightCharacter = txtRightNameCharacter.Key;
        if (!CheckGameObjectIsNull(talkQuestInfoList[conversionStep].RightCharacter) &&
            !nameRightCharacter.Equals(talkQuestInfoList[conversionStep].RightCharacter.name))
        {
            yield return CoChangeCharacter(talkQuestInfoList[conversionStep],
                TalkingCharacterType.Right);
        }

        var nameLeftCharacter = txtLeftNameCharacter.Key;
        if (!CheckGameObjectIsNull(talkQuestInfoList[conversionStep].LeftCharacter) &&
            !nameLeftCharacter.Equals(talkQuestInfoList[conversionStep].LeftCharacter.name))
        {
            yield return CoChangeCharacter(talkQuestInfoList[conversionStep],
                TalkingCharacterType.Left);
        }

        // Animations go to the current motion components, which CoChangeCharacter may have just
        // replaced; ShowText then types the line and advances the step.
        leftMotionCharacter.SetAnim(talkQuestInfoList[conversionStep].LeftAnim);
        rightMotionCharacter.SetAnim(talkQuestInfoList[conversionStep].RightAnim);
        StartCoroutine(ShowText(txtConversion));
    }

    /// <summary>
    /// Slides the bar to posInitBarContent, waits, then fills txtTime with the localized sentence
    /// at conversionStep and fades it from opacity to endValue over 5 s. Only the fade's completion
    /// re-enables the button and, with isTapContinue, advances the step; the coroutine itself
    /// returns after its two waits while the fade is still running.
    /// </summary>
    IEnumerator CoFadeTxtTime(float opacity, float endValue, bool isTapContinue)
    {
        imgBarContent.gameObject.SetActive(true);
        imgBarContent.rectTransform.DOAnchorPos(posInitBarContent, moveDuration);

        yield return waitFadeText;
        txtTime.text = Localization.Get(talkQuestInfoList[conversionStep].SentenceText);
        txtTime.enabled = true;
        colorTextTime.a = opacity;
        txtTime.color = colorTextTime;

        txtTime.DOFade(endValue, 5).OnComplete(() =>
        {
            btnTapContinue.interactable = true;
            if (isTapContinue)
            {
                conversionStep++;
            }
        });
        yield return waitFadeText;
    }

    /// <summary>
    /// Clears the line, hides the name bars and tweens both characters to their spawn positions,
    /// but only if both exist. When the right one arrives, both get listener scale 1.3 (left
    /// unmirrored, right mirrored), and with isClearObjectList every instance is handed back to the
    /// pooler with the prefab at the same index. When clearing, the coroutine does not wait.
    /// </summary>
    IEnumerator CoCharacterMoveOutScreen(bool blurImageIsBlackColor, bool isClearObjectList = false)
    {
        if (blurImageIsBlackColor)
        {
            imgBlur.material.DOColor(Color.black, 0.5f);
        }

        txtConversion.text = string.Empty;
        if (leftCharacter != null && rightCharacter != null)
        {
            barNameRight.gameObject.SetActive(false);
            barNameLeft.gameObject.SetActive(false);
            leftCharacter.transform.DOMove(Singleton<MainMenuUIController>.Instance.GetLeftPositonSpawnTalkQuestCharacter, moveDuration);
            rightCharacter.transform.DOMove(Singleton<MainMenuUIController>.Instance.GetRightPositionSpawnTalkQuestCharacter, moveDuration).OnComplete(() =>
            {

                vetorOne.x = Mathf.Abs(vetorOne.x);
                leftMotionCharacter.CharacterScale(vetorOne);
                
                vetorOne.x = -Mathf.Abs(vetorOne.x);
                rightMotionCharacter.CharacterScale(vetorOne);
                
                if (isClearObjectList && gameObjectList != null && prefabCharacterList != null)
                {
                    for (int i = 0; i < gameObjectList.Count; i++)
                    {
                        SerializedSingleton<GameManager>.Instance.Pooler.DestroyCharacter(
                            prefabCharacterList[i],
                            gameObjectList[i]);
                    }

                    gameObjectList.Clear();
                    prefabCharacterList.Clear();
                }
            });
        }

        if (!isClearObjectList)
        {
            yield return waitCharacterMoveOutScreen;
        }
    }

    /// <summary>
    /// Swaps one side: the old instance tweens back to that side's spawn position, and a new one
    /// from the pooler appears at the same spawn position, is recorded in both lists, scaled
    /// (mirrored on the right) and tweened to the talk position, where its icon and name bar are
    /// shown. The name key is set first, so later entries with the same prefab pass the check in
    /// CoTapToContinue. The line is hidden during the swap.
    /// </summary>
    IEnumerator CoChangeCharacter(TalkQuestInfo talkQuestInfo, TalkingCharacterType talkingType)
    {
        txtTapContinue.enabled = false;
        txtConversion.maxVisibleCharacters = 0;

        if (talkingType == TalkingCharacterType.Right)
        {
            ActiveConversionIcon(iconConversionLeft, iconConversionRight);
            txtRightNameCharacter.Key = talkQuestInfo.RightCharacter.name;
            barNameRight.gameObject.SetActive(false);
            rightCharacter.transform.DOMove(Singleton<MainMenuUIController>.Instance.GetRightPositionSpawnTalkQuestCharacter, moveDuration);
            rightCharacter =
                SerializedSingleton<GameManager>.Instance.Pooler.InstantiateCharacter(
                    talkQuestInfo.RightCharacter,
                    Singleton<MainMenuUIController>.Instance.GetRightPositionSpawnTalkQuestCharacter);
            gameObjectList.Add(rightCharacter);
            prefabCharacterList.Add(talkQuestInfo.RightCharacter);

            vetorOne.x = -Mathf.Abs(vetorOne.x);
            rightCharacter.transform.localScale = vetorOne;
            rightMotionCharacter = rightCharacter.GetComponent<CharacterMotion>();
            rightCharacter.transform.DOMove(Singleton<MainMenuUIController>.Instance.GetRightMovePositionTalkQuestCharacter, moveDuration).OnComplete(() =>
            {
                iconConversionRight.enabled = true;
                barNameRight.gameObject.SetActive(true);
            });
            yield return waitChangeCharacter;
        }
        else if (talkingType == TalkingCharacterType.Left)
        {
            ActiveConversionIcon(iconConversionLeft, iconConversionRight);
            txtLeftNameCharacter.Key = talkQuestInfo.LeftCharacter.name;
            barNameLeft.gameObject.SetActive(false);
            leftCharacter.transform.DOMove(Singleton<MainMenuUIController>.Instance.GetLeftPositonSpawnTalkQuestCharacter, moveDuration);
            leftCharacter =
                SerializedSingleton<GameManager>.Instance.Pooler.InstantiateCharacter(
                    talkQuestInfo.LeftCharacter,
                    Singleton<MainMenuUIController>.Instance.GetLeftPositonSpawnTalkQuestCharacter);
			gameObjectList.Add(leftCharacter);
            prefabCharacterList.Add(talkQuestInfo.LeftCharacter);

            vetorOne.x = Mathf.Abs(vetorOne.x);
            leftCharacter.transform.localScale = vetorOne;
            leftMotionCharacter = leftCharacter.GetComponent<CharacterMotion>();
            leftCharacter.transform.DOMove(Singleton<MainMenuUIController>.Instance.GetLeftMovePositionTalkQuestCharacter, moveDuration).OnComplete(() =>
            {
                iconConversionLeft.enabled = true;
                barNameLeft.gameObject.SetActive(true);
            });
            yield return waitChangeCharacter;
        }
    }

    /// <summary>
    /// Shows only the speaker's icon; a TalkingCharacter value that is neither Left nor Right
    /// leaves the icons as they are.
    /// </summary>
    void SetActiveConversionIcon(TalkQuestInfo talkQuestInfo)
    {
        if (talkQuestInfo.TalkingCharacter == (int) TalkingCharacterType.Left)
        {
            ActiveConversionIcon(iconConversionLeft, iconConversionRight, iconConversionLeft);
        }
        else if (talkQuestInfo.TalkingCharacter == (int) TalkingCharacterType.Right)
        {
            ActiveConversionIcon(iconConversionLeft, iconConversionRight, iconConversionRight);
        }
    }

    /// <summary>
    /// Hides both icons, then shows enableIcon if one is given; called with two arguments, it
    /// simply hides both.
    /// </summary>
    void ActiveConversionIcon(Image leftIconTalk, Image rightIconTalk, Image enableIcon = null)
    {
        leftIconTalk.enabled = false;
        rightIconTalk.enabled = false;
        if (enableIcon != null)
        {
            enableIcon.enabled = true;
        }
    }

    /// <summary>
    /// Enlarges the speaker to vetorScale and sets the other side to listener scale. Example: with
    /// left speaking, left gets (2, 2, 2) and right gets (-1.3, 1.3, 1).
    /// </summary>
    IEnumerator ShowText(TextMeshProUGUI txtMesh)
    {
        bool isLeftCharacterSay = talkQuestInfoList[conversionStep].TalkingCharacter == (int) TalkingCharacterType.Left;
        
        if (isLeftCharacterSay)
        {
            vetorScale.x = Mathf.Abs(vetorScale.x);
            leftMotionCharacter.CharacterScale(vetorScale);
            
            vetorOne.x = -Mathf.Abs(vetorOne.x);
            rightMotionCharacter.CharacterScale(vetorOne);
            
            iconConversionRight.enabled = false;
        }
        else
        {
            vetorScale.x = -Mathf.Abs(vetorScale.x);
            rightMotionCharacter.CharacterScale(vetorScale);
            
            vetorOne.x = Mathf.Abs(vetorOne.x);
            leftMotionCharacter.CharacterScale(vetorOne);
            
            iconConversionLeft.enabled = false;
        }

        yield return waitChangeCharacter;
		// If the step is already past the end, the button is enabled so the next tap can close the
		// panel, and nothing is typed.
		if (conversionStep >= talkQuestInfoList.Count)
		{
			btnTapContinue.interactable = true;
			yield break;
		}

        SetActiveConversionIcon(talkQuestInfoList[conversionStep]);
        txtConversion.gameObject.SetActive(true);
        txtConversion.text = Localization.Get(talkQuestInfoList[conversionStep].SentenceText);
        // The speaker's icon pulses endlessly until SetDeafultIconConversion kills its tweens.
        if (isLeftCharacterSay)
        {
            iconConversionLeft.transform.DOScaleY(xySacleIcon, duration).SetLoops(-1, LoopType.Yoyo);
            iconConversionLeft.transform.DOScaleX(xySacleIcon, duration).SetLoops(-1, LoopType.Yoyo);
        }
        else
        {
            iconConversionRight.transform.DOScaleY(xySacleIcon, duration).SetLoops(-1, LoopType.Yoyo);
            iconConversionRight.transform.DOScaleX(xySacleIcon, duration).SetLoops(-1, LoopType.Yoyo);
        }

        // From here the line counts as typing, so a tap takes the skip branch of CoTapToContinue.
        isRunningText = false;
        btnTapContinue.interactable = true;
        txtTapContinue.enabled = false;
        // Reveals one more character per waitText, from 0 up to the full length: a text of length
        // 2 is shown with 0, 1 and then 2 visible characters.
        for (int i = 0; i < txtMesh.text.Length + 1; i++)
        {
            txtMesh.maxVisibleCharacters = i;
            yield return waitText;
        }

        // Reached only when the reveal ends without a tap; it sets the same end state as the skip
        // branch, then moves the step on.
        SetDeafultIconConversion();

        txtTapContinue.enabled = true;
        isRunningText = true;
        btnTapContinue.interactable = true;
        conversionStep++;
    }
 
    /// <summary>
    /// Kills the pulse tweens on both icons and tweens both back to (1.3, 1.3, 1) in 0.2 s; x is
    /// forced positive for both, so the icons are not mirrored here.
    /// </summary>
    void SetDeafultIconConversion()
    {
        iconConversionLeft.transform.DOKill();
        iconConversionRight.transform.DOKill();

        vetorOne.x = Mathf.Abs(vetorOne.x);
        iconConversionLeft.transform.DOScale(vetorOne, 0.2f);
        
        vetorOne.x = Mathf.Abs(vetorOne.x);
        iconConversionRight.transform.DOScale(vetorOne, 0.2f);
    }

    void SetCharacterNormalAnim()
    {
        if (leftMotionCharacter != null && rightMotionCharacter != null)
        {
            leftMotionCharacter.SetAnim(AnimatorParameters.Normal);
            rightMotionCharacter.SetAnim(AnimatorParameters.Normal);
        }
    }

    public void ShowTalkQuestPanel(int idQuest)
    {
        StartCoroutine(CoShowTalkQuestPanel(idQuest));
    }

    /// <summary>
    /// Waits one frame before ShowPanel.
    /// </summary>
    IEnumerator CoShowTalkQuestPanel(int idQuest)
    {
        yield return WaitUtils.WaitForFrame;
        ShowPanel(idQuest);
    }
    
    /// <summary>
    /// Disables the button, hides the icons and the line, and loads the quest's entries from the
    /// GameManager dictionary by id. The HUD hiding, icon sprite choice and panel showing run in
    /// the callback passed to CheckAndShowPopupFromQueue.
    /// </summary>
    public void ShowPanel(int idQuest)
    {
        btnTapContinue.interactable = false;
        ActiveConversionIcon(iconConversionLeft, iconConversionRight);
        txtConversion.gameObject.SetActive(false);

        talkQuestInfoList = SerializedSingleton<GameManager>.Instance.ClassifiedTalkQuestInfoData.TalkQuestDict[idQuest];

        Singleton<MainMenuUIController>.Instance.CheckAndShowPopupFromQueue(() =>
        {
            Singleton<MainMenuUIController>.Instance.PlayerHudPanel.UiElement.Hide();
            SetConversionIconInit();
            uIElement.Show(false);
        });
    }
    #endregion

    #region Helper Methods
    /// <summary>
    /// Spawns the opening pair of characters and starts the conversation. An entry adds its left
    /// character if that character is not yet spawned and the entry is the first or the entry
    /// before it had no left character; otherwise it tries its right character under the same rule.
    /// The scan stops at two names. Example: entries (A, none) then (A, B) spawn A at i = 0, then B
    /// at i = 1, because A is already listed and entry 0 had no right character.
    /// </summary>
    public void SpawnCharacterInit()
    {
        nameCharacters.Clear();
        
        // Marks no line as typing, so the first TapToContinue advances rather than skips.
        isRunningText = true;
        var talkQuestInfoCount = talkQuestInfoList.Count;
        for (int i = 0; i < talkQuestInfoCount; i++)
        {
            var leftCharacterIsNotNull = !CheckGameObjectIsNull(talkQuestInfoList[i].LeftCharacter);
            if (leftCharacterIsNotNull && !nameCharacters.Contains(talkQuestInfoList[i].LeftCharacter.name))
            {
                if (i > 0)
                {
                    if (talkQuestInfoList[i-1].LeftCharacter == null)
                    {
                        AddListLeftCharacter(i);
                    }
                }
                else
                {
                    AddListLeftCharacter(i);
                }
            }
            else if(!CheckGameObjectIsNull(talkQuestInfoList[i].RightCharacter) && !nameCharacters.Contains(talkQuestInfoList[i].RightCharacter.name))
            {
                if (i > 0)
                {
                    if (talkQuestInfoList[i-1].RightCharacter == null)
                    {
                        AddListRightCharacter(i);
                    }
                }
                else
                {
                    AddListRightCharacter(i);
                }
            }

            if (nameCharacters.Count >= 2)
            {
                break;
            }
        }

        // A list opening with a monologue darkens the blur and fades its sentence in, advancing
        // the step once the fade ends; otherwise the characters move in and the first tap is
        // triggered automatically.
        if (talkQuestInfoList.Count > 0 && talkQuestInfoList[0].Type == (int) TalkType.Monologue)
        {
            imgBlur.material.DOColor(Color.black, 0.2f);
            StartCoroutine(CoFadeTxtTime(0f, 1f, true));
        }
        else
        {
            StartCoroutine(CoCharacterMoveInScene(true));
        }
    }

    /// <summary>
    /// Spawns the entry's right character from the pooler at the right spawn position, records it
    /// in both lists and in nameCharacters, points the right name key and motion at it, and mirrors
    /// it with x -1.3.
    /// </summary>
    void AddListRightCharacter(int questIndex)
    {
        nameCharacters.Add(talkQuestInfoList[questIndex].RightCharacter.name);
        rightCharacter =
            SerializedSingleton<GameManager>.Instance.Pooler.InstantiateCharacter(
                talkQuestInfoList[questIndex].RightCharacter,
                Singleton<MainMenuUIController>.Instance.GetRightPositionSpawnTalkQuestCharacter);
        gameObjectList.Add(rightCharacter);
        prefabCharacterList.Add(talkQuestInfoList[questIndex].RightCharacter);

        txtRightNameCharacter.Key = talkQuestInfoList[questIndex].RightCharacter.name;
        rightMotionCharacter = rightCharacter.GetComponent<CharacterMotion>();
        
        vetorOne.x = -Mathf.Abs(vetorOne.x);
        rightCharacter.transform.localScale = vetorOne;
    }
    
    /// <summary>
    /// Left counterpart of AddListRightCharacter, with a positive x scale.
    /// </summary>
    void AddListLeftCharacter(int questIndex)
    {
        nameCharacters.Add(talkQuestInfoList[questIndex].LeftCharacter.name);
        leftCharacter =
            SerializedSingleton<GameManager>.Instance.Pooler.InstantiateCharacter(
                talkQuestInfoList[questIndex].LeftCharacter,
                Singleton<MainMenuUIController>.Instance.GetLeftPositonSpawnTalkQuestCharacter);
        gameObjectList.Add(leftCharacter);
        prefabCharacterList.Add(talkQuestInfoList[questIndex].LeftCharacter);

        txtLeftNameCharacter.Key = talkQuestInfoList[questIndex].LeftCharacter.name;
        leftMotionCharacter = leftCharacter.GetComponent<CharacterMotion>();
        
        vetorOne.x = Mathf.Abs(vetorOne.x);
        
        leftCharacter.transform.localScale = vetorOne;
    }
    
    /// <summary>
    /// Makes the blur white, clears the line and, if both characters exist, chains three 0.3 s
    /// tweens: the bar to posBarContentInHome, then the left character, then the right character to
    /// their talk positions. The last tween enables the character holders, name bars and button
    /// and, with isTapContinue, calls TapToContinue to start the first line. The coroutine itself
    /// waits 0.6 s, while the chain takes 0.9 s.
    /// </summary>
    IEnumerator CoCharacterMoveInScene(bool isTapContinue = false)
    {
        txtTime.enabled = false;
        imgBlur.material.DOColor(Color.white, 0.25f);
        txtConversion.text = string.Empty;
        if (leftCharacter != null && rightCharacter != null)
        {
            imgBarContent.gameObject.SetActive(transform);
            imgBarContent.rectTransform.DOAnchorPos(posBarContentInHome, moveDuration).OnComplete(() =>
            {
                leftCharacter.transform.DOMove(Singleton<MainMenuUIController>.Instance.GetLeftMovePositionTalkQuestCharacter,moveDuration)
                    .OnComplete(() =>
                    {
                        rightCharacter.transform.DOMove(Singleton<MainMenuUIController>.Instance.GetRightMovePositionTalkQuestCharacter, moveDuration).OnComplete(() =>
                        {
                            leftTransformCharacter.SetActive(true);
                            rightTransformCharacter.SetActive(true);
                            btnTapContinue.interactable = true;
                            barNameLeft.gameObject.SetActive(true);
                            barNameRight.gameObject.SetActive(true);
                            if (isTapContinue)
                            {
                                TapToContinue();
                            }
                        });
                    });
            });
        }

        yield return waitCharacterMoveInScreen;
    }

    /// <summary>
    /// Picks the shared icon sprite from the first entry's type; a monologue opening uses the
    /// second entry's type, so such a list is expected to have two entries. Types that match none
    /// of these leave the sprites unchanged.
    /// </summary>
    void SetConversionIconInit()
    {
        if (talkQuestInfoList[0].Type == (int) TalkType.UserTalk)
        {
            iconConversionLeft.sprite = iconConversionRight.sprite = conversionSprites[1];
        }
        else if (talkQuestInfoList[0].Type == (int) TalkType.AnotherUserTalk)
        {
            iconConversionLeft.sprite = iconConversionRight.sprite = conversionSprites[2];
        }
        else if (talkQuestInfoList[0].Type == (int) TalkType.Monologue)
        {
            if (talkQuestInfoList[1].Type == (int) TalkType.UserTalk)
            {
                iconConversionLeft.sprite = iconConversionRight.sprite = conversionSprites[1];
            }
            else if (talkQuestInfoList[1].Type == (int) TalkType.AnotherUserTalk)
            {
                iconConversionLeft.sprite = iconConversionRight.sprite = conversionSprites[2];
            }
        }
    }

    /// <summary>
    /// Resets the step to 0, hides the character holders, name bars and bar, and places the bar at
    /// posInitBarContent, where CoCharacterMoveInScene and CoFadeTxtTime start from.
    /// </summary>
    public void SetPositionLeftRightCharacterInit()
    {
        conversionStep = 0;
		leftTransformCharacter.SetActive(false);
		rightTransformCharacter.SetActive(false);
		imgBarContent.gameObject.SetActive(false);
        imgBarContent.rectTransform.anchoredPosition = posInitBarContent;

        barNameLeft.SetActive(false);
        barNameRight.SetActive(false);
    }
    
    /// <summary>
    /// Uses Unity's overloaded equality, so a destroyed object also counts as null.
    /// </summary>
    bool CheckGameObjectIsNull(GameObject obj)
    {
        return obj == null ? true : false;
    }
	#endregion

	#region override methods

	/// <summary>
	/// Resets the blur to white and shows it, hides txtTime, switches to the talk music and shows
	/// bg after a frame. The background image comes from the first entry only.
	/// </summary>
	public override void OnInAnimationStart()
	{
		base.OnInAnimationStart();
		imgBlur.material.SetColor("_Color", Color.white);
		imgBlur.enabled = true;
		txtTime.enabled = false;
		Singleton<SoundController>.Instance.ChangeBackgroundMusic(talkQuestSound, true);
		StartCoroutine(CoShowBg());

		// With a background image set, the blur material is replaced by a copy of the image's default
		// material, so the later color tweens on imgBlur.material act on this image only.
		if (talkQuestInfoList[0].BackgroundImg != null)
		{
			imgBg.enabled = true;
			imgBg.sprite = talkQuestInfoList[0].BackgroundImg;
			imgBlur.material = new Material(imgBlur.defaultMaterial);
		}
		else
		{
			// Without a background image, the blur uses the serialized blurMaterial, so the color
			// tweens act on that shared material, which OnOutAnimationFinish sets back to white.
			imgBlur.material = blurMaterial;
			imgBg.enabled = false;
		}
	}

	IEnumerator CoShowBg()
	{
		yield return WaitUtils.WaitForFrame;
		bg.Show();
	}

	/// <summary>
	/// Hides the blur and switches back to the main menu music.
	/// </summary>
	public override void OnOutAnimationStart()
	{
		base.OnOutAnimationStart();
		imgBlur.enabled = false;
		Singleton<SoundController>.Instance.ChangeBackgroundMusic(SoundType.MainMenuMusic, true);
	}

	/// <summary>
	/// Sets whichever material the blur uses back to white, after a monologue may have tweened it
	/// to black.
	/// </summary>
	public override void OnOutAnimationFinish()
	{
		base.OnOutAnimationFinish();
		imgBlur.material.SetColor("_Color", Color.white);
	}
	#endregion
}
