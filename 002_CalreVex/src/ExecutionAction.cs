/*
 * Runs one resolution turn of a match-3 board as a state-machine action. On entry it picks one of
 * three coroutine chains: booster execution, a refill-then-match pass when no move is spent, or
 * special-chip and match clearing after a normal move. Each chain ends by switching the game to
 * WaitingUser. Clearing rescans the board until no match remains. Refilling first finds, for each
 * empty slot, a path upward to a movable chip or a generator, then drops board chips and generator
 * chips in separate waves. The reusable WaitUntil fields poll the static droppingChipList and each
 * generator's IsFinishChipGen flag.
 */
using System.Collections;
using System.Collections.Generic;
using ValtaRa.Extensions;
using ValtaRa.FSM;
using UnityEngine;

public class ExecutionAction : FSMAction
{
    #region Attibute
    /// <summary>
    /// Every combine of at least matchesMin items from the latest scan, before filtering;
    /// FreeCombineList returns these to the CombinePool, so finalCombines needs no separate
    /// freeing.
    /// </summary>
    private List<Combine> combineList;
    /// <summary>
    /// Subset of combineList kept by FilterCombines, with no item shared between two combines;
    /// FindAndClearMatchesItem loops while it is non-empty.
    /// </summary>
    private List<Combine> finalCombines;
    /// <summary>
    /// Items already claimed by a kept combine during FilterCombines, used to reject any later
    /// combine that overlaps them.
    /// </summary>
    private List<Item> scanItemList;
    private GameController levelController;

    public RocketBoxController RocketBoxController { get; set; }

    public ToppingController ToppingController { get; private set; }
    private bool shouldCollectTopping;

    /// <summary>
    /// Chips created by generators in the current refill, rebuilt by SetNewChipPosition. The same
    /// list instance is handed to ToppingController and RocketBoxController. DropItems and
    /// WaitForAllChipDrop skip these chips because CoDropNewGenChip drops them separately.
    /// </summary>
    private List<Chip> newGeneratedChip;

    /// <summary>
    /// Static because the WaitUntil field initializer below can only reference static members, and
    /// IsAllChipFinishDropping reads this list; every instance shares it and Init replaces it.
    /// </summary>
    private static List<Chip> droppingChipList;

    //wait util
    private readonly WaitForSeconds waitToDrop = WaitUtils.Wait0p3Sec;
    private readonly WaitForSeconds waitForLanding = WaitUtils.Wait0p35Sec;
    /// <summary>
    /// Created once and yielded again on every refill; each yield re-polls the predicate, so no new
    /// allocation is needed per turn.
    /// </summary>
    private readonly WaitUntil waitForChipDropping = new WaitUntil(IsAllChipFinishDropping);

    //yield re-use
    private readonly WaitUntil WaitChipGen = new WaitUntil(() => IsAllChipGenFinished(GameController.ItemGenerateSlots));
    /// <summary>
    /// Set in Init to a quarter of DropTime; it spaces successive chips from one generator, e.g. a
    /// DropTime of 0.4 gives 0.1 seconds between chips.
    /// </summary>
    private WaitForSeconds chipGenDropWait;

    //algorithm
    private List<BaseSlot> path = new List<BaseSlot>(20);
    /// <summary>
    /// path, slotStack and visitedSlot are scratch storage for FindGenPointOrDropChip; each call
    /// clears them, and path is read by FindGenPointOrDropChipForAll right after the call.
    /// </summary>
    private Stack<BaseSlot> slotStack = new Stack<BaseSlot>(20);
    private HashSet<BaseSlot> visitedSlot = new HashSet<BaseSlot>();

    /// <summary>
    /// Read from the GameController singleton at construction time, so that singleton and its
    /// Match3Config must exist before this action is built.
    /// </summary>
    private readonly WaitForSeconds conveyorMoveTime = 
        new WaitForSeconds(
            Singleton<GameController>.Instance.Match3Config.ConveyorMoveTime);
    #endregion

    public ExecutionAction(FSMState owner) : base(owner) { }

