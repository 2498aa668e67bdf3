/*
 * Builds the playing field for a level from the level settings held by the GameController.
 * CreateField places one slot per grid cell, and GenerateSlot stacks each cell's layers onto it:
 * environment item, teleport, walls, ground, blocks and a chip. Along the way it registers special
 * objects in lists and controllers on the GameController. Exit points, butterfly spawn points,
 * conveyors and teleports are linked only after the slot loop, because they look slots up by
 * coordinates through GetNormalSlot. InitDropColList then orders slots for drop checks, and
 * GenerateEmptySlot fills the remaining chip-capable slots with random simple chips, redrawn until
 * they form no match.
 */
using CalreVex;
using System.Collections.Generic;
using ValtaRa.Utils;
using UnityEngine;


/// <summary>
/// Holds no state of its own beyond the controller reference; every result is written into
/// GameController fields, lists and controllers.
/// </summary>
public class GameFieldController
{
    private GameController levelController;
    public GameFieldController(GameController _levelController)
    {
        // The field is read from Singleton<GameController>.Instance; the constructor argument is
        // not stored.
        this.levelController = Singleton<GameController>.Instance;
    }

    /// <summary>
    /// Assigns CheckDropSlotList, AnchorPos and the optional lists, creates every slot, then calls
    /// the initialisers in an order where later ones read what earlier ones set.
    /// </summary>
    public void CreateField()
    {
        SlotInfo slotInfo;
        Vector3 position = new Vector3();
        // Treasure cells are collected during the slot loop and handed to PlaceTreasure once all
        // slots exist.
        List<SlotInfo> treasureSlots = new List<SlotInfo>(5);
        // Capacity equals the cell count; InitDropColList fills this list.
        levelController.CheckDropSlotList = new List<Slot>(levelController.Setting.totalColumns * levelController.Setting.totalRows);
        // Centres the field on the Grid object's position: with 9 columns of width 1 and the Grid
        // at x = 0, the anchor x is 0 - 9 * 1 / 2 = -4.5, the left edge of the field.
        levelController.AnchorPos = new Vector3(levelController.Grid.transform.position.x - levelController.Setting.totalColumns * levelController.SlotSize.x / 2, levelController.Grid.transform.position.y - levelController.Setting.totalRows * levelController.SlotSize.y / 2, levelController.Grid.transform.position.z);
        // Moves the Grid object to that bottom-left corner.
        levelController.Grid.transform.position = levelController.AnchorPos;
        // Shifts the anchor by half a slot so it marks the centre of cell (0,0); in the example
        // above, -4.5 becomes -4.0.
        levelController.AnchorPos += levelController.SlotSize / 2;
        // The acorn list is created up front only when an acorn is among the targets; GenerateSlot
        // also creates it on first use if an acorn chip is placed.
        if (levelController.Setting.targets.Find(x => x.Chip == (byte)ChipType.Acorn) != null)
        {
            levelController.Acorns = new List<UnMatchableChip>(20);
        }
        if (levelController.Setting.rocketBoxData != null && levelController.Setting.rocketBoxData.Max > 0)
        {
            levelController.RocketBoxes = new List<RocketBoxChip>(10);
        }
        // LawnMoverController has to exist before the slot loop, because GenerateSlot adds lawn
        // mover blocks to its dictionary without creating it.
        if (levelController.Setting.HaveLawnMover)
        {
            levelController.LawnMoverController = new LawnMoverController(levelController);
        }
        BaseSlot normalSlot = null;
        for (var i = 0; i < levelController.Setting.totalColumns; i++)
        {
            for (var j = 0; j < levelController.Setting.totalRows; j++)
            {
                // Settings store cells row by row: with 9 columns, cell (2,3) is slots[2 + 3 * 9]
                // = slots[29].
                slotInfo = levelController.Setting.slots[i + j * levelController.Setting.totalColumns];
                // A missing SlotInfo or item list leaves the cell null in Slots, and no object is
                // created for it.
                if (slotInfo == null || slotInfo.itemList == null)
                {
                    levelController.Slots[i, j] = null;
                    continue;
                }
                // The slot centre is the anchor plus whole slot steps; z is always 0.
                position.Set(levelController.AnchorPos.x + levelController.SlotSize.x * i, levelController.AnchorPos.y + levelController.SlotSize.y * j, 0);
                // Cells absent from the layout get an Empty slot, which GenerateSlot gives at most
                // a water background before returning.
                if (!slotInfo.isExisted)
                {
                    normalSlot = levelController.Pooler.InstantiateSlot(SlotType.Empty, position, levelController.Grid.transform);
                }
                else
                {
                    normalSlot = levelController.Pooler.InstantiateSlot(SlotType.Normal, position, levelController.Grid.transform);
                }

                // The treasure item stays in the SlotInfo here; PlaceTreasure reads it later.
                if (slotInfo.itemList.ContainsKey((byte)ItemCategory.Treasure))
                {
                    treasureSlots.Add(slotInfo);
                }

                levelController.Slots[i, j] = normalSlot;
                normalSlot.IsPassable = slotInfo.isPassable;
                // GenerateSlot runs after the slot is stored in Slots and marked passable.
                GenerateSlot(normalSlot, slotInfo);
            }
        }
        InitExitPoint();
        InitButterflyBornPoints();
        // ChipFountainList is filled by GenerateSlot when it meets fountain blocks, so this has to
        // follow the slot loop.
        InitChipFountainPooler();

        // Init băng chuyền
        InitConveyorList();

        // Init teleport
        InitTeleport();

        PlaceTreasure(treasureSlots);
        // Needs ExitPointSlots from InitExitPoint and the teleports linked above.
        InitDropColList();
        // Checks InnerChip and IsInConveyor, so it has to follow the chip placement in
        // GenerateSlot and InitConveyorList.
        GenerateEmptySlot();
        // Does nothing unless InitButterflyBornPoints created the spawn list.
        GenerateButterflies();
        if (levelController.LawnMoverController != null)
        {
            // Sorted once every mower has been registered by GenerateSlot.
            levelController.LawnMoverController.SortLawnMoverDict();
        }
        if (levelController.ExpandableBlockController != null)
        {
            // The controller exists only when GenerateSlot met honey blocks or ivy ground.
            levelController.ExpandableBlockController.SetHoneySprite(true);
        }
    }

