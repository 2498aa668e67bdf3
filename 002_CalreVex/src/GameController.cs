/*
 * Runs one match-3 level in a Unity scene. Awake reads the chosen level setup and balance from the
 * GameManager singleton. It then builds chip-generation weights and object pools, constructs
 * sub-controllers that each get a reference to this instance, lays out the field, border and
 * background, and builds a five-state machine. StartGame places boosters and starts the machine in
 * the waiting-for-user state; from then on Update ticks it and, during execution and game over,
 * advances falling chips. The other members are shared services for the sub-controllers: slot
 * lookup by column and row, random slot and chip picks, chip creation with bookkeeping lists and
 * per-key counts, win/lose checks, gold bonus and the time-limit countdown.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;
using ValtaRa.WeightedRandomization;
using CalreVex;
using DG.Tweening;
using ValtaRa.FSM;
using System.Linq;
using Xml2CSharp;

[Serializable, Singleton("GameController", false)]
public class GameController : Singleton<GameController>
{
    [SerializeField] private Match3Config match3Config;
    [SerializeField] private ObjectPooler pooler;
    /// <summary>
    /// Created and hooked to the time callbacks only in Awake's Timeless branch, so in Move mode it
    /// stays null and StartLimitCountDownTime and CancelLimitCountDownTime must not be called.
    /// </summary>
    private CountDownProcess limitTimeCountDown;
    public LevelBalance LevelBalance { get; private set; }
    public GameMode PlayMode { get; set; }
    public LevelSetting Setting { get; set; }
    public Match3Config Match3Config => match3Config;
    public ObjectPooler Pooler => pooler;
    
    public ObscuredInt BonusGold { get; set; } // muc coin thuong khi vuot man
    public ObscuredInt Score { get; set; }
    public ObscuredInt Moves { get; set; }
    public ObscuredInt LimitTimeInSecs { get; set; }
    public bool IsFinishAllTargets { get; set; }
    public bool IsPause { get; set; }
    public bool ShouldDecreaseMove { get; set; }
    /// <summary>
    /// Upper bound on background decorations per level; RandomBackground indexes a four-entry scale
    /// array with the same counter, so this must stay at four or less.
    /// </summary>
    private int bgLimit = 4;
    public ObscuredInt RainbowGeneratingEnoughScore { get; set; }
    /// <summary>
    /// Count of created toppings per topping type; Awake adds the keys from the level's topping
    /// targets and GenerateSpecificChip increments them.
    /// </summary>
    public Dictionary<byte, int> ToppingChip { get; set; }
    public MemoryPool<Combine> CombinePool { get; set; }
    public MemoryPool<SpriteFadeProcess> SpriteFadePool { get; set; }
    public MemoryPool<TransformInterpolateProcess> TransformInterpolatePool { get; set; }
    public MemoryPool<TransformScaleProcess> TransformScalePool { get; set; }
    /// <summary>
    /// Live simple chips grouped by key. CountUptNewSimpleChip adds to it, CountDownSimpleChip
    /// removes from it, and GetMostRemainingChipType reads the set sizes. Because the values are
    /// hash sets, adding or removing the same chip twice changes nothing.
    /// </summary>
    public Dictionary<int, HashSet<Chip>> RemainingSimpleChipCountDict { get; set; }
    /// <summary>
    /// Generation weight for every ChipType value, with zero for types missing from the level's
    /// chip list, so indexing by any chip type succeeds once InitChipGenPercent has run.
    /// </summary>
    public Dictionary<byte, int> AllChipGenPercentDict { get; private set; }
    public WeightedRandomizer<byte> ChipGenerateRandomer { get; set; }
    public int AcornInitCount { get; set; }
    public Vector2 AnchorPos { get; set; }
    [SerializeField] private UnityEngine.SpriteRenderer backgroundRenderer;
    [SerializeField] private GameObject grid;
    [SerializeField] private Transform chipHighlight; // transform for change parents;
    [SerializeField] private GameObject shuffleEffect;
    private SpriteRenderer chipHighilightRenderer;
    [SerializeField] private GameObject[] BackgroundRandomList1;
    [SerializeField] private GameObject[] BackgroundRandomList2;
    [SerializeField] private GameObject[] BackgroundRandomList3;
    public GameObject Grid => grid;
    public BaseSlot[,] Slots { get; set; }
    public Vector2 SlotSize { get; set; }
    /// <summary>
    /// Static, so every instance shares it, and each Awake replaces it with a fresh list.
    /// </summary>
    public static List<ItemGenerator> ItemGenerateSlots { get; set; } // các slot sinh ra item chính
    public List<Slot> ExitPointSlots { get; set; }
    public List<ChipFountain> ChipFountainList { get; set; }
    public List<Slot> CheckDropSlotList { get; set; }

    public List<List<Slot>> ConveyorList { get; set; }

    public List<Chip> RemaingSpecialChip { get; set; }
    public List<Chip> NonRegenerateChip { get; set; }

    public List<ButterflyChip> Butterflies { get; set; }
    public List<UnMatchableChip> Acorns { get; set; }

    public List<DiamondOre> DiamondOres { get; set; }
    public List<TargetChipGenerateBlock> GummyMachines { get; set; }

    public List<Slot> ButterflyBornPoints { get; set; }
    public List<RocketBoxChip> RocketBoxes { get; set; }

    public List<Block> Blocks { get; set; }
    public GameObject ShuffleEffect => shuffleEffect;
    public Slot FirstSwapItem { get; set; }
    public Slot SecondSwapItem { get; set; }
    public bool IsShufling { get; set; }
    public ItemGenerator FindGeneratePoint(BaseSlot baseSlot)
    {
        // Outside slots return null before the cast to Slot is tried; otherwise a linear search
        // returns the generator bound to this slot, or null when none is.
        if (baseSlot.SlotType == SlotType.Outside)
        {
            return null;
        }
        for (int i = 0; i < ItemGenerateSlots.Count; i++)
        {
            if (ItemGenerateSlots[i].Slot == (Slot)baseSlot)
            {
                return ItemGenerateSlots[i];
            }
        }
        return null;
    }
    public LineClearer LineClearer { get; private set; }
    public HintFinder HintFinder { get; private set; }
    public LevelCompletedBonus LevelBonus { get; private set; }
    #region Khai Báo Sub Controller
    public SpecialChipExecutor SpecialChipExecutor { get; private set; }
    public BoosterController BoosterController { get; private set; }
    public EnemyController EnemyController { get; private set; }
    public TreasureController TreasureController { get; set; }
    public Match3EffectController EffectController { get; private set; }
    public CongratulationController CongratController { get; private set; }
    public GameFieldController FieldController { get; private set; }
    public ButterflyController ButterflyController { get; set; }
    public LawnMoverController LawnMoverController { get; set; }
    public ExpandableBlockController ExpandableBlockController { get; set; }
    public MushroomController MushroomController { get; set; }
    #endregion
    [SerializeField] LevelInfoPanelUI targetController;
    public LevelInfoPanelUI TargetController => targetController;

    public PriorityTargetFinder PriorityTargetFinder { get; set; }
    public UfoController UfoController { get; set; }
    public FSM GameFsm { get; private set; }
    private ExecutionAction executeAction;
    public ExecutionAction ExecuteAction => executeAction;
    private PreStartAction levelPrepareAction;
    private GameOverAction gameOverAction;
    private PreGameOverAction preGameOverAction;
    private WaitForUserAction waitForUserAction;

    private FSMState executionState;
    private FSMState gameOverState;
    private FSMState preGameOverState;
    private FSMState prepareLevelState;
    private FSMState waitForUserState;
    private int maxChipGenPercent;
    public UnityEngine.Coroutine CoDestroyPoolSlowly;
    private GameState curState;
    public UserInputState inputState;
    public int MoveRemaining { get; set; }
    public int TimeRemainingInMode { get; set; }
    public void HighlightChip(Chip chip)
    {
        // Parenting the highlight to the chip and zeroing its local position makes it follow the
        // chip as the chip moves.
        chipHighlight.gameObject.SetActive(true);
        chipHighlight.parent = chip.transform;
        chipHighlight.localPosition = Vector3.zero;
    }
 
    public void DeHighlightChip()
    {
        // Detaching before hiding keeps the highlight object independent of the chip; the null
        // check covers a highlight that Unity has already destroyed.
        if (chipHighlight != null)
        {
            chipHighlight.transform.parent = null;
            chipHighlight.gameObject.SetActive(false);
        }
    }
    public SwipeDirection GetDirection(Slot firstItem, Slot secondItem)
    {
        if (firstItem == null || secondItem == null)
        {
            return SwipeDirection.None;
        }
        // The dominant axis of the world-space offset decides the direction, and equal magnitudes
        // fall to the vertical branch. Example: an offset of (1.28, 0) gives ToRight, and (0.5,
        // -0.5) gives ToBottom.
        var diff = (secondItem).transform.position - (firstItem).transform.position;
        if (Math.Abs(diff.x) > Math.Abs(diff.y))
        {
            if (diff.x > 0)
            {
                return SwipeDirection.ToRight;
            }
            else
            {
                return SwipeDirection.ToLeft;
            }
        }
        else
        {
            if (diff.y > 0)
            {
                return SwipeDirection.ToTop;
            }
            else
            {
                return SwipeDirection.ToBottom;
            }
        }
    }
    public Slot GetRandomNormalSlot()
    {
        int colRandom, rowRandom;
        int loopCount = 0;
        Slot normalSlot = null;
        // The loop runs while the last draw missed a normal slot or fewer than fifty draws have
        // been made. The returned slot is therefore the normal slot from the final draw, taken
        // after at least fifty draws.
        do
        {
            loopCount++;
            colRandom = UnityEngine.Random.Range(0, Setting.totalColumns);
            rowRandom = UnityEngine.Random.Range(0, Setting.totalRows);
            normalSlot = GetNormalSlot(colRandom, rowRandom);
        } while (normalSlot == null || loopCount < 50);
        return normalSlot;
    }

    public Slot GetRandomNotEmptySlot()
    {
        Slot randomSlot = GetRandomNormalSlot();
        int loopCount = 0;
        do
        {
            loopCount++;
            randomSlot = GetRandomNormalSlot();
            // A slot holding at least one inner block ends the search at once.
            if (randomSlot == null || (randomSlot.InnerBlock != null && randomSlot.InnerBlock.Count > 0))
            {
                break;
            }
            // A simple chip that is not a rocket box also ends the search. A rocket box clears the
            // result, so null is returned if the fifty passes run out on one.
            if(randomSlot.InnerChip != null && randomSlot.InnerChip.GetChipCategory() == ChipCategory.SimpleChip)
            {
                if(randomSlot.InnerChip.GetChipType() != ChipType.RocketBox)
                {
                    break;
                } else
                {
                    randomSlot = null;
                }
            }
        } while (loopCount < 50);
        return randomSlot;
    }
    public Slot GetNormalSlot(int col, int row)
    {
        // GetSlot does the bounds check first, so out-of-range coordinates return null instead of
        // throwing; only slots of type Normal are cast to Slot.
        if (GetSlot(col, row) != null && Slots[col, row].SlotType == SlotType.Normal)
        {
            return (Slot)Slots[col, row];
        }
        return null;
    }
    public BaseSlot GetSlot(int col, int row)
    {
        // Valid columns run from 0 to totalColumns - 1 and valid rows from 0 to totalRows - 1; any
        // other pair returns null.
        if (col < 0 || col >= Setting.totalColumns || row < 0 || row >= Setting.totalRows) return null;
        return Slots[col, row];
    }

    public Chip GetRandomChipOnField(ChipCategoryMask chipCategoryMask = ChipCategoryMask.SimpleChipMask)
    {
        int colRandom, rowRandom;
        Slot randomSlot;
        int loopCount = 50;
        do
        {
            colRandom = UnityEngine.Random.Range(0, Setting.totalColumns);
            rowRandom = UnityEngine.Random.Range(0, Setting.totalRows);
            randomSlot = GetNormalSlot(colRandom, rowRandom);
            // The mask is tested at the bit whose index is the chip's category value; for example,
            // a category with value 2 needs bit 1 << 2 = 4 set. The chip must also be selectable,
            // have no pending next item, and not be a rocket box. At most fifty draws are made,
            // and the inner chip of the last drawn slot is returned.
            if (randomSlot != null && randomSlot.IsContainSelectableChip() && randomSlot.InnerChip.NextItemType == (int)NextChip.None 
                && randomSlot.InnerChip.GetChipType() != ChipType.RocketBox
                && ((int)chipCategoryMask & (int)(1 << (int) randomSlot.InnerChip.GetChipCategory())) != 0)
            {
                break;
            }
            loopCount--;
        } while (loopCount > 0);
        if (randomSlot == null) return null;
        return randomSlot.InnerChip;
    }

    public Chip GenerateRandomChip(Slot slot = null, Vector3 position = default)
    {
        Chip chip;
        // The type comes from the weighted randomizer built in InitChipGenPercent, which may also
        // hold an Acorn weight added by CheckAddAcornChipGenPercent.
        byte randomType = ChipGenerateRandomer.GetRandom();
        if (slot != null)
        {
            chip = Pooler.InstantiateChip((ChipType) randomType, Vector3.zero, slot.transform);
        } else
        {
            chip = Pooler.InstantiateChip((ChipType)randomType, Vector3.zero);
        }
        if (randomType == (byte)ChipType.Acorn)
        {
            Acorns.Add((UnMatchableChip)chip);
        }
        chip.SetInfo((byte)ParentType.Normal, randomType, (byte)ChipColor.None);
        chip.CanAddScore = true;
        if (slot != null)
        {
            chip.Slot = slot;
            slot.InnerChip = chip;
        }
        // A target of exactly Vector3.zero cannot be told apart from the default, so such a chip
        // keeps the position it was instantiated with.
        if (position != default)
        {
            chip.transform.position = position;
        }
        // Types with zero configured weight, such as an Acorn that only the randomizer knows
        // about, are recorded in NonRegenerateChip.
        if (AllChipGenPercentDict[chip.Info.itemType] == 0)
        {
            NonRegenerateChip.Add(chip);
        }
        return chip;
    }

    public Chip GenerateSpecificChip(byte type, Slot slot, Vector3 position = default, byte chipColor = (byte)ChipColor.None)
    {
        Chip chip;
        // Butterflies and rocket boxes come from pool calls that take the color, and rocket boxes
        // are also registered in RocketBoxes. A slot is required here because the chip is parented
        // to it and the two are linked both ways.
        if (type == (byte)ChipType.Butterfly)
        {
            chip = Pooler.InstantiateButterfly((ChipColor)chipColor, Vector3.zero, slot.transform);
        }
        else if (type == (byte)ChipType.RocketBox)
        {
            chip = Pooler.InstantiateRocketBox((ChipColor)chipColor, Vector3.zero, slot.transform);
            RocketBoxes.Add((RocketBoxChip)chip);
        }
        else
        {
            chip = Pooler.InstantiateChip((ChipType)type, Vector3.zero, slot.transform);
        }
        chip.SetInfo((byte)ParentType.Normal, type, chipColor);
        chip.CanAddScore = true;
        chip.Slot = slot;
        slot.InnerChip = chip;
        if (position != default)
        {
            chip.transform.position = position;
        }
        // CrossBreaker is the one special chip left out of RemaingSpecialChip.
        if (chip.GetChipCategory() == ChipCategory.SpeicialChip && chip.GetChipType() != ChipType.CrossBreaker)
        {
            RemaingSpecialChip.Add(chip);
        }
        if (AllChipGenPercentDict[chip.Info.itemType] == 0)
        {
            NonRegenerateChip.Add(chip);
        }
        // The topping type must already be a key of ToppingChip; Awake adds keys from topping
        // targets outside Order stages. Otherwise the indexer throws KeyNotFoundException.
        if (chip.GetChipCategory() == ChipCategory.Topping)
        {
            ToppingChip[chip.Info.itemType]++;
        }
       
        // Only simple chips are counted; chips of other categories pass through unchanged.
        CountUptNewSimpleChip(chip); 
        return chip;
    }

    public void CountUptNewSimpleChip(Chip newChip)
    {
        if (newChip.GetChipCategory() == ChipCategory.SimpleChip)
        {
            // Keyed by the chip's color; the set for a color is created the first time a chip of
            // that color is counted.
            if (!RemainingSimpleChipCountDict.ContainsKey(newChip.Info.color))
            {
                RemainingSimpleChipCountDict.Add(newChip.Info.color, new HashSet<Chip>());
            }
            RemainingSimpleChipCountDict[newChip.Info.color].Add(newChip);
        }
    }
    public void CountDownSimpleChip(Chip chip)
    {
        if (chip.GetChipCategory() == ChipCategory.SimpleChip)
        {
            // There is no ContainsKey guard here, so the color's set must already exist, or the
            // indexer throws.
            RemainingSimpleChipCountDict[chip.Info.color].Remove(chip);
        }
        
    }

    public int GetMostRemainingChipType()
    {
        int mostRemainColor = 0;
        int mostRemainColorCount = 0;

        // Strict greater-than keeps the first key met on a tie. Example: sets of sizes {1: 3, 2:
        // 5, 3: 5} give key 2, and all-empty sets give ChipColor.None.
        foreach (KeyValuePair<int, HashSet<Chip>> entry in RemainingSimpleChipCountDict) // R, Y, G, B, O..
        {
            if (entry.Value.Count > mostRemainColorCount)
            {
                mostRemainColorCount = entry.Value.Count;
                mostRemainColor = entry.Key;
            }
        }
        if (mostRemainColorCount <= 0)
        {
            mostRemainColor = (int)ChipColor.None;
            return mostRemainColor;
        }
        return mostRemainColor;
    }
    public void ClearRemainingSimpleChip(byte chipType)
    {
        // Empties the set for that key but keeps the key; the key must exist.
        RemainingSimpleChipCountDict[chipType].Clear();
    }

    public void CheckRevealTreasures(int col, int row)
    {
        if (this.TreasureController == null) return;
        this.TreasureController.CheckRevealTreasure(col, row);
    }
    public void CheckInitExpandableBlockController()
    {
        // Built on the first call; later calls reuse the same controller, and MushroomController
        // below follows the same pattern.
        if (this.ExpandableBlockController == null)
        {
            this.ExpandableBlockController = new ExpandableBlockController(this);
        }
    }
    public void CheckInitMushroomController()
    {
        if (this.MushroomController == null)
        {
            this.MushroomController = new MushroomController(this);
        }
    }
    private void SetBorder()
    {
        // Visits every column and row and lets each normal slot set up its own border; Awake calls
        // this only after the field has been created.
        for (int i = 0; i < Setting.totalColumns; i++)
        {
            for (int j = 0; j < Setting.totalRows; j++)
            {
                var slot = GetNormalSlot(i, j);
                if (slot != null)
                {
                    slot.SetBorder();
                }
            }
        }

    }

    public void InitBonusGold()
    {
        // Resets the bonus to the level reward, discarding anything added before, then refreshes
        // and shows the gold display.
        BonusGold = LevelBalance.LevelReward;
        Singleton<BattleUIController>.Instance.LevelInfoIUPanel.UpdateGold(BonusGold);
        Singleton<BattleUIController>.Instance.LevelInfoIUPanel.ShowBonusGold();
    }

    public void AddGoldBonusBySpecialItem(int specialItemCount = 1)
    {
        // One gold per special item, doubled on hard levels: three items give 3 normally and 6
        // when IsHard is set.
        int addGold = specialItemCount;
        if (LevelBalance.IsHard)
        {
            addGold = specialItemCount * 2;
        }
        BonusGold += addGold;
        Singleton<BattleUIController>.Instance.LevelInfoIUPanel.UpdateGold(BonusGold);
    }

    public void StartLimitCountDownTime()
    {
        // Counts down from the current LimitTimeInSecs to zero; each tick goes through
        // LimitTimeUpdate and the end goes through LimitTimeFinished.
        limitTimeCountDown.SetInfo(LimitTimeInSecs, 0);
        SerializedSingleton<GameManager>.Instance.Processor.LaunchProcess(limitTimeCountDown);
    }

    public void CancelLimitCountDownTime()
    {
        limitTimeCountDown.Cancel();
    }

    private void Start()
    {
        // Runs after Awake, adding one to the profile's match-3 play count each time a game scene
        // starts.
        SerializedSingleton<GameManager>.Instance.PlayerProfile.AddNumberMatch3Count(1);
    }

    private void InitChipGenPercent()
    {
        // Builds the randomizer, seeded from the balance data, and the weight table from the
        // level's chip list, and opens an empty set per listed type. RemainingSimpleChipCountDict
        // must exist first. A type listed twice makes Dictionary.Add throw. Example: weights 30,
        // 30 and 40 leave maxChipGenPercent at 40.
        Array enumVals = System.Enum.GetValues(typeof(ChipType));
        ChipGenerateRandomer = new WeightedRandomizer<byte>(Setting.chipList.Count, LevelBalance.CellColorSeed);
        AllChipGenPercentDict = new Dictionary<byte, int>(enumVals.Length);
        maxChipGenPercent = 0;
        for (int i = 0; i < Setting.chipList.Count; i++)
        {
            ChipGenerateRandomer.AddOrUpdateValue(Setting.chipList[i].Type, Setting.chipList[i].GeneratePercent);
            AllChipGenPercentDict.Add(Setting.chipList[i].Type, Setting.chipList[i].GeneratePercent);
            RemainingSimpleChipCountDict.Add(Setting.chipList[i].Type, new HashSet<Chip>());
            maxChipGenPercent = maxChipGenPercent >= Setting.chipList[i].GeneratePercent ? maxChipGenPercent : Setting.chipList[i].GeneratePercent;
            
        }
        // Every ChipType value not in the chip list gets weight zero, so lookups by any chip type
        // never miss.
        foreach (ChipType val in enumVals)
        {
            if (!AllChipGenPercentDict.ContainsKey((byte) val ))
            {
                AllChipGenPercentDict.Add((byte)val, 0);
            }
        }
    }

    private void CheckAddAcornChipGenPercent()
    {
        // Add Acorn generate percentage it if is a Target in level setting
        var acornTarget = Setting.targets.Find(x => x.Type == (byte) TargetType.ObtainedChip && x.Chip == (byte) ChipType.Acorn);
        // When an Acorn collection target exists and fewer acorns were counted at start than the
        // target asks for, Acorn joins the randomizer at the integer average of the listed
        // weights. AllChipGenPercentDict still keeps zero for Acorn. Example: weights 30, 30 and
        // 40 sum to 100 and give 33.
        if (acornTarget != null && AcornInitCount < acornTarget.Count)
        {
            int sum = 0;
            int avgGenPercentage;
            for (int i = 0; i < Setting.chipList.Count; i++)
            {
                sum += Setting.chipList[i].GeneratePercent;
            }
            avgGenPercentage = sum / Setting.chipList.Count;
            ChipGenerateRandomer.AddOrUpdateValue((byte)ChipType.Acorn, avgGenPercentage);
        }
        // Acorn pools are added whenever the target exists, even when the randomizer got no Acorn
        // weight.
        if (acornTarget != null)
        {
            Pooler.AddChipPool(ChipType.Acorn, 10);
            Pooler.AddChipBreakPool(ChipType.Acorn, 5);
        }
    }

    private void InitObjectPool()
    {
        // add object pool thich hop voi ty le %
        int poolSize = 0;
        // Each type with positive weight gets a chip pool and a break pool sized ceil(weight * 15
        // / max), so the heaviest type gets 15. Example: max 40 and weight 25 give ceil(9.375) =
        // 10. The maximum is positive whenever any weight is, so the division is defined.
        foreach (var kv in AllChipGenPercentDict)
        {
            if (kv.Value > 0)
            {
                poolSize = Mathf.CeilToInt((float)(kv.Value * 15) / (float)maxChipGenPercent);
                Pooler.AddChipPool((ChipType)kv.Key, poolSize);
                Pooler.AddChipBreakPool((ChipType)kv.Key, poolSize);
            }
        }
    }
    public void DestroyPoolSlowly()
    {
        // The handle is kept so that OnDestroy can stop this coroutine.
        CoDestroyPoolSlowly = StartCoroutine(FastPoolManager.Instance.CoDestroyPoolSlowly());
    }
    public LevelResult CheckFinishLevel()
    {
        // A result is decided only while waiting for user input; any other state reports
        // NotFinished. Lose needs unfinished targets plus no moves left in Move mode, or no time
        // left in the other mode. Win needs all targets finished. Example: unfinished targets with
        // Moves at 0 give Lose; with Moves at 2 they give NotFinished.
        if (this.GameFsm.GetCurrentState() == (int)GameState.WaitingUser)
        {
            bool isWaitForAnotherChance = !this.IsFinishAllTargets;
            if (this.PlayMode == GameMode.Move)
            {
                isWaitForAnotherChance &= Moves <= 0;
            }
            else
            {
                isWaitForAnotherChance &= LimitTimeInSecs <= 0;
            }
            if (isWaitForAnotherChance)
            {
                return LevelResult.Lose;
            }
            if (this.IsFinishAllTargets)
            {
                return LevelResult.Win;
            }
        }
        return LevelResult.NotFinished;
    }

    public Vector3 GetPosition(int col, int row)
    {
        var position = Vector3.zero;

        // Position grows linearly from AnchorPos. Example: anchor (-3, -4) with the 1.28 slot size
        // set in Awake puts column 2, row 1 at (-0.44, -2.72).
        position.x = AnchorPos.x + SlotSize.x * (col + 0);
        position.y = AnchorPos.y + SlotSize.y * (row + 0);

        return position;
    }

    private void SetBackground()
    {
        // Stretches the background sprite to the screen rectangle, then spawns decorations as its
        // children.
        var screenRect =  ValtaRa.CameraTools.CameraTools.GetScreenRect();
        backgroundRenderer.size = new Vector2(screenRect.width, screenRect.height);
        RandomBackground(screenRect, backgroundRenderer.transform);
    }

    private void RandomBackground(Rect screenRect, Transform parent)
    {
        System.Random rnd = new System.Random();

        // Levels cycle through the three decoration lists in blocks of ten. With Match3Level 14
        // the seed is 15, so the second list is used; with Match3Level 29 the seed is 0, so the
        // first list is used again.
        int seed = (SerializedSingleton<GameManager>.Instance.PlayerProfile.Match3Level + 1) % 30;
        GameObject[] prefabs = null;
        if (seed < 10)
        {
            // Sorting by fresh random keys shuffles the list, and at most bgLimit prefabs are
            // kept.
            prefabs = BackgroundRandomList1.OrderBy(x => rnd.Next()).Take(bgLimit).ToArray();
        }
        else if (seed >= 10 && seed < 20)
        {
            prefabs = BackgroundRandomList2.OrderBy(x => rnd.Next()).Take(bgLimit).ToArray();
        }
        else
        {
            prefabs = BackgroundRandomList3.OrderBy(x => rnd.Next()).Take(bgLimit).ToArray();
        }


        Vector3[] scaleFactor = { Vector3Utils.One3, Vector3Utils.One2, Vector3Utils.One1, Vector3Utils.One };

        for (int i = 0; i < prefabs.Length; i++)
        {
            // The sign of each scale factor's x picks the left or right edge, and the sign of its
            // y picks the bottom or top. Each piece starts at twice the horizontal edge and tweens
            // in to half that x, which is the edge itself. The tweens start at 1.5, 1.6, 1.7 and
            // 1.8 seconds.
            var posX = scaleFactor[i].x < 0 ?  (2 * screenRect.xMin) : (2 * screenRect.xMax);
            var posY = scaleFactor[i].y < 0 ? screenRect.yMin : screenRect.yMax;
            var tmpBg = Instantiate(prefabs[i], parent);
            tmpBg.transform.localScale = tmpBg.transform.localScale.x * scaleFactor[i];
            tmpBg.transform.localPosition = new Vector3(posX, posY);
            tmpBg.transform.DOMoveX(posX/2, 0.8f).SetDelay(i*0.1f + 1.5f).SetEase(Ease.OutBack);
        }
        prefabs = null;
        scaleFactor = null;
    }

    private void LimitTimeFinished()
    {
        // Time running out ends play only from the waiting state; in any other state this callback
        // does nothing.
        if(GameFsm.GetCurrentState() == (int)GameState.WaitingUser)
        { 
            ChangeState(GameState.PreGameOver);
        }
    }
    private WaitForEndOfFrame waitForEndFrame = new WaitForEndOfFrame();
    private void LimitTimeUpdate(int _current)
    {
        // Copies each countdown tick into LimitTimeInSecs, which CheckFinishLevel reads, and into
        // the UI.
        LimitTimeInSecs = _current;
        Singleton<BattleUIController>.Instance.LevelInfoIUPanel.UpdateLimitTime(_current);
    }
    public void SetTouchableSlot(List<Vector2Int> touchableSlots)
    {
        // Moves the highlight renderer to another sorting layer. Then it enables colliders only on
        // normal slots whose position is in the list and disables the rest; ResetTouchAllSlot
        // undoes both steps. Contains is a linear scan done once per slot.
        chipHighilightRenderer.sortingLayerID = 1580452059;
        var normalSlotPos = Vector2Int.zero;
        for (int i = 0; i < Setting.totalColumns; i++)
        {
            for (int j = 0; j < Setting.totalRows; j++)
            {
                normalSlotPos.x = i;
                normalSlotPos.y = j;
                var normalSlot = GetNormalSlot(i, j);
                if (normalSlot == null)
                {
                    continue;
                }
                if (touchableSlots.Contains(normalSlotPos))
                {
                    normalSlot.BoxCollider.enabled = true;
                }
                else
                {
                    normalSlot.BoxCollider.enabled = false;
                }    
                
            }
        }
    }
    public void ResetTouchAllSlot()
    {
        // Restores the highlight's sorting layer and re-enables the collider of every normal slot.
        chipHighilightRenderer.sortingLayerID = -1898979859;
        var normalSlotPos = Vector2Int.zero;
        for (int i = 0; i < Setting.totalColumns; i++)
        {
            for (int j = 0; j < Setting.totalRows; j++)
            {
                normalSlotPos.x = i;
                normalSlotPos.y = j;
                var normalSlot = GetNormalSlot(i, j);
                if (normalSlot == null)
                {
                    continue;
                }
                normalSlot.BoxCollider.enabled = true;

            }
        }
    }

    public int GetRandomGeneratableColor()
    {
        KeyValuePair<byte, int> randomKv;
        int randomRowIndex = 0;
        int loopCount = 0;
        do
        {
            loopCount++;
            randomRowIndex = UnityEngine.Random.Range(0, AllChipGenPercentDict.Count);
            randomKv = AllChipGenPercentDict.ElementAt(randomRowIndex);
        } while ((randomKv.Value <= 0 || randomKv.Key <= 0 || randomKv.Key >= 6) && loopCount <= 50);
        if (loopCount > 50)
        {
            if(randomKv.Value <= 0 || randomKv.Key <= 0 || randomKv.Key >= 6)
            {
                return (int) ChipColor.None;
            }
        }
        return randomKv.Key;
    }

    public void StartGame()
    {
        // Boosters are placed before the state machine starts, and play then begins in
        // WaitingUser. Only Timeless mode starts the countdown, because Awake created the
        // countdown for that mode alone.
        BoosterController.PlaceAutoBooster();
        BoosterController.PlaceRandomBooster();
        BoosterController.PlacePowerUp();
        BoosterController.PlaceEventBooster();
        GameFsm.Start((int)GameState.WaitingUser);
        if (PlayMode == GameMode.Timeless)
        {
            StartLimitCountDownTime();
        }
    }

    private void InitFSM()
    {
        // Five states are linked as follows: preparing to waiting, waiting to execution, execution
        // back to waiting or on to pre-game-over, and pre-game-over back to waiting or on to game
        // over. Each action is constructed on its own state.
        GameFsm = new ValtaRa.FSM.FSM("game FSM");
        prepareLevelState = GameFsm.AddState((int)GameState.PreparingLevel);
        waitForUserState = GameFsm.AddState((int)GameState.WaitingUser);
        executionState = GameFsm.AddState((int)GameState.Execution);
        preGameOverState = GameFsm.AddState((int)GameState.PreGameOver);
        gameOverState = GameFsm.AddState((int)GameState.GameOver);


        levelPrepareAction = new PreStartAction(prepareLevelState);
        waitForUserAction = new WaitForUserAction(waitForUserState);

        executeAction = new ExecutionAction(executionState);
        preGameOverAction = new PreGameOverAction(preGameOverState);
        gameOverAction = new GameOverAction(gameOverState);

        prepareLevelState.AddTransition((int)StateTransition.ToWaitForUser, waitForUserState);
        waitForUserState.AddTransition((int)StateTransition.ToExecutePhase, executionState);
        executionState.AddTransition((int)StateTransition.ToWaitForUser, waitForUserState);
        executionState.AddTransition((int)StateTransition.ToPreGameOver, preGameOverState);
        preGameOverState.AddTransition((int)StateTransition.ToWaitForUser, waitForUserState);
        preGameOverState.AddTransition((int)StateTransition.ToGameOver, gameOverState);

        // Actions receive this controller only after every transition has been added.
        levelPrepareAction.Init(this);
        waitForUserAction.Init(this);
        executeAction.Init(this);
        gameOverAction.Init(this);
    }

    public void ChangeState(GameState newState)
    {
        // Maps each GameState to its stored state object; a value outside the five cases leaves
        // the machine unchanged.
        switch (newState)
        {
            case GameState.PreparingLevel:
                GameFsm.ChangeToState(prepareLevelState);
                break;
            case GameState.WaitingUser:
                GameFsm.ChangeToState(waitForUserState);
                break;
            case GameState.Execution:
                GameFsm.ChangeToState(executionState);
                break;
            case GameState.PreGameOver:
                GameFsm.ChangeToState(preGameOverState);
                break;
            case GameState.GameOver:
                GameFsm.ChangeToState(gameOverState);
                break;
        }
    }

    public override void Awake()
    {
        // Order matters here. RemainingSimpleChipCountDict comes before InitChipGenPercent,
        // weights before InitObjectPool, field creation before the acorn check, and the state
        // machine last.
        base.Awake();
        SerializedSingleton<GameManager>.Instance.PlayerProfile.isUsedBooster = false;
        SerializedSingleton<GameManager>.Instance.PlayerProfile.isUsedPowerUp = false;
        // DOTween starts with recycling and safe mode on, with room for 200 tweens and 10
        // sequences.
        DOTween.Init(true, true, LogBehaviour.Default).SetCapacity(200, 10);
        chipHighilightRenderer = chipHighlight.GetComponent<SpriteRenderer>();
        SlotSize = new Vector2(1.28f, 1.28f);
        // When no level was chosen, the level after the player's current Match3Level is loaded in
        // Move mode; the dictionary must hold that id.
        if (SerializedSingleton<GameManager>.Instance.LevelInfo == null)
        {
            int id = SerializedSingleton<GameManager>.Instance.PlayerProfile.Match3Level + 1;
            SerializedSingleton<GameManager>.Instance.LevelInfo = SerializedSingleton<GameManager>.Instance.levelInfoDict[id.ToString()][(byte)GameMode.Move];
        }
        Setting = SerializedSingleton<GameManager>.Instance.LevelInfo;
        string key = SerializedSingleton<GameManager>.Instance.GetLevelBalanceKeyDict();
        // A missing balance key falls back to its text before the last underscore, so A_B_C
        // becomes A_B. The key needs an underscore and the fallback key must exist, or Substring
        // or the lookup throws.
        if (!SerializedSingleton<GameManager>.Instance.LevelBalance.LevelBalanceDict.ContainsKey(key))
        {
            key = key.Substring(0, key.LastIndexOf("_"));
        }
        LevelBalance = SerializedSingleton<GameManager>.Instance.LevelBalance.LevelBalanceDict[key];
        ToppingChip = new Dictionary<byte, int>(10);
        // Topping counters are opened only for ObtainedChip targets whose chip lies between
        // CarrotCookie and VanillaIcecream, and only outside Order stages. The same chip in two
        // targets makes Add throw.
        if ((GameStage)Setting.gameStage != GameStage.Order)
        {
            for (int i = 0; i < Setting.targets.Count; i++)
            {
                if (Setting.targets[i].Type == (int)TargetType.ObtainedChip && Setting.targets[i].Chip >= (int)ChipType.CarrotCookie
                    && Setting.targets[i].Chip <= (int)ChipType.VanillaIcecream)
                {
                    ToppingChip.Add(Setting.targets[i].Chip, 0);
                }
            }
        }
        RainbowGeneratingEnoughScore = LevelBalance.ToLightingEnough;
        Slots = new BaseSlot[Setting.totalColumns, Setting.totalRows];
        RemainingSimpleChipCountDict = new Dictionary<int, HashSet<Chip>>(15);
        InitChipGenPercent();
        InitObjectPool();
        RemaingSpecialChip = new List<Chip>(20);
        NonRegenerateChip = new List<Chip>(20);
        ItemGenerateSlots = new List<ItemGenerator>(Setting.chipGeneratePointList.Count);
        ExitPointSlots = new List<Slot>(Setting.exitPointList.Count);

        this.LineClearer = new LineClearer(this, Setting.totalColumns, Setting.totalRows);
        this.HintFinder = new HintFinder(this);
        this.BoosterController= new BoosterController(this);
        this.EnemyController = new EnemyController(this);
        this.SpecialChipExecutor = new SpecialChipExecutor(this);
        this.EffectController = new Match3EffectController(this);
        this.CongratController = new CongratulationController(this);
        this.FieldController = new GameFieldController(this);
        this.PriorityTargetFinder = new PriorityTargetFinder(this);
        this.LevelBonus = new LevelCompletedBonus(this, this.Match3Config.SpecialItemBonusPerTurn, this.Match3Config.PerSpecialItemBonusGold, this.Match3Config.PerSpecialItemBonusTimeInSecs);

        CombinePool = new MemoryPool<Combine>(50);
        SpriteFadePool = new MemoryPool<SpriteFadeProcess>(50);
        TransformInterpolatePool = new MemoryPool<TransformInterpolateProcess>(100);
        TransformScalePool = new MemoryPool<TransformScaleProcess>(100);

        Moves = LevelBalance.MovesLimit;
        LimitTimeInSecs = LevelBalance.TimeLimit;
        // Any positive move limit selects Move mode. Otherwise the level is timed, with 120
        // seconds when the balance gives no time, and only this branch creates and hooks up the
        // countdown.
        if (Moves > 0)
        {
            PlayMode = GameMode.Move;
        }
        else
        {
            PlayMode = GameMode.Timeless;
            if (LimitTimeInSecs <= 0)
            {
                LimitTimeInSecs = 120;
            }
            limitTimeCountDown = new CountDownProcess();
            limitTimeCountDown.TimeUpdateCallback += LimitTimeUpdate;
            limitTimeCountDown.TerminateCallback += LimitTimeFinished;
        }
        targetController.Init(Setting);
        FieldController.CreateField();
        CheckAddAcornChipGenPercent();
        SetBorder();
        SetBackground();
        InitFSM();
        SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineEventsProfile.CollectedItemInMatchCount = 0;
        TrackingManager.UnityTracking.ScreenVisitTrackEvent(TrackingScreen.Screen_Match3_Game);
        TrackingManager.UnityTracking.LevelStartTrackEvent(Setting.id ?? "", null, null, null, null);
        TrackingManager.TrackScreen(TrackingScreen.Screen_Match3_Game);
        TrackingManager.TrackEvent(TrackingEvent.Event_Play_Match3, TrackingParameter.Match3_Level, Setting.id, TrackingParameter.Match3_Difficulty, Setting.levelDifficult.ToString());
    }
    public void SetLevelBalance(LevelBalance lvBalance)
    {
        this.LevelBalance = new LevelBalance(lvBalance);
    }

    private void Update()
    {
        // Ticks the state machine every frame. During Execution and GameOver, each tracked slot
        // whose chip is falling advances that chip once, so CheckDropSlotList must be non-null by
        // the time either state is reached.
        GameFsm.Update();
        if ((GameState)GameFsm.GetCurrentState() == GameState.Execution || (GameState)GameFsm.GetCurrentState() == GameState.GameOver)
        {
            for (int i = 0;i < CheckDropSlotList.Count;i++)
            {
                if (CheckDropSlotList[i].InnerChip != null && CheckDropSlotList[i].InnerChip.IsDropping)
                {
                    CheckDropSlotList[i].InnerChip.CheckDropPerUpdate();
                }
            }
        }
    }
    public override void OnDestroy()
    {
        // Kills all tweens with completion and tears down the state machine. It then drops the
        // sub-controller references and unhooks the countdown callbacks; the countdown exists only
        // in Timeless mode, hence the null check.
        DOTween.KillAll(true);
        GameFsm.Destroy();
        GameFsm = null;
        base.OnDestroy();

        this.LineClearer = null;
        this.HintFinder = null;
        this.BoosterController = null;
        this.EnemyController = null;
        this.SpecialChipExecutor = null;
        this.EffectController = null;
        this.CongratController = null;
        this.FieldController = null;
        this.PriorityTargetFinder = null;
        this.UfoController = null;
        this.LevelBonus = null;
        this.ExpandableBlockController = null;
        this.ButterflyController = null;
        this.LawnMoverController = null;
        this.TreasureController = null;
        this.MushroomController = null;
        if (limitTimeCountDown != null)
        {
            limitTimeCountDown.TimeUpdateCallback -= LimitTimeUpdate;
            limitTimeCountDown.TerminateCallback -= LimitTimeFinished;
        }

        // Stops the pool-destroy coroutine if DestroyPoolSlowly started one.
        if (CoDestroyPoolSlowly != null)
        {
            StopCoroutine(CoDestroyPoolSlowly);
        }
        
    }

    private void OnDisable()
    {
        // Stops every coroutine this component started, including the one from DestroyPoolSlowly.
        StopAllCoroutines();
    }
}