    /// <summary>
    /// Must run before OnEnter: it allocates every list used by the coroutines and creates the
    /// controllers that share newGeneratedChip.
    /// </summary>
    public void Init(GameController controller)
    {
        levelController = Singleton<GameController>.Instance;

        combineList = new List<Combine>(20);
        finalCombines = new List<Combine>(20);
        scanItemList = new List<Item>(81);

        newGeneratedChip = new List<Chip>(81);

        shouldCollectTopping = false;
        ToppingController = new ToppingController(levelController, newGeneratedChip);
        chipGenDropWait = new WaitForSeconds(Singleton<GameController>.Instance.Match3Config.DropTime / 4);

        // && binds tighter than ||, so the controller is created when rocketBoxData exists with
        // Max above 0, or whenever RocketBoxes is non-null on its own; otherwise it stays null and
        // every use below checks for that.
        if (levelController.Setting.rocketBoxData != null
            && levelController.Setting.rocketBoxData.Max > 0
            || levelController.RocketBoxes != null)
        {
            RocketBoxController = new RocketBoxController(levelController, newGeneratedChip);
        }

        droppingChipList = new List<Chip>(50);
        // Topping collection is turned on only outside the Order stage, and only when some target
        // is GetItemInGem with Chip in the inclusive range 10 to 17. For example, Chip 12 sets the
        // flag and Chip 18 does not. Once set, the flag stays true for the rest of the loop.
        if (levelController.Setting.gameStage != CalreVex.GameStage.Order)
        {

            for (int i = 0; i < levelController.Setting.targets.Count; i++)
            {
                if (levelController.Setting.targets[i].Type == (int)CalreVex.TargetType.GetItemInGem
                    && (levelController.Setting.targets[i].Chip >= 10
                    && levelController.Setting.targets[i].Chip <= 17))
                {
                    shouldCollectTopping = true;
                }
            }
        }
      
    }

    /// <summary>
    /// The booster check comes first, so a pending booster runs even when no move is being spent;
    /// only one of the three chains is started.
    /// </summary>
    public override void OnEnter()
    {
        levelController.CongratController.ResetCongratCount();
        if (levelController.ExpandableBlockController != null)
        {
            levelController.ExpandableBlockController.ResetBlockBreakPerTurnCount();
        }
        combineList.Clear();

        //check booster first
        if (!Singleton<GameController>.Instance.BoosterController.IsAllowUserAction())
        {
            Singleton<GameController>.Instance.StartCoroutine(ExecuteBooster());
            return;
        }

        // When no move is spent, the board is refilled before matching. A normal move instead
        // resolves special chips first and is the only path that moves conveyors.
        if (!Singleton<GameController>.Instance.ShouldDecreaseMove)
        {
            Singleton<GameController>.Instance.StartCoroutine(DropAndClearMatches());
            return;
        }

        Singleton<GameController>.Instance.StartCoroutine(ClearMatchedItems());
    }

    /// <summary>
    /// Refills the board in stages. Three search passes link empty slots to a source; new chips are
    /// positioned; board chips drop and are awaited. Every generator then releases its chips in
    /// parallel, and the method waits until generators and board drops have both finished.
    /// </summary>
    public IEnumerator CheckDropAndGenerate()
    {
        yield return waitToDrop;

        //Loop through all list to find
        //if is gen slot -> generate
        //if not -> move to top layer
        FindGenPointOrDropChipForAll(CalreVex.DropDirection.Bottom);
        // The first pass allows only straight-up or teleport links. The two unrestricted passes
        // also allow diagonal pulls, so slots the straight pass could not reach are filled
        // afterwards.
        FindGenPointOrDropChipForAll();
        FindGenPointOrDropChipForAll();

        //1.5 set position for all new generated chip
        SetNewChipPosition();
        ToppingController.SetNewTopping();
        // Rocket boxes are not placed while the level bonus is running.
        if (RocketBoxController != null && !levelController.LevelBonus.IsInBonus)
        {
            RocketBoxController.SetNewRocketBox();
        }

        //2. Drop all available, not generated chip
        yield return levelController.StartCoroutine(DropItems());
        // 3.Drop chip in each ItemGenList
        for (int index = 0; index < GameController.ItemGenerateSlots.Count; index++)
        {
            // Started without waiting. Each coroutine sets its generator's IsFinishChipGen to
            // false before its first yield, and StartCoroutine runs synchronously up to that
            // yield, so WaitChipGen below sees the flags already lowered.
            levelController.StartCoroutine(
                CoDropNewGenChip(GameController.ItemGenerateSlots[index]));
        }
        yield return WaitChipGen;
        // droppingChipList holds only the board chips started in DropItems; generator chips are
        // covered by WaitChipGen.
        yield return waitForChipDropping; //wait for all chip finish dropping

        yield return waitForLanding;
        // Clears curDropChip on every slot so that the next refill's CoDropNewGenChip does not
        // wait on a chip left over from this one.
        for (var i = 0; i < Singleton<GameController>.Instance.CheckDropSlotList.Count; i++)
        {
            Singleton<GameController>.Instance.CheckDropSlotList[i].curDropChip = null;
        }
    }