    /// <summary>
    /// Warms the pink chip pool and the pink chip-break pool, but only when at least one fountain
    /// was placed.
    /// </summary>
    private void InitChipFountainPooler()
    {
        if (levelController.ChipFountainList != null && levelController.ChipFountainList.Count > 0)
        {
            levelController.Pooler.AddChipPool(ChipType.Pink, 10);
            levelController.Pooler.AddChipBreakPool(ChipType.Pink, 5);
        }
    }

    /// <summary>
    /// Puts an exit point object on each listed coordinate that resolves to a normal slot and skips
    /// the others; the kept slots end up sorted by Row.
    /// </summary>
    private void InitExitPoint()
    {
        for (var i = 0; i < levelController.Setting.exitPointList.Count; i++)
        {
            Slot slot = levelController.GetNormalSlot(levelController.Setting.exitPointList[i].x, levelController.Setting.exitPointList[i].y);
            if (slot != null)
            {
                GameObject exitPoint = levelController.Pooler.InstantiateExitPoint(slot.transform.position);
                slot.ExitPoint = exitPoint;
                levelController.ExitPointSlots.Add(slot);
            }
        }
        if (levelController.ExitPointSlots.Count > 0)
        {
            // Ascending by Row, so InitDropColList starts its chains from the lowest exit points
            // first.
            levelController.ExitPointSlots.Sort((x, y) =>
            {
                if (x == null && y == null || x.Row == y.Row)
                {
                    return 0;
                }
                return x.Row.CompareTo(y.Row);
            });
        }
    }

