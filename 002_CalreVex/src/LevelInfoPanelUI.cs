/*
 * Drives the match-3 level header: the move or time counter, the level number, the target items
 * and the bonus gold readout. Init reads the play mode and counts from GameController and builds
 * one Target per level-setting target. It then hands off to SimpleTargetExecutor, which pairs each
 * Target with a SimpleTarget view and keys the views in TargetItemDict, so Init must run before
 * any target query. Counter changes arrive through the UpdateMovesOrTimeEvent listener,
 * DecreaseMove and UpdateLimitTime. When a counter enters its warning range, looping DOTween
 * sequences pulse the text and shake warningBg. They are killed and the text restored once it
 * leaves that range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using DoozyUI;
using ValtaRa.Extensions;
using UnityEngine;
using TMPro;
using CalreVex;
using UnityEngine.UI;

public class LevelInfoPanelUI : MonoBehaviour
{
    /// <summary>
    /// Root element revealed by Show and exposed through UiElement.
    /// </summary>
    [SerializeField]
    private UIElement uiElement;

    [SerializeField]
    private TextMeshProUGUI moveTxt;

    [SerializeField]
    private TextMeshProUGUI timeTxt;

    [SerializeField]
    private GameObject moveIcon;

    [SerializeField]
    private GameObject timeIcon;

    [SerializeField]
    private TextMeshProUGUI levelTxt;

    [SerializeField]
    private UIElement targetsElement;

    [SerializeField]
    private UIElement goldElement;

    [SerializeField]
    private GameObject goldIcon;

    [SerializeField]
    private TextMeshProUGUI goldTxt;

    /// <summary>
    /// Views placed in the scene; GetTargetUIItem clones the first one when a level has more
    /// targets than views, and the executor hides any left unused.
    /// </summary>
    [SerializeField]
    private List<SimpleTarget> targetItemList;
    /// <summary>
    /// Views keyed by each target's Chip value cast to int, so chip, block and ground lookups share
    /// one key space and every target of a level needs a distinct key for the Add in the executor's
    /// Init.
    /// </summary>
    public Dictionary<int, SimpleTarget> TargetItemDict { get; set; }

    public GameStage Stage { get; private set; }

    /// <summary>
    /// Colour restored on a counter when its warning stops; TweenText briefly sets its alpha to 0
    /// and back to 1.
    /// </summary>
    [SerializeField]
    private Color textOriginColor;

    [SerializeField]
    private Transform warningBg;

    private ITargetExecutor targetExecutor;
    /// <summary>
    /// One runtime Target per setting target, in setting order until GetOneUnCompleteTarget
    /// shuffles it in place.
    /// </summary>
    public List<Target> TargetDict { get; private set; }

    public List<SimpleTarget> TargetViewList
    {
        get { return targetItemList; }
        set { targetItemList = value; }
    }

    public UIElement UiElement
    {
        get { return uiElement; }
    }

    /// <summary>
    /// Single reused event instance raised by UpdateTargetText during the tutorial.
    /// </summary>
    private Match3TutEvent tutorialEvent;

    private void OnEnable()
    {
        EventManager.Instance.AddListener<UpdateMovesOrTimeEvent>(UpdateMoves);
        goldElement.Hide(true);
        tutorialEvent = new Match3TutEvent();
    }

    private void OnDisable()
    {
        EventManager.Instance.RemoveListener<UpdateMovesOrTimeEvent>(UpdateMoves);
    }

    /// <summary>
    /// Move mode warns at 5 or fewer moves, time mode at 1 to 20 seconds, and neither starts a
    /// warning during the level bonus; for example moves 6 to 5 starts the pulse, 5 to 4 leaves it
    /// running, 5 to 6 stops it.
    /// </summary>
    private void UpdateMoves(UpdateMovesOrTimeEvent data)
    {
        if (Singleton<GameController>.Instance.PlayMode == GameMode.Move)
        {
            if (data.moveOrTime > 5)
            {
                // Kill(true) completes before killing, then rotation, colour and font size 35
                // (TweenText's start size) are reset so the counter looks normal again.
                if (moveTxtTween != null && moveTxtTween.IsPlaying())
                {
                    warningBgTween.Kill(true);
                    warningBg.rotation = Quaternion.Euler(Vector3Utils.Zero);
                    moveTxtTween.Kill(true);
                    moveTxt.color = textOriginColor;
                    moveTxt.fontSize = 35;
                }
            }
            else if (!Singleton<GameController>.Instance.LevelBonus.IsInBonus)
            {
                // Checking IsPlaying keeps a second looping sequence from being stacked over one
                // already running.
                if (moveTxtTween == null || !moveTxtTween.IsPlaying())
                {
                    Singleton<BattleUIController>.Instance.BoosterPanel.ShowRemindEffect();
                    warningBgTween = TweenWarningBackground();
                    moveTxtTween = TweenText(moveTxt);
                }
            }

            moveTxt.text = data.moveOrTime.ToString();
        }
        else
        {
            // Zero counts as outside the range, so the warning stops when time runs out: 21 stops
            // it, 20 starts it, 0 stops it.
            if (data.moveOrTime > 20 || data.moveOrTime == 0)
            {
                if (timeTxtTween != null && timeTxtTween.IsPlaying())
                {
                    warningBgTween.Kill(true);
                    warningBg.rotation = Quaternion.Euler(Vector3Utils.Zero);
                    timeTxtTween.Kill(true);
                    timeTxt.color = textOriginColor;
                    timeTxt.fontSize = 35;
                }
            }
            else if (!Singleton<GameController>.Instance.LevelBonus.IsInBonus)
            {
                if (timeTxtTween == null || !timeTxtTween.IsPlaying())
                {
                    Singleton<BattleUIController>.Instance.BoosterPanel.ShowRemindEffect();
                    warningBgTween = TweenWarningBackground();
                    timeTxtTween = TweenText(timeTxt);
                }
            }

            timeTxt.text = data.moveOrTime.ToString() + "s";
        }
    }

    /// <summary>
    /// Punches warningBg 15 degrees about z for 0.8s with 8 vibrations, pauses 0.7s and loops
    /// without end, a 1.5s cycle that lasts until the caller kills it.
    /// </summary>
    private Sequence TweenWarningBackground()
    {
        var sequence = DOTween.Sequence();
        sequence.Append(warningBg.DOPunchRotation(new Vector3(0, 0, 15), 0.8f, 8, 1));
        sequence.AppendInterval(0.7f);
        sequence.SetLoops(-1);

        return sequence;
    }

    /// <summary>
    /// The text is set transparent through the shared colour, whose alpha goes back to 1 so later
    /// resets restore an opaque colour. Each 1.5s loop fades in over 0.5s, then grows from size 35
    /// to 170 over 1s. During that growth the colour shifts to red, and a fade-out starts 0.5s in.
    /// </summary>
    private Sequence TweenText(TextMeshProUGUI text)
    {
        var sequence = DOTween.Sequence();
        textOriginColor.a = 0;
        text.color = textOriginColor;
        textOriginColor.a = 1;
        sequence.Append(text.DOFade(1, .5f));
        sequence.Append(
            DOTween.To(x => { text.fontSize = x; }, 35, 170, 1).SetEase(Ease.OutSine)
        );
        sequence.Join(text.DOColor(Color.red, 1).SetEase(Ease.Linear));
        sequence.Join(text.DOFade(0, 0.5f).SetDelay(0.5f));
        sequence.SetLoops(-1);

        return sequence;
    }

    /// <summary>
    /// Null until a warning first starts; one background sequence is shared by both counters.
    /// </summary>
    private Sequence warningBgTween;
    private Sequence moveTxtTween, timeTxtTween;

    /// <summary>
    /// Expects GameController's PlayMode, Moves or LimitTimeInSecs to be set already, and hides the
    /// counter the mode does not use.
    /// </summary>
    public void Init(LevelSetting setting)
    {
        if (Singleton<GameController>.Instance.PlayMode == GameMode.Move)
        {
            timeIcon.SetActive(false);
            timeTxt.gameObject.SetActive(false);
            moveTxt.text = Singleton<GameController>.Instance.Moves.ToString();
        }
        else
        {
            moveIcon.SetActive(false);
            moveTxt.gameObject.SetActive(false);
            timeTxt.text = Singleton<GameController>.Instance.LimitTimeInSecs + "s";
        }

        // Match3Level is shown plus one, so a stored level of 0 displays as 1.
        levelTxt.text = ((int)SerializedSingleton<GameManager>.Instance.PlayerProfile.Match3Level + 1).ToString();
        TargetDict = new List<Target>(5);
        TargetItemDict = new Dictionary<int, SimpleTarget>(5);
        for (int i = 0; i < setting.targets.Count; i++)
        {
            TargetDict.Add(new Target(setting.targets[i]));
            // The Blocks list is created only when some target is a block target and no list
            // exists yet.
            if (setting.targets[i].Type == (byte)TargetType.Block &&
                Singleton<GameController>.Instance.Blocks == null)
            {
                Singleton<GameController>.Instance.Blocks =
                    new List<Block>(40);
            }
        }

        // Created last because the executor's Init reads TargetDict and TargetItemDict built
        // above.
        targetExecutor = new SimpleTargetExecutor(this);
        targetExecutor.Init();
    }

    /// <summary>
    /// Shuffling first makes the pick random; it reorders TargetDict for every later reader and
    /// returns null once every remainingCount is 0 or less.
    /// </summary>
    public Target GetOneUnCompleteTarget()
    {
        TargetDict.Shuffle();
        for (byte i = 0; i < TargetDict.Count; i++)
        {
            if (TargetDict[i].remainingCount > 0)
            {
                return TargetDict[i];
            }
        }

        return null;
    }

    private UpdateScoreEvent updateScoreData = new UpdateScoreEvent();

    /// <summary>
    /// Adds to GameController's score and raises the shared UpdateScoreEvent carrying the total
    /// cast to int.
    /// </summary>
    public void InscreaseScore(int addedScore)
    {
        Singleton<GameController>.Instance.Score += addedScore;
        updateScoreData.Score = (int)Singleton<GameController>.Instance.Score;
        EventManager.Instance.Raise(updateScoreData);
    }

    public void DecreaseScore(int score)
    {
        // Clamped at zero: a score of 30 minus 50 becomes 0.
        Singleton<GameController>.Instance.Score -= score;
        if (Singleton<GameController>.Instance.Score < 0)
            Singleton<GameController>.Instance.Score = 0;
        updateScoreData.Score = (int)Singleton<GameController>.Instance.Score;
        EventManager.Instance.Raise(updateScoreData);
    }

    /// <summary>
    /// Acts only in move mode with moves left. Reaching 3 switches to the last-turns music and
    /// reaching 5 starts the warning, both skipped during the bonus. Reaching 0 stops a running
    /// warning: 6 to 5 starts it, 1 to 0 stops it.
    /// </summary>
    public void DecreaseMove()
    {
        if (Singleton<GameController>.Instance.PlayMode == GameMode.Move && Singleton<GameController>.Instance.Moves > 0)
        {
            Singleton<GameController>.Instance.Moves--;

            if (Singleton<GameController>.Instance.Moves == 3 && !Singleton<GameController>.Instance.LevelBonus.IsInBonus)
            {
                Singleton<SoundController>.Instance.ChangeBackgroundMusic(SoundType.Match3MusicLast3Turn, true);
            }

            moveTxt.text = Singleton<GameController>.Instance.Moves.ToString();
            if (!Singleton<GameController>.Instance.LevelBonus.IsInBonus &&
                Singleton<GameController>.Instance.Moves == 5)
            {
                Singleton<BattleUIController>.Instance.BoosterPanel.ShowRemindEffect();
                warningBgTween = TweenWarningBackground();
                moveTxtTween = TweenText(moveTxt);
            }
            else if (Singleton<GameController>.Instance.Moves == 0 && moveTxtTween != null &&
                     moveTxtTween.IsPlaying())
            {
                warningBgTween.Kill(true);
                warningBg.rotation = Quaternion.Euler(Vector3Utils.Zero);
                moveTxtTween.Kill(true);
                moveTxt.color = textOriginColor;
                moveTxt.fontSize = 35;
            }
        }
    }

    public void UpdateTarget(byte targetType, byte itemType, int count)
    {
        targetExecutor.UpdateTarget(targetType, itemType, count);
    }

    public void UpdateTargetText(byte targetType, byte itemType, int count)
    {
        // During the tutorial the MoveToTarget trigger is raised before the target text changes.
        if (Singleton<BattleUIController>.Instance.IsInTutorial)
        {
            tutorialEvent.trigger = Match3TutorialTrigger.MoveToTarget;
            EventManager.Instance.Raise(tutorialEvent);
        }

        targetExecutor.UpdateTargetText(targetType, itemType, count);
    }

    /// <summary>
    /// For an index past the list, the first view is cloned under the same parent with its world
    /// position kept and appended; the list must hold at least one view.
    /// </summary>
    public SimpleTarget GetTargetUIItem(int index)
    {
        if (index < targetItemList.Count)
        {
            return targetItemList[index];
        }

        var newItem = Instantiate(targetItemList[0],
            targetItemList[0].GetComponent<RectTransform>().parent,
            true);
        targetItemList.Add(newItem);
        return newItem;
    }

    /// <summary>
    /// Returns Vector3.zero when the level has no treasure target.
    /// </summary>
    public Vector3 GetTreasurePosition()
    {
        if (TargetItemDict.ContainsKey((int)ItemEnum.Treasure))
        {
            return TargetItemDict[(int)ItemEnum.Treasure].GetChipPosition();
        }

        return Vector3.zero;
    }

    /// <summary>
    /// An unfinished chip target gives its view position, PlusMove gives the move counter position,
    /// anything else Vector3.zero.
    /// </summary>
    public Vector3 GetTargetPosition(ChipType chipType)
    {
        if (IsItemInTarget(chipType))
        {
            return TargetItemDict[(int)chipType].GetChipPosition();
        }

        if (chipType == ChipType.PlusMove)
        {
            return GetMoveTxtPosition();
        }

        return Vector3.zero;
    }

    /// <summary>
    /// The key must exist and the stored Type must match the category; the chip overload also turns
    /// false once that view's count and animation are finished.
    /// </summary>
    public bool IsItemInTarget(ChipType chipType)
    {
        return TargetItemDict.ContainsKey((int)chipType) && TargetItemDict[(int)chipType].Type == (int)TargetType.Chip &&
               !TargetItemDict[(int)chipType].IsFinishCountAndAnimation();
    }

    public bool IsItemInTarget(BlockType blockType)
    {
        return TargetItemDict.ContainsKey((int)blockType) &&
               TargetItemDict[(int)blockType].Type == (int)TargetType.Block;
    }

    public bool IsItemInTarget(GroundType groundType)
    {
        return TargetItemDict.ContainsKey((int)groundType) &&
               TargetItemDict[(int)groundType].Type == (int)TargetType.Ground;
    }

    /// <summary>
    /// Gives 0 for chips that are not an active chip target, finished ones included.
    /// </summary>
    public int GetTargetRemainingCount(ChipType chipType)
    {
        if (IsItemInTarget(chipType))
        {
            return TargetItemDict[(int)chipType].GetRemainingQuantity();
        }

        return 0;
    }

    public Vector3 GetMoveTxtPosition()
    {
        return moveTxt.transform.position;
    }

    /// <summary>
    /// Starts the warning at exactly 20 seconds outside the bonus and stops it at 0, while the text
    /// is updated on every call.
    /// </summary>
    public void UpdateLimitTime(int current)
    {
        timeTxt.text = current + "s";

        if (!Singleton<GameController>.Instance.LevelBonus.IsInBonus
            && current == 20)
        {
            Singleton<BattleUIController>.Instance.BoosterPanel.ShowRemindEffect();
            warningBgTween = TweenWarningBackground();
            timeTxtTween = TweenText(timeTxt);
        }
        else if (current == 0 && timeTxtTween != null && timeTxtTween.IsPlaying())
        {
            warningBgTween.Kill(true);
            warningBg.rotation = Quaternion.Euler(Vector3Utils.Zero);
            timeTxtTween.Kill(true);
            timeTxt.color = textOriginColor;
            timeTxt.fontSize = 35;
        }
    }

    public void ShowBonusGold()
    {
        // During the bonus the target row is hidden and the gold readout shown in its place.
        targetsElement.Hide(false);
        goldElement.Show(false);
    }

    public Vector3 GetGoldPosition()
    {
        return goldIcon.transform.position;
    }

    public void UpdateGold(ObscuredInt bonusGold)
    {
        goldTxt.text = bonusGold.ToString();
    }

    public bool IsTargetEffectFinished()
    {
        return targetExecutor.CheckFinishAllTargetsEffect();
    }

    public void Show()
    {
        uiElement.Show(false);
    }
}

/// <summary>
/// Keeps the GameController given at construction and exposes no members.
/// </summary>
public class OrderController
{
    public OrderController(GameController levelController)
    {
        this.levelController = levelController;
    }

    private GameController levelController;
}

/// <summary>
/// Links the panel's runtime Targets to their SimpleTarget views and checks when all targets, and
/// their animations, are done.
/// </summary>
public class SimpleTargetExecutor : ITargetExecutor
{
    public SimpleTargetExecutor(LevelInfoPanelUI _targetController)
    {
        targetController = _targetController;
        effectFinishEvent = new TargetEffectFinishEvent();
    }

    private LevelInfoPanelUI targetController;
    private TargetEffectFinishEvent effectFinishEvent;

    /// <summary>
    /// Target i is shown on view i and keyed by its Chip value; views beyond the target count are
    /// hidden, so 2 targets with 3 views hides view 2.
    /// </summary>
    public void Init()
    {
        int index = 0;

        foreach (var target in targetController.TargetDict)
        {
            var targetItem = targetController.GetTargetUIItem(index);
            targetItem.SetInfo(target, true);
            targetController.TargetItemDict.Add((int)target.targetInfo.Chip, targetItem);
            index++;
        }

        if (targetController.TargetDict.Count < targetController.TargetViewList.Count)
        {
            for (int i = targetController.TargetDict.Count; i < targetController.TargetViewList.Count; i++)
            {
                targetController.TargetViewList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Progress applies only when a view exists for itemType and its Type matches targetType;
    /// completion of all targets is checked only after this view finishes.
    /// </summary>
    public void UpdateTarget(byte targetType, byte itemType, int count)
    {
        if (targetController.TargetItemDict.TryGetValue(itemType, out SimpleTarget item))
        {
            if (item.Type == targetType)
            {
                item.UpdateQuantity(count);
                if (item.IsFinished())
                {
                    CheckFinishAllTargets();
                }
            }
        }
    }

    /// <summary>
    /// The count text changes only on a type match, but the animation check runs for any view
    /// found. TargetEffectFinishEvent is raised once every view's animation has finished.
    /// </summary>
    public void UpdateTargetText(byte targetType, byte itemType, int count)
    {
        if (targetController.TargetItemDict.TryGetValue(itemType, out SimpleTarget item))
        {
            if (item.Type == targetType)
            {
                item.UpdateQuantityText(count);
            }

            if (item.IsAnimationFinish())
            {
                if (CheckFinishAllTargetsEffect())
                {
                    EventManager.Instance.Raise(effectFinishEvent);
                }
            }
        }
    }

    /// <summary>
    /// Reads remainingCount on the Target objects rather than the views. When all are zero or less
    /// it sets IsFinishAllTargets, and in Timeless mode it also cancels the countdown.
    /// </summary>
    public bool CheckFinishAllTargets()
    {
        for (byte index = 0; index < targetController.TargetDict.Count; index++)
        {
            if (targetController.TargetDict[index].remainingCount > 0)
            {
                return false;
            }
        }

        Singleton<GameController>.Instance.IsFinishAllTargets = true;
        if (Singleton<GameController>.Instance.PlayMode == GameMode.Timeless)
        {
            Singleton<GameController>.Instance.CancelLimitCountDownTime();
        }

        return true;
    }

    /// <summary>
    /// Returns true when TargetItemDict is empty.
    /// </summary>
    public bool CheckFinishAllTargetsEffect()
    {
        foreach (var item in targetController.TargetItemDict)
        {
            if (!item.Value.IsAnimationFinish())
            {
                return false;
            }
        }

        return true;
    }

    private int FindTarget(byte targetType, byte itemType)
    {
        return -1;
    }
}