    /// <summary>
    /// Returns true for an empty list.
    /// </summary>
    private static bool IsAllChipGenFinished(List<ItemGenerator> itemGenList)
    {
        for (int i = 0; i < itemGenList.Count; i++)
        {
            if (!itemGenList[i].IsFinishChipGen) return false;
        }
        return true;
    }

    /// <summary>
    /// Drops a generator's chips in list order. Before each drop it waits until the generator slot
    /// has no chip passing through it, then waits chipGenDropWait. One frame after the last drop it
    /// clears ChipList and raises IsFinishChipGen; a generator with no chips raises the flag at
    /// once.
    /// </summary>
    private IEnumerator CoDropNewGenChip(ItemGenerator generator)
    {
        if (generator.ChipList != null && generator.ChipList.Count > 0)
        {
            generator.IsFinishChipGen = false;
            //generate from 0-> n
            for (int i = 0; i < generator.ChipList.Count; i++)
            {
                if (generator.Slot.curDropChip != null)
                {
                    yield return new WaitUntil(() => generator.Slot.curDropChip == null);
                }
                yield return chipGenDropWait;
                generator.ChipList[i].Drop(true);
            }

            yield return WaitUtils.WaitForFrame;
            generator.ChipList.Clear();
            generator.IsFinishChipGen = true;
        }
        else
        {
            generator.IsFinishChipGen = true;
        }
    }

    /// <summary>
    /// Linear search over the generators by slot; returns null when no generator sits on curSlot.
    /// </summary>
    private ItemGenerator GetItemGenerator(Slot curSlot)
    {
        for (var index = 0; index < GameController.ItemGenerateSlots.Count; index++)
        {
            if (GameController.ItemGenerateSlots[index].Slot == curSlot)
            {
                return GameController.ItemGenerateSlots[index];
            }
        }

        return null;
    }

    /// <summary>
    /// For each slot that CanGenerateItem and has a path, path[0] is the source and the last entry
    /// is the slot itself. An empty generator source asks its ItemGenerator to create a chip along
    /// the path, and nothing happens if none is found. Otherwise the chip is moved in the data at
    /// once. Slots are processed in list order, so later searches see chips already moved by
    /// earlier ones.
    /// </summary>
    private void FindGenPointOrDropChipForAll(CalreVex.DropDirection dropDirection = CalreVex.DropDirection.None)
    {
        path.Clear();
        for (var index = 0; index < levelController.CheckDropSlotList.Count; index++)
        {
            if (levelController.CheckDropSlotList[index].CanGenerateItem()
                 && FindGenPointOrDropChip(
                        levelController.CheckDropSlotList[index]
                        , ref path
                        , dropDirection))
            {
                Slot pathEnd = (Slot)path[0];

                if (pathEnd.IsItemGenerator && pathEnd.InnerChip == null)
                {
                    ItemGenerator objGen = levelController.FindGeneratePoint(pathEnd);
                    objGen?.GenerateChipWithPath(levelController.CheckDropSlotList[index], path);
                }
                else
                {
                    Slot dropSlot = levelController.CheckDropSlotList[index];
                    // Hands the chip over in this order so that slot and chip reference each other
                    // and the source no longer holds it. Across the three passes the same chip can
                    // be moved again, each time extending its DropPath.
                    dropSlot.InnerChip = pathEnd.InnerChip;
                    dropSlot.InnerChip.Slot = dropSlot;
                    pathEnd.InnerChip = null;

                    dropSlot.InnerChip.DropPath.AddRangeNoDuplicate2(path);
                }
            }
        }
    }