    /// <summary>
    /// Builds CheckDropSlotList as a breadth-first walk upward, first from the exit-point slots and
    /// then from the lowest slot beneath each teleport exit. It also registers chip generator slots
    /// and finally appends every normal slot not reached yet.
    /// </summary>
    private void InitDropColList()
    {
        // One queue serves both walks.
        Queue<Slot> slotQueue = new Queue<Slot>(20);
        if (levelController.ExitPointSlots.Count > 0)
        {
            for (var i = 0; i < levelController.ExitPointSlots.Count; i++)
            {
                slotQueue.Enqueue(levelController.ExitPointSlots[i]);
            }
            while (slotQueue.Count > 0)
            {
                Slot slot = slotQueue.Dequeue();
                // Several chains can reach the same slot, so each slot is added only once.
                if (!levelController.CheckDropSlotList.Contains(slot))
                {
                    levelController.CheckDropSlotList.Add(slot);
                }
                // Walks upward; a null above slot ends this chain.
                Slot aboveSlot = slot.GetAvaiableAboveSlot();
                // Slots already waiting in the queue are not queued twice.
                if (aboveSlot != null && !slotQueue.Contains(aboveSlot))
                {
                    slotQueue.Enqueue(aboveSlot);
                }
            }
        }
        if (levelController.Setting.teleportDict != null && levelController.Setting.teleportDict.Count > 0)
        {
            slotQueue.Clear();
            foreach (var teleportData in levelController.Setting.teleportDict)
            {
                // Starts from the Value end of each teleport pair and follows BottomNeighbor down,
                // keeping the last neighbour that is a Slot as the lowest point in that column.
                Slot teleportSlot = levelController.GetNormalSlot(teleportData.Value.Value.x, teleportData.Value.Value.y);
                BaseSlot bottomSlot = teleportSlot.BottomNeighbor();
                Slot lowestSlot = teleportSlot;
                while (bottomSlot != null)
                {
                    if (bottomSlot is Slot)
                    {
                        lowestSlot = (Slot)bottomSlot;
                    }
                    bottomSlot = bottomSlot.BottomNeighbor();
                }
                teleportSlot = lowestSlot;
                // That lowest slot seeds a chain unless it is a TeleportIn teleport or is already
                // queued.
                if (teleportSlot != null && teleportSlot.GetTeleportType() != TeleportType.TeleportIn && !slotQueue.Contains(teleportSlot))
                {
                    slotQueue.Enqueue(teleportSlot);
                }
            }
            while (slotQueue.Count > 0)
            {
                Slot slot = slotQueue.Dequeue();
                if (!levelController.CheckDropSlotList.Contains(slot))
                {
                    levelController.CheckDropSlotList.Add(slot);
                }
                Slot aboveSlot = slot.GetAvaiableAboveSlot();
                if (aboveSlot != null && !slotQueue.Contains(aboveSlot))
                {
                    slotQueue.Enqueue(aboveSlot);
                }
            }
        }
        // Each generator point that resolves to a normal slot is flagged and wrapped in an
        // ItemGenerator in the static ItemGenerateSlots list.
        for (var i = 0; i < levelController.Setting.chipGeneratePointList.Count; i++)
        {
            Slot slot = levelController.GetNormalSlot(levelController.Setting.chipGeneratePointList[i].x, levelController.Setting.chipGeneratePointList[i].y);
            if (slot != null)
            {
                slot.IsItemGenerator = true;
                GameController.ItemGenerateSlots.Add(new ItemGenerator(slot));
            }
        }
        // Scans from row 0 upward and left to right within each row, so every normal slot missed
        // by the chains still lands in the list once.
        for (var row = 0; row < levelController.Setting.totalRows; row++)
        {
            for (var col = 0; col < levelController.Setting.totalColumns; col++)
            {
                Slot slot = levelController.GetNormalSlot(col, row);
                if (slot != null && !levelController.CheckDropSlotList.Contains(slot))
                {
                    levelController.CheckDropSlotList.Add(slot);
                }
            }
        }
    }

    /// <summary>
    /// Creates the spawn list only when spawn points are configured; GenerateButterflies treats a
    /// null list as a level without butterflies. The butterfly pool is added even if no listed
    /// point resolves to a slot.
    /// </summary>
    private void InitButterflyBornPoints()
    {
        if (levelController.Setting.butterflyBornPointList != null && levelController.Setting.butterflyBornPointList.Count > 0)
        {
            levelController.ButterflyBornPoints = new List<Slot>(10);
            for (var i = 0; i < levelController.Setting.butterflyBornPointList.Count; i++)
            {
                Slot slot = levelController.GetNormalSlot(levelController.Setting.butterflyBornPointList[i].x, levelController.Setting.butterflyBornPointList[i].y);
                if (slot != null)
                {
                    levelController.ButterflyBornPoints.Add(slot);
                }
            }
            levelController.Pooler.AddButterflyPool();
        }
    }