    /// <summary>
    /// Depth-first search with an explicit stack, starting at curSlot and stopping at the first
    /// slot that is a passable generator or holds a movable chip. Any other passable slot pushes
    /// its upper neighbours in the order top-left, top-right, top. The stack pops them in reverse,
    /// so the straight-up neighbour is tried before the diagonals, and top-right before top-left.
    /// </summary>
    private bool FindGenPointOrDropChip(Slot curSlot, ref List<BaseSlot> path, CalreVex.DropDirection dropDirection)
    {
        path.Clear();
        slotStack.Clear();
        visitedSlot.Clear();

        slotStack.Push(curSlot);

        BaseSlot result = null;
        BaseSlot neighborSlot = null;
        bool isValid = false;
        
        while (slotStack.Count > 0 && !isValid)
        {
            BaseSlot tempSlot = slotStack.Pop();
            visitedSlot.Add(tempSlot);

            if (tempSlot.CanGoThrough() && tempSlot.IsItemGenerator)
            {
                result = tempSlot;
                isValid = true;
                break;
            }
            else if (tempSlot.IsContainMovableChip())
            {
                result = tempSlot;
                isValid = true;
                break;
            }
            else if(tempSlot.CanGoThrough())
            {
                if (dropDirection == CalreVex.DropDirection.Left || (byte)dropDirection == (byte)CalreVex.DropDirection.None)
                {
                    // A diagonal neighbour is rejected if it has a bottom wall or a wall on the
                    // side facing tempSlot: Right for top-left, Left for top-right.
                    neighborSlot = tempSlot.TopLeftNeighbor();
                    if (neighborSlot != null && !visitedSlot.Contains(neighborSlot)
                        && !neighborSlot.HasWall(CalreVex.WallType.Bottom)
                        && !neighborSlot.HasWall(CalreVex.WallType.Right))
                    {
                        // PreviousSlot is stored on the slot objects and is overwritten by each
                        // search; it records the slot from which this neighbour was pushed.
                        neighborSlot.PreviousSlot = tempSlot;
                        slotStack.Push(neighborSlot);
                    }
                }

                if (dropDirection == CalreVex.DropDirection.Right || (byte)dropDirection == (byte)CalreVex.DropDirection.None)
                {
                    neighborSlot = tempSlot.TopRightNeighbor();
                    if (neighborSlot != null && !visitedSlot.Contains(neighborSlot)
                        && !neighborSlot.HasWall(CalreVex.WallType.Bottom)
                        && !neighborSlot.HasWall(CalreVex.WallType.Left))
                    {
                        neighborSlot.PreviousSlot = tempSlot;
                        slotStack.Push(neighborSlot);
                    }
                }

                if (dropDirection == CalreVex.DropDirection.Bottom || (byte)dropDirection == (byte)CalreVex.DropDirection.None)
                {
                    // The upward link of a TeleportOut slot is its paired teleport's slot rather
                    // than the slot above it.
                    if (tempSlot.GetTeleportType() == CalreVex.TeleportType.TeleportOut)
                    {
                        neighborSlot = ((Slot)tempSlot).Teleport.OtherTeleport.Slot;
                    }
                    else
                    {
                        neighborSlot = tempSlot.TopNeighbor();
                    }

                    // A vertical move needs no bottom wall on the slot above and no top wall on
                    // the current slot.
                    if (neighborSlot != null && !visitedSlot.Contains(neighborSlot)
                        && !neighborSlot.HasWall(CalreVex.WallType.Bottom)
                        && !tempSlot.HasWall(CalreVex.WallType.Top))
                    {
                        neighborSlot.PreviousSlot = tempSlot;
                        slotStack.Push(neighborSlot);
                    }
                }
            }
        }
        
        if (isValid)
        {
            if (result == curSlot)
            {
                path.Add(curSlot);
            }
            else
            {
                // Builds the path by following PreviousSlot links from the source back to curSlot.
                // For example, if curSlot S has T above it and a generator G above T, the path is
                // [G, T, S]: the source is first and the target is last.
                while (true)
                {
                    path.Add(result);

                    if (result.PreviousSlot)
                    {
                        result = result.PreviousSlot;
                    }
                    if (result == curSlot) break;
                }

                path.Add(curSlot);
            }
        }

        return isValid;
    }

    /// <summary>
    /// Returns true when the list is empty.
    /// </summary>
    private static bool IsAllChipFinishDropping()
    {
        if (droppingChipList.Count <= 0) return true;
        for (int i = 0; i < droppingChipList.Count; i++)
        {
            if (droppingChipList[i].IsDropping) return false;
        }

        return true;
    }

    #region Check utilize
    /// <summary>
    /// Runs the active booster from the first swap slot, then resolves rockets and mushrooms it
    /// triggered, and finishes with the full refill-and-match chain.
    /// </summary>
    private IEnumerator ExecuteBooster()
    {
        yield return levelController.BoosterController.ExecuteBooster(levelController.FirstSwapItem);
        if (RocketBoxController != null)
        {
            yield return RocketBoxController.FireRockets();
        }

        //mushroom
        if (levelController.MushroomController != null)
        {
            yield return levelController.MushroomController.CoCheckClearAllMushroom();
        }
        yield return DropAndClearMatches();
    }

    private IEnumerator DropAndClearMatches()
    {
        yield return CheckDropAndGenerate();
        //collect topping
        if (shouldCollectTopping)
        {
            yield return CheckCollectTopping();
        }

        //find bomb
        yield return FindAndClearMatchesItem();
        
        //Check & Execute bonus Rainbow
        if (levelController.RainbowGeneratingEnoughScore > 0)
        {
            yield return CheckGenerateBonusRainbow();
        }

        yield return CheckGenChipFountain();

        if (levelController.ExpandableBlockController != null)
        {
            yield return levelController.ExpandableBlockController.CheckExpandableChips();
        }
        // change
        levelController.ChangeState(CalreVex.GameState.WaitingUser);
    }

    /// <summary>
    /// Resolves a spent move in this order: special chips, match cascade, bonus rainbow, fountains,
    /// conveyor, expandable blocks, then control returns to the player.
    /// </summary>
    private IEnumerator ClearMatchedItems()
    {
        yield return CheckExecuteSpecialChip();
        yield return FindAndClearMatchesItem();
        //Check & Execute bonus Rainbow
        if (levelController.RainbowGeneratingEnoughScore > 0)
        {
            yield return CheckGenerateBonusRainbow();
        }
        yield return CheckGenChipFountain();
        yield return MoveConveyor();
        
        if (levelController.ExpandableBlockController != null)
        {
            yield return levelController.ExpandableBlockController.CheckExpandableChips();
        }
        levelController.ChangeState(CalreVex.GameState.WaitingUser);
    }

    /// <summary>
    /// Each conveyor list is a loop. Slot i moves into slot i + 1 and the last wraps to index 0;
    /// with four slots that is 0→1, 1→2, 2→3, 3→0. Caches are reset only after the whole list has
    /// moved. The method then waits ConveyorMoveTime and resolves new matches; with no conveyors it
    /// waits one frame.
    /// </summary>
    private IEnumerator MoveConveyor()
    {
        if (levelController.ConveyorList == null || levelController.ConveyorList.Count <= 0)
        {
            yield return null;
            yield break;
        }
        foreach (var list in levelController.ConveyorList)
        {
            for (int i = 0; i < list.Count; i++)
            {
                int nextSlotIndex = i + 1;
                if(nextSlotIndex == list.Count)
                {
                    nextSlotIndex = 0;
                }
                list[i].MoveByConveyor(list[nextSlotIndex]);
            }
            for (int i = 0; i < list.Count; i++)
            {
                list[i].ResetCache();
            }
        }
        yield return conveyorMoveTime;
        yield return FindAndClearMatchesItem();
    }

    /// <summary>
    /// Generates one rainbow per full threshold. Each pass subtracts RainbowGeneratingEnoughScore
    /// through the TargetController, and the loop re-reads Score, stopping once it falls below the
    /// threshold.
    /// </summary>
    private IEnumerator CheckGenerateBonusRainbow()
    {
        while (levelController.Score >= levelController.RainbowGeneratingEnoughScore)
        {
            yield return levelController.LevelBonus.GenerateBonusRainbow();
            levelController.TargetController.DecreaseScore(levelController.RainbowGeneratingEnoughScore);
        }
    }

    /// <summary>
    /// The wait is the last positive value in list order, not the largest. If the fountains return
    /// 0.5, 1.2 and 0.8, the wait is 0.8 seconds. Matches are resolved only if some fountain
    /// returned a positive value.
    /// </summary>
    private IEnumerator CheckGenChipFountain()
    {
        float counter = 0;
        if (levelController.ChipFountainList != null)
        {
            for (int i = 0; i < levelController.ChipFountainList.Count; i++)
            {
                float tempCounter = levelController.ChipFountainList[i].CheckGenerateChip();
                if (tempCounter > 0)
                {
                    counter = tempCounter;
                }
            }

            if (counter > 0)
            {
                yield return new WaitForSeconds(counter);
                yield return FindAndClearMatchesItem();
            }
        }
    }