    /// <summary>
    /// Each conveyor entry becomes a list of slots in configured order; coordinates with no normal
    /// slot are dropped, and each kept slot is flagged IsInConveyor.
    /// </summary>
    void InitConveyorList()
    {
        if (levelController.Setting.conveyorList != null && levelController.Setting.conveyorList.Count > 0)
        {
            levelController.ConveyorList = new List<List<Slot>>(levelController.Setting.conveyorList.Count);
            foreach (var conveyorData in levelController.Setting.conveyorList)
            {
                List<Slot> conveyor = new List<Slot>(conveyorData.Value.Count);
                for (int i = 0; i < conveyorData.Value.Count; i++)
                {
                    var slot = levelController.GetNormalSlot(conveyorData.Value[i].x, conveyorData.Value[i].y);
                    if (slot != null)
                    {
                        slot.IsInConveyor = true;
                        conveyor.Add(slot);
                    }
                }
                levelController.ConveyorList.Add(conveyor);
            }
        }
    }

    /// <summary>
    /// Points the two teleports of each pair at each other through OtherTeleport; each side is set
    /// only when its own slot holds a Teleport.
    /// </summary>
    void InitTeleport()
    {
        if (levelController.Setting.teleportDict != null && levelController.Setting.teleportDict.Count > 0)
        {
            foreach (var teleportData in levelController.Setting.teleportDict)
            {
                Slot teleport1Slot = levelController.GetNormalSlot(teleportData.Value.Key.x, teleportData.Value.Key.y);
                Slot teleport2Slot = levelController.GetNormalSlot(teleportData.Value.Value.x, teleportData.Value.Value.y);

                if(teleport1Slot != null && teleport1Slot.Teleport != null)
                {
                    teleport1Slot.Teleport.OtherTeleport = teleport2Slot.Teleport;
                }
                if (teleport2Slot != null && teleport2Slot.Teleport != null)
                {
                    teleport2Slot.Teleport.OtherTeleport = teleport1Slot.Teleport;
                }
            }
        }
    }

    /// <summary>
    /// The list capacity comes from butterflyData.MaxOnField; the new controller then spawns the
    /// starting butterflies.
    /// </summary>
    private void GenerateButterflies()
    {
        if (levelController.ButterflyBornPoints != null)
        {
            levelController.Butterflies = new List<ButterflyChip>(levelController.Setting.butterflyData.MaxOnField);
            levelController.ButterflyController = new ButterflyController(levelController);
            levelController.ButterflyController.GenerateButterflyAtStart();
        }
    }

    /// <summary>
    /// Creates TreasureController only when at least one treasure is listed. Each treasure is
    /// spawned as a Gnome treasure only if CanPlaceTreasure finds a door position and direction;
    /// otherwise an error with its column and row is logged.
    /// </summary>
    private void PlaceTreasure(List<SlotInfo> treasureList)
    {
        if (treasureList.Count <= 0)
        {
            return;
        }

        levelController.TreasureController = new TreasureController(levelController);
        for (var i = 0; i < treasureList.Count; i++)
        {
            TreasurePlaceDirecton direction = TreasurePlaceDirecton.None;
            Vector2Int doorPos = Vector2Int.zero;
            ItemInfo treasureInfo = treasureList[i].itemList[(byte)ItemCategory.Treasure];
            // doorPos and direction are filled here by reference and then reused for the position
            // and for Init.
            if (levelController.TreasureController.CanPlaceTreasure(treasureInfo, ref doorPos, ref direction))
            {
                Vector3 pos = levelController.TreasureController.CalculateTreasurePositon(treasureInfo, doorPos, direction);
                Treasure treasure = levelController.Pooler.InstantiateTreasure(TreasureType.Gnome, pos, null);
                treasure.SetInfo(treasureInfo);
                treasure.Init(doorPos, direction);
                levelController.TreasureController.TreasureList.Add(treasure);
            }
            else
            {
                Debug.LogErrorFormat("Can place treasure : {0}:{1}", treasureList[i].col, treasureList[i].row);
            }
        }
    }