    /// <summary>
    /// Waits until every ready mower has finished receiving chips. It starts all but the last mower
    /// in parallel and yields on the last one, so only the last is awaited. It then clears the
    /// shared list, refills the board and resolves matches.
    /// </summary>
    private IEnumerator CheckActivateLawnMovers()
    {
        if (levelController.LawnMoverController == null || LawnMoverController.ReadyActivateLawnMoverList.Count <= 0)
            yield break;

        yield return new WaitUntil(IsAllReadyLawnMoverFinishReceiving);
        for (var i = 0; i < LawnMoverController.ReadyActivateLawnMoverList.Count; i++)
        {
            if (i < LawnMoverController.ReadyActivateLawnMoverList.Count - 1)
            {
                levelController.StartCoroutine(LawnMoverController.ReadyActivateLawnMoverList[i].DoCleanTotalLine());
            }
            else
            {
                yield return LawnMoverController.ReadyActivateLawnMoverList[i].DoCleanTotalLine();
            }
        }
        LawnMoverController.ReadyActivateLawnMoverList.Clear();
        yield return waitToDrop;
        yield return CheckDropAndGenerate();
        yield return FindAndClearMatchesItem();

    }

    /// <summary>
    /// Returns true when the list is null or empty.
    /// </summary>
    private static bool IsAllReadyLawnMoverFinishReceiving()
    {
        if (LawnMoverController.ReadyActivateLawnMoverList == null
            || LawnMoverController.ReadyActivateLawnMoverList.Count <= 0)
            return true;
        for (var i = 0; i < LawnMoverController.ReadyActivateLawnMoverList.Count; i++)
        {
            if (!LawnMoverController.ReadyActivateLawnMoverList[i].IsReceivingChipFinished()) return false;
        }

        return true;
    }

    /// <summary>
    /// WaitingToFireSlots is cleared first, so rocket boxes fire only for slots collected while
    /// these special chips execute. The follow-up refill runs only if something actually executed.
    /// </summary>
    private IEnumerator CheckExecuteSpecialChip()
    {
        if (RocketBoxController != null)
        {
            RocketBoxController.WaitingToFireSlots.Clear();
        }
        yield return levelController.SpecialChipExecutor.CheckExecuteSpecialChip();
        //if special chip is executed, re-scan the board to get new Matches
        if (levelController.SpecialChipExecutor.IsSpecialChipExecuted)
        {
            if (RocketBoxController != null)
            {
                yield return RocketBoxController.FireRockets();
            }

            //mushroom
            if (levelController.MushroomController != null)
            {
                yield return levelController.MushroomController.CoCheckClearAllMushroom();
            }

            yield return levelController.StartCoroutine(CheckDropAndGenerate());

            //check collect topping
            if (shouldCollectTopping)
            {
                yield return levelController.StartCoroutine(CheckCollectTopping());
            }
        }
    }

    /// <summary>
    /// Clears matches in a cascade. Each round breaks every kept combine's items, then resolves
    /// UFOs, rockets and mushrooms. It refills the board, collects toppings and runs mowers, then
    /// rescans; it ends on the first scan with no kept combine.
    /// </summary>
    public IEnumerator FindAndClearMatchesItem()
    {
        GetMatches();

        while (finalCombines.Count > 0)
        {

            //1.1 Execute the matched item
            if (RocketBoxController != null)
            {
                RocketBoxController.WaitingToFireSlots.Clear();
            }

            for (int index = 0; index < finalCombines.Count; index++)
            {
                finalCombines[index].SetSpecialChip();
                // Plane and rocket results ask CheckBreakBlock to clear the items instantly; every
                // item also receives the key chip's position.
                bool clearInstantly = finalCombines[index].Key.NextItemType == (int)CalreVex.ItemType.Plane
                    || finalCombines[index].Key.NextItemType == (int)CalreVex.ItemType.RocketHorizontal
                    || finalCombines[index].Key.NextItemType == (int)CalreVex.ItemType.RocketVertical;
                Vector3 keyPosition = finalCombines[index].Key.transform.position;
                for (int itemIndex = 0; itemIndex < finalCombines[index].Items.Count; itemIndex++)
                {
                    finalCombines[index].CheckBreakBlock(itemIndex, clearInstantly, keyPosition);
                }
            }

            //1.2 check if any broken item that affected by UFO, Attack UFO
            if (levelController.UfoController != null)
            {
                yield return levelController.UfoController.CheckUfoAttack();
            }

            if (RocketBoxController != null)
            {
                yield return RocketBoxController.FireRockets();
            }

            //mushroom
            if (levelController.MushroomController != null)
            {
                yield return levelController.MushroomController.CoCheckClearAllMushroom();
            }
            //2 Loop through the grid to check for drop chip & generate
            yield return CheckDropAndGenerate();

            //Check to collect topping
            if (shouldCollectTopping)
            {
                yield return CheckCollectTopping();
            }
            yield return CheckActivateLawnMovers();
            //Free all list
            FreeCombineList();
            //escape the loop
            GetMatches();
        }
    }