    /// <summary>
    /// Tạo các chip và block cho những slot có tồn tại
    /// </summary>
    private void GenerateEmptySlot()
    {
        ItemInfo itemInfo;
        Block block = null;
        // Column-by-column scan over the same row-major settings array CreateField reads.
        for (var col = 0; col < levelController.Setting.totalColumns; col++)
        {
            for (var row = 0; row < levelController.Setting.totalRows; row++)
            {
                SlotInfo slotInfo = levelController.Setting.slots[col + row * levelController.Setting.totalColumns];
                Slot normalSlot = levelController.GetNormalSlot(col, row);
                if (normalSlot == null)
                    continue;
                // Slots that already received a chip from the level data keep it.
                if (normalSlot.InnerChip != null)
                    continue;
                // Conveyor slots without an environment item are left without a chip.
                if (normalSlot.EnvironmentItem == null && normalSlot.IsInConveyor)
                    continue;
                // Tạo chip
                if (normalSlot.CanContainChip(ChipCategory.SimpleChip))
                {
                    byte chipByte;
                    do
                    {
                        // Draws a chip byte from the weighted randomer, turning any value above 6
                        // into 0, and redraws while that colour would complete a match with
                        // neighbours, so the starting board holds no ready matches.
                        chipByte = levelController.ChipGenerateRandomer.GetRandom();
                        if (chipByte > 6)
                        {
                            chipByte = 0;
                        }
                    }
                    while (normalSlot.MatchingLogic.CanNextItemCreateMatches((ChipColor)chipByte));
                    Chip newChip = levelController.GenerateSpecificChip(chipByte, normalSlot, normalSlot.transform.position, 0);
                    // A chip type whose generation percentage is 0, such as a fountain's type set
                    // in GenerateSlot, goes into NonRegenerateChip.
                    if (levelController.AllChipGenPercentDict[chipByte] == 0)
                    {
                        levelController.NonRegenerateChip.Add(newChip);
                    }
                    levelController.CountUptNewSimpleChip(newChip);

                    // Tạo block
                    if (slotInfo.itemList.TryGetValue((byte)ItemCategory.Under, out itemInfo))
                    {
                        // An Under item is attached to the new chip, not to the slot; if the block
                        // sticks to the chip it is reparented under the chip so it moves with it.
                        block = levelController.Pooler.InstantiateBlock(
                            (BlockType)itemInfo.itemType,
                            normalSlot.transform.position,
                            normalSlot.transform);
                        block.Slot = null;
                        block.SetInfo(itemInfo);
                        newChip.Block = block;
                        if (block.IsStickToChip())
                        {
                            block.transform.parent = newChip.transform;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets coordinates, runs Init and applies any water background, then for existing cells adds
    /// layers in a fixed order: environment, teleport, walls, ground, top, middle, bottom, chip,
    /// and an Under block on the chip. block keeps the last block made among ground layering, top,
    /// middle and bottom, and the special-chip check at the end reads it.
    /// </summary>
    private void GenerateSlot(BaseSlot slot, SlotInfo slotInfo)
    {
        slot.Col = slotInfo.col;
        slot.Row = slotInfo.row;
        slot.Init();
        ItemInfo itemInfo;
        Block block = null;
        Block subBlock = null;
        Chip itemChip = null;
        Slot normalSlot;
        // Set when a bottom block exists, so that a special chip beneath it is hidden.
        bool isHaveBottomBlock = false;
        if (slotInfo.HasWater())
        {
            // The water sprite is chosen from the water state of the surrounding cells.
            string waterInfo = levelController.Setting.GetSurroundWaterInfo(slotInfo.col, slotInfo.row);
            Sprite sprite = GameManager.Instance.WaterSpriteCollection.GetWaterSprite(waterInfo);
            slot.SetBackground(sprite);
            slot.HasWater = true;
        }
        if (!slotInfo.isExisted)
        {
            return;
        }

        // Only existing cells reach here, and they were spawned as Normal slots.
        normalSlot = (Slot)slot;
        if (slotInfo.butterflyBornData != null)
        {
            normalSlot.ButterflyBornData = slotInfo.butterflyBornData;
        }

        // Tạo environment item
        if (slotInfo.itemList.TryGetValue((byte)ItemCategory.Environment, out itemInfo))
        {
            EnvironmentItem environmentItem = levelController.Pooler.InstantiateEnvironmentItem(
                (EnvironmentType)itemInfo.itemType,
                slot.transform.position,
                slot.transform);
            environmentItem.Slot = normalSlot;
            environmentItem.SetInfo(itemInfo);
            normalSlot.EnvironmentItem = environmentItem;
        }

        // Tạo teleport
        if (slotInfo.itemList.TryGetValue((byte)ItemCategory.Teleport, out itemInfo))
        {
            Teleport teleport = levelController.Pooler.InstantiateTeleport((TeleportType)itemInfo.itemType, slot.transform.position, slot.transform);
            teleport.Slot = normalSlot;
            teleport.SetInfo(itemInfo);
            normalSlot.Teleport = teleport;
        }

        // Tạo wall 
        if (slotInfo.wallDict != null && slotInfo.wallDict.Count > 0)
        {
            if (normalSlot.WallDict == null)
            {
                // Keys come from the settings' wall dictionary, cast to WallType.
                normalSlot.WallDict = new Dictionary<WallType, Wall>(4);
            }

            foreach (var dir in slotInfo.wallDict)
            {
                Wall wall = levelController.Pooler.InstantiateWall((WallType)dir.Value.itemType, slot.transform.position, slot.transform);
                wall.Slot = normalSlot;
                wall.SetInfo(dir.Value);
                normalSlot.WallDict.Add((WallType)dir.Key, wall);
            }
        }

        // Tạo ground
        if (slotInfo.itemList.TryGetValue((byte)ItemCategory.Ground, out itemInfo))
        {
            Ground ground = levelController.Pooler.InstantiateGround(itemInfo.itemType, slot.transform.position, slot.transform);
            ground.Slot = normalSlot;
            ground.SetInfo(itemInfo);
            normalSlot.GroundBlock = ground;
            // Nếu ground có 2 lớp thì generate thêm branch
            if (itemInfo.groundLayer > 1)
            {
                // A second ground layer is shown by an extra IvyBranch top block whose info is
                // built in place.
                block = levelController.Pooler.InstantiateBlock(BlockType.IvyBranch, slot.transform.position, slot.transform);
                block.Slot = normalSlot;
                block.SetInfo((byte)BlockCategory.Top, (byte)BlockType.IvyBranch, 0);
                normalSlot.AddBlock(block);
            }
            if (itemInfo.itemType == (byte)GroundType.Ivy)
            {
                // Ivy ground registers with the shared expandable block controller, which is
                // created on first use.
                levelController.CheckInitExpandableBlockController();
                levelController.ExpandableBlockController.CheckInitIvy();
                levelController.ExpandableBlockController.IvyBlocks.Add((IvyGround)ground);
            }
        }

        // Tạo Top block
        if (slotInfo.itemList.TryGetValue((byte)ItemCategory.Top, out itemInfo))
        {
            if (itemInfo.itemType == (byte)BlockType.LawnMover)
            {
                // Lawn movers are pooled by colour rather than by block type.
                block = levelController.Pooler.InstantiateLawnMover((byte)itemInfo.color, slot.transform.position, slot.transform);
            }
            else
            {
                block = levelController.Pooler.InstantiateBlock((BlockType)itemInfo.itemType, slot.transform.position, slot.transform);
            }
            block.Slot = normalSlot;
            block.SetInfo(itemInfo);
            normalSlot.AddBlock(block);
            if (itemInfo.itemType == (byte)BlockType.Fountain)
            {
                if (levelController.ChipFountainList == null)
                {
                    levelController.ChipFountainList = new List<ChipFountain>(10);
                }
                // The fountain's chip type is set to 0 both in the randomer and in
                // AllChipGenPercentDict, so chips of that type are later added to
                // NonRegenerateChip.
                levelController.ChipGenerateRandomer.AddOrUpdateValue(block.Info.chipFountainData.generateChipType, 0);
                levelController.AllChipGenPercentDict[block.Info.chipFountainData.generateChipType] = 0;
                levelController.ChipFountainList.Add((ChipFountain)block);
            }
            if (itemInfo.itemType == (byte)BlockType.ExpandableBlock)
            {
                levelController.CheckInitExpandableBlockController();
                levelController.ExpandableBlockController.CheckInitHoney();
                levelController.ExpandableBlockController.HoneyBlocks.Add((ExpandableBlock)block);
            }
            if (itemInfo.itemType == (byte)BlockType.GummyGenerator)
            {
                if (levelController.GummyMachines == null)
                {
                    levelController.GummyMachines = new List<TargetChipGenerateBlock>(10);
                }
                levelController.GummyMachines.Add((TargetChipGenerateBlock)block);
            }
            if (itemInfo.itemType == (byte)BlockType.LawnMover)
            {
                // Mowers are grouped by colour, with a list created the first time each colour
                // appears.
                if (!levelController.LawnMoverController.LawnMoverDict.ContainsKey((byte)itemInfo.color))
                {
                    levelController.LawnMoverController.LawnMoverDict.Add((byte)itemInfo.color, new List<LawnMover>(4));
                }
                levelController.LawnMoverController.LawnMoverDict[(byte)itemInfo.color].Add((LawnMover)block);
            }
        }

        // Tạo Middle block
        if (slotInfo.itemList.TryGetValue((byte)ItemCategory.Middle, out itemInfo))
        {
            block = levelController.Pooler.InstantiateBlock((BlockType)itemInfo.itemType, slot.transform.position, slot.transform);
            block.Slot = normalSlot;
            block.SetInfo(itemInfo);
            normalSlot.AddBlock(block);
        }

        // Tạo bottom block
        if (slotInfo.itemList.TryGetValue((byte)ItemCategory.Bottom, out itemInfo))
        {
            // All four ColorBox types share one colour-based pool. A break pool is added for that
            // colour, and the box is tracked in Blocks only when ColorBox1 is a target.
            if (itemInfo.itemType == (byte)BlockType.ColorBox1
                || itemInfo.itemType == (byte)BlockType.ColorBox2
                || itemInfo.itemType == (byte)BlockType.ColorBox3
                || itemInfo.itemType == (byte)BlockType.ColorBox4)
            {
                block = levelController.Pooler.InstantiateColorBox((byte)itemInfo.color, slot.transform.position, slot.transform);
                levelController.Pooler.AddBoxBreakPool((ChipColor)itemInfo.color);
                if (levelController.TargetController.IsItemInTarget(BlockType.ColorBox1))
                {
                    levelController.Blocks.Add(block);
                }
            }
            else
            {
                block = levelController.Pooler.InstantiateBlock((BlockType)itemInfo.itemType, slot.transform.position, slot.transform);
                if (itemInfo.itemType == (byte)BlockType.BoxGummy
                    || itemInfo.itemType == (byte)BlockType.BoxLicorice
                    || itemInfo.itemType == (byte)BlockType.BoxJelly
                    || itemInfo.itemType == (byte)BlockType.BombCake)
                {
                    // These box types share one break pool with no colour.
                    levelController.Pooler.AddBoxBreakPool(ChipColor.None);
                }
                if (itemInfo.itemType == (byte)BlockType.UFO)
                {
                    if (levelController.UfoController == null)
                    {
                        // The UFO controller is created when the first UFO is met.
                        levelController.UfoController = new UfoController(levelController);
                    }
                    levelController.UfoController.AddUfo((Ufo)block);
                }
            }
            // Applies to whichever branch created the block.
            if (itemInfo.itemType == (byte)BlockType.Mushroom)
            {
                levelController.CheckInitMushroomController();
                levelController.MushroomController.AddMushroom((MushroomBlock)block);
            }
            // From here on, block is the bottom block.
            isHaveBottomBlock = true;
            block.Slot = normalSlot;
            block.SetInfo(itemInfo);
            normalSlot.AddBlock(block);
        }

        // Tạo chip
        if (slotInfo.itemList.TryGetValue((byte)ItemCategory.Chip, out itemInfo))
        {
            if (itemInfo.itemType == (byte)ChipType.RocketBox)
            {
                // A negative colour means random: one is picked from the colours that can be
                // generated.
                int chipColor = itemInfo.color;
                if (itemInfo.color < 0)
                {
                    chipColor = levelController.GetRandomGeneratableColor();
                }
                // A result of 0 or below places no piece on this tile here.
                if (chipColor <= 0)
                {
                    Debug.LogError("Cannot random color for RocketBox");
                    // Returning here also skips the Under block and the special-chip steps for
                    // this slot.
                    return;
                }
                else
                {
                    // The chosen colour is written back into itemInfo before SetInfo reads it.
                    itemInfo.color = chipColor;
                    itemChip = levelController.Pooler.InstantiateRocketBox((ChipColor)itemInfo.color, slot.transform.position, slot.transform);
                    if (levelController.RocketBoxes == null)
                    {
                        levelController.RocketBoxes = new List<RocketBoxChip>(10);
                    }
                    levelController.RocketBoxes.Add((RocketBoxChip)itemChip);
                }
            }
            else
            {
                itemChip = levelController.Pooler.InstantiateChip((ChipType)itemInfo.itemType, slot.transform.position, slot.transform);
            }
            itemChip.Slot = normalSlot;
            itemChip.SetInfo(itemInfo);
            normalSlot.InnerChip = itemChip;
            if (itemInfo.itemType == (byte)ChipType.Acorn)
            {
                // Counts acorns placed from level data.
                levelController.AcornInitCount++;
                if (levelController.Acorns == null)
                {
                    levelController.Acorns = new List<UnMatchableChip>(20);
                }
                levelController.Acorns.Add((UnMatchableChip)itemChip);
            }
            else if (itemInfo.itemType == (byte)ChipType.Diamond)
            {
                if (levelController.DiamondOres == null)
                {
                    levelController.DiamondOres = new List<DiamondOre>(20);
                }
                levelController.DiamondOres.Add((DiamondOre)itemChip);
            }
            // Chip types with a 0 generation percentage are tracked so they are not regenerated.
            if (levelController.AllChipGenPercentDict[itemInfo.itemType] == 0)
            {
                levelController.NonRegenerateChip.Add(itemChip);
            }
            if (itemChip.GetChipCategory() == ChipCategory.Topping)
            {
                // Counts topping chips per chip type, indexed by itemType.
                levelController.ToppingChip[itemInfo.itemType]++;
            }
            if (itemChip.GetChipCategory() == ChipCategory.Enemy)
            {
                levelController.EnemyController.AddEnemy(itemChip.GetComponent<Enemy>());
            }
            if (itemChip.GetChipCategory() == ChipCategory.SpeicialChip)
            {
                if (isHaveBottomBlock)
                {
                    // Special chips beneath a bottom block are hidden with Show(false, false).
                    itemChip.Show(false, false);
                }
                if (itemChip.GetChipType() == ChipType.VerticalLineBreaker
                    || itemChip.GetChipType() == ChipType.HorizontalLineBreaker
                    || itemChip.GetChipType() == ChipType.BombBreaker
                    || itemChip.GetChipType() == ChipType.TntBarrel
                    || itemChip.GetChipType() == ChipType.Dynamite)
                {
                    // Only these five special types are flagged to add score.
                    itemChip.CanAddScore = true;
                }
            }
            levelController.CountUptNewSimpleChip(itemChip);
        }


        // Tạo Under block sau chip
        if (itemChip != null)
        {
            if (slotInfo.itemList.TryGetValue((byte)ItemCategory.Under, out itemInfo))
            {
                // Same attachment as in GenerateEmptySlot: the Under block belongs to the chip,
                // not the slot.
                subBlock = levelController.Pooler.InstantiateBlock((BlockType)itemInfo.itemType, slot.transform.position, slot.transform);
                subBlock.Slot = null;
                subBlock.SetInfo(itemInfo);
                itemChip.Block = subBlock;
                if (subBlock.IsStickToChip())
                {
                    subBlock.transform.parent = itemChip.transform;
                }
            }
        }

        // add chip special
        if (itemChip != null && itemChip.GetChipCategory() == ChipCategory.SpeicialChip)
        {
            // Only special chips in a slot with no block and no Under block go into
            // RemaingSpecialChip.
            if (block == null && subBlock == null)
            {
                levelController.RemaingSpecialChip.Add(itemChip);
            }
        }
    }
}