    /// <summary>
    /// A single round without refill or rescan. The drop delay and UFO check happen only when
    /// something matched, and the combines are freed before rockets, mushrooms and mowers are
    /// resolved.
    /// </summary>
    public IEnumerator FindAndClearMatchesItemOnce()
    {
        if (RocketBoxController != null)
        {
            RocketBoxController.WaitingToFireSlots.Clear();
        }
        GetMatches();

        //0. Execute the matched item
        for (int index = 0; index < finalCombines.Count; index++)
        {
            finalCombines[index].SetSpecialChip();
            bool clearInstantly = finalCombines[index].Key.NextItemType == (int)CalreVex.ItemType.Plane
                                || finalCombines[index].Key.NextItemType == (int)CalreVex.ItemType.RocketHorizontal
                                || finalCombines[index].Key.NextItemType == (int)CalreVex.ItemType.RocketVertical;
            Vector3 keyPosition = finalCombines[index].Key.transform.position;
            for (int itemIndex = 0; itemIndex < finalCombines[index].Items.Count; itemIndex++)
            {
                finalCombines[index].CheckBreakBlock(itemIndex, clearInstantly, keyPosition);
            }
        }

        //check if any broken item that affected by UFO, Attack UFO
        if (finalCombines.Count > 0)
        {
            yield return waitToDrop;

            if (levelController.UfoController != null)
            {
                yield return levelController.UfoController.CheckUfoAttack();
            }
        }

        //Free all list
        FreeCombineList();

        if (RocketBoxController != null)
        {
            yield return RocketBoxController.FireRockets();
        }

        //mushroom

        if (levelController.MushroomController != null)
        {
            yield return levelController.MushroomController.CoCheckClearAllMushroom();
        }

        yield return CheckActivateLawnMovers();
    }

    private IEnumerator CheckCollectTopping()
    {
        // Each collected topping leaves space, so the board is refilled after each one until
        // CollectTopping reports nothing more.
        while (ToppingController.CollectTopping())
        {
            yield return CheckDropAndGenerate();
        }
    }

    #endregion

    #region Helper method
    private void FreeCombineList()
    {
        // Combines below matchesMin were already freed in GetMatches; filtered-out combines are
        // still in combineList and are returned here.
        for (int i = 0; i < combineList.Count; i++)
        {
            Singleton<GameController>.Instance.CombinePool.Free(combineList[i]);
        }
    }

    /// <summary>
    /// After sorting, each combine is kept only if none of its items is already claimed. For
    /// example, if A {1,2,3,4,5} sorts before B {3,6,7}, A is kept and B is dropped because item 3
    /// is taken. Dropped combines are not freed here.
    /// </summary>
    private void FilterCombines()
    {
        combineList.Sort();

        for (int i = 0; i < combineList.Count; i++)
        {
            bool isContainedInList = false;
            for (int itemIndex = 0; itemIndex < combineList[i].Items.Count; itemIndex++)
            {
                if (scanItemList.Contains(combineList[i].Items[itemIndex]))
                {
                    isContainedInList = true;
                    break;
                }
            }

            if (!isContainedInList)
            {
                scanItemList.AddRangeNoDuplicate(combineList[i].Items);
                finalCombines.Add(combineList[i]);
            }
        }
    }

    private IEnumerator WaitForAllChipDrop()
    {
        while (true)
        {
            // Despite its name, wait ends false while any board chip is still dropping along a
            // path and not yet marked as dropped; the loop exits on a frame where no such chip
            // remains.
            bool wait = true;
            for (var i = 0; i < levelController.CheckDropSlotList.Count; i++)
            {
                var slot = levelController.CheckDropSlotList[i];
                if (slot != null && slot.InnerChip != null && !newGeneratedChip.Contains(slot.InnerChip)
                    && slot.InnerChip.IsDropping && slot.InnerChip.DropPath.Count > 0
                    && !slot.InnerChip.IsAlreadlyDrop)
                {
                    wait = false;
                }
            }

            if (wait)
            {
                break;
            }

            yield return WaitUtils.WaitForFrame;
        }
    }

    private IEnumerator DropItems()
    {
        // Cleared first so chips from the previous refill cannot hold waitForChipDropping open.
        droppingChipList.Clear();
        for (int index = 0; index < levelController.CheckDropSlotList.Count; index++)
        {
            Slot slot = levelController.CheckDropSlotList[index];
            // A chip is tracked only if it is not newly generated, has a DropPath, and Drop(false)
            // returns a positive value.
            if (slot != null && slot.InnerChip != null && !newGeneratedChip.Contains(slot.InnerChip)
                && slot.InnerChip.DropPath.Count > 0
                && slot.InnerChip.Drop(false) > 0)
            {
                droppingChipList.Add(slot.InnerChip);
            }
        }

        yield return WaitUtils.WaitForFrame;
    }

    public int SetNewChipPosition()
    {
        int highestDropPath = 0;
        // Rebuilt from every generator's ChipList, so it holds only this refill's chips; the
        // return value is the largest result from SetGeneratedChipPosition across generators.
        newGeneratedChip.Clear();
        for (int i = 0; i < GameController.ItemGenerateSlots.Count; i++)
        {
            int itemGenHighestDropPath = GameController.ItemGenerateSlots[i].SetGeneratedChipPosition();
            newGeneratedChip.AddRangeNoDuplicate(GameController.ItemGenerateSlots[i].ChipList);
            highestDropPath = itemGenHighestDropPath > highestDropPath ? itemGenHighestDropPath : highestDropPath;
        }

        return highestDropPath;
    }

    /// <summary>
    ///     Find max matches combine
    /// </summary>
    private void GetMatches(CalreVex.FindDirection direction = CalreVex.FindDirection.Both, int matchesMin = 3)
    {
        combineList.Clear();
        finalCombines.Clear();
        scanItemList.Clear();

        #region Get all Combine
        // Scans columns, then rows, and asks each normal slot for its match. Combines shorter than
        // matchesMin are returned to the pool at once. The key chip is the first swapped chip if
        // present, else the second; straight fours and fives use a middle item; any other shape
        // gets no key here.
        for (int x = 0; x < levelController.Setting.totalColumns; x++)
        {
            for (int y = 0; y < levelController.Setting.totalRows; y++)
            {
                if (levelController.GetNormalSlot(x, y) == null) continue;
                Combine combine = levelController.GetNormalSlot(x, y).MatchingLogic.FindMatches(direction, matchesMin);
                if (combine != null)
                {
                    if (combine.Items.Count >= matchesMin)
                    {
                        combineList.Add(combine);
                        if (levelController.FirstSwapItem != null && combine.Items.Contains(levelController.FirstSwapItem.InnerChip))
                        {
                            combine.Key = levelController.FirstSwapItem.InnerChip;
                        }else if(levelController.SecondSwapItem != null && combine.Items.Contains(levelController.SecondSwapItem.InnerChip))
                        {
                            combine.Key = levelController.SecondSwapItem.InnerChip;
                        }else if (combine.Shape == CalreVex.CombineShape.StraightFourHorizontal || 
                            combine.Shape == CalreVex.CombineShape.StraightFourVertical || combine.Shape == CalreVex.CombineShape.StraightFive)
                        {
                            //find key base on matched position
                            int mid = Mathf.CeilToInt(combine.Items.Count/2f);

                            while ((combine.Items[mid].Info.layer == (int)CalreVex.ItemLayerType.TopLayer ||
                                    combine.Items[mid].Info.layer == (int)CalreVex.ItemLayerType.TopLayer_Pointer
                                    || combine.Items[mid].Info.layer == (int)CalreVex.ItemLayerType.TopLayer_RedFrame
                                    || combine.Items[mid].Info.layer == (int)CalreVex.ItemLayerType.MessengerBird)
                                    && mid > 0)
                            {
                                mid--;
                            }
                            combine.Key = combine.Items[mid];
                        }
                        
                    }
                    else
                    {
                        Singleton<GameController>.Instance.CombinePool.Free(combine);
                    }
                }

            }

        }
        #endregion
        if (combineList.Count > 0)
        {
            FilterCombines();
        }
    }

    #endregion
}
