/*
 * Spawns and recycles board objects from pools. This ScriptableObject asset holds prefab arrays
 * set in the Inspector. Each Instantiate method turns an enum or color byte into an array index,
 * asks FastPoolManager for that prefab's pool and takes an instance from it. Each Destroy method,
 * and DestroyItem for board items, must look up the same prefab so the object returns to the pool
 * it came from. The Add methods preload pools ahead of play, while some Instantiate methods create
 * helper pools on first use, and the temp field is scratch that each spawn overwrites and reads at
 * once.
 */
using CalreVex;
using UnityEngine;

/// <summary>
/// As a ScriptableObject, the prefab arrays live in an asset made from the CalreVex &gt; Object
/// Pooler entry of the Create menu, not in a scene object.
/// </summary>
[CreateAssetMenu(fileName = "Object Pooler", menuName = "CalreVex/Object Pooler", order = 1)]
public class ObjectPooler : ScriptableObject
{
    // ể----------- Ứ-System--------ể
    public  GameObject[] EffectList => effectList;


    /// <summary>
    /// These arrays are indexed by an enum's numeric value or by a color byte, so Inspector order
    /// must match those values; an entry may be left null only where the code below checks for
    /// null.
    /// </summary>
    [SerializeField] private GameObject[] characterList;
    [SerializeField] private GameObject[] slotList;
    [SerializeField] private GameObject exitPoint;
    [SerializeField] private GameObject slotHighlight;
    [SerializeField] private GameObject chipScoreText;
    [SerializeField] private GameObject orderView;
    [SerializeField] private GameObject[] chipList;
    [SerializeField] private GameObject[] chipBreakEffectList;
    [SerializeField] private GameObject[] groundBreakEffectList;
    [SerializeField] private GameObject[] blockBreakEffectList;
    [SerializeField] private GameObject[] blockList;
    [SerializeField] private GameObject[] groundList;
    [SerializeField] private GameObject[] environmentItemList;
    [SerializeField] private GameObject[] teleportList;
    [SerializeField] private GameObject[] wallList;
    [SerializeField] private GameObject[] obstacleList;
    [SerializeField] private GameObject[] treasureList;
    /// <summary>
    /// effectList is indexed by EffectType in the spawn methods and by the fixed positions 54 and
    /// 41 in AddRocketPool.
    /// </summary>
    [SerializeField] private GameObject[] effectList;
    [SerializeField] private GameObject ivyEffect;
    [SerializeField] private GameObject[] butterflyList;
    [SerializeField] private GameObject[] rocketBoxList;
    [SerializeField] private GameObject[] lawnMoverList;
    [SerializeField] private GameObject[] colorBoxList;
    /// <summary>
    /// boxBreakEffectList is indexed by BoxBreakEffectType when spawning and by the fixed index
    /// pairs in AddBoxBreakPool when preloading, so both read the same array positions.
    /// </summary>
    [SerializeField] private GameObject[] boxBreakEffectList;
    [SerializeField] private GameObject RacedSliderTime;
    [SerializeField] private GameObject WorkerEffectDecor;
    /// <summary>
    /// Holds the instance just taken from a pool; every spawn overwrites it, so its value only
    /// means something inside the method that set it.
    /// </summary>
    private GameObject temp;

    // ể----------- Ứ-PreLoad--------ể

    public void AddChipPool(ChipType chipType, int preloadCount)
    {
        // The enum's byte value picks the prefab. Empty slots are skipped, so only chip types with
        // a prefab get a pool. A value at or past the array length throws
        // IndexOutOfRangeException.
        if (chipList[(byte)chipType] != null)
            FastPoolManager.CreatePool(chipList[(byte)chipType], true, preloadCount);
    }

    public void AddChipBreakPool(ChipType chipType, int preloadCount)
    {
        // Same null-skip rule as AddChipPool, applied to the chip break effects that
        // InstantiateChipBreakEffect later draws from.
        if (chipBreakEffectList[(byte)chipType] != null)
            FastPoolManager.CreatePool(chipBreakEffectList[(byte)chipType], true, preloadCount);
    }

    public void AddRocketPool()
    {
        // Preloads five instances each of two fixed effectList entries; both positions must exist
        // in the array or this throws.
        FastPoolManager.CreatePool(effectList[54], true, 5);
        FastPoolManager.CreatePool(effectList[41], true, 5);
    }

    public void AddButterflyPool()
    {
        // Creates one pool per non-null butterfly prefab with three instances each, so null gaps
        // simply leave that color without a pool.
        for (int i = 0; i < butterflyList.Length; i++)
        {
            if (butterflyList[i] != null)
                FastPoolManager.CreatePool(butterflyList[i], true, 3);
        }
    }

    public void AddBoxBreakPool(ChipColor boxColor)
    {
        // Each color preloads an adjacent pair of entries, odd index first: Red gives 11 then 10,
        // None gives 1 then 0. Blue preloads 5 of each, every other listed color 2, and a color
        // missing from the switch creates no pool.
        switch (boxColor)
        {
            case ChipColor.None:
                FastPoolManager.CreatePool(boxBreakEffectList[1], true, 2);
                FastPoolManager.CreatePool(boxBreakEffectList[0], true, 2);
                break;
            case ChipColor.Red:
                FastPoolManager.CreatePool(boxBreakEffectList[11], true, 2);
                FastPoolManager.CreatePool(boxBreakEffectList[10], true, 2);
                break;
            case ChipColor.Green:
                FastPoolManager.CreatePool(boxBreakEffectList[5], true, 2);
                FastPoolManager.CreatePool(boxBreakEffectList[4], true, 2);
                break;
            case ChipColor.Purple:
                FastPoolManager.CreatePool(boxBreakEffectList[9], true, 2);
                FastPoolManager.CreatePool(boxBreakEffectList[8], true, 2);
                break;
            case ChipColor.Yellow:
                FastPoolManager.CreatePool(boxBreakEffectList[13], true, 2);
                FastPoolManager.CreatePool(boxBreakEffectList[12], true, 2);
                break;
            case ChipColor.Pink:
                FastPoolManager.CreatePool(boxBreakEffectList[7], true, 2);
                FastPoolManager.CreatePool(boxBreakEffectList[6], true, 2);
                break;
            case ChipColor.Blue:
                FastPoolManager.CreatePool(boxBreakEffectList[3], true, 5);
                FastPoolManager.CreatePool(boxBreakEffectList[2], true, 5);
                break;
        }
    }

    // ể----------- Ứ-INSTANTIATE--------ể

    public BaseSlot InstantiateSlot(SlotType type, Vector3 position, Transform parent, string name = null)
    {
        // Slots are built with Unity's Instantiate rather than taken from a pool, and no method
        // here takes them back.
        temp = Instantiate(slotList[(byte)type],position, Quaternion.identity);
        temp.transform.position = position;
        // GetComponent returns null if the prefab carries no BaseSlot.
        return temp.GetComponent<BaseSlot>();
    }

    public Chip InstantiateChip(ChipType type, Vector3 position, Transform parent = null, string name = null)
    {
        // The chip type's byte value picks the prefab that keys the pool, so DestroyItem must
        // later resolve the same chipList entry from item.Info.itemType.
        temp = FastPoolManager.GetPool(chipList[(byte)type], true).FastInstantiate(position, Quaternion.identity, null);
        Chip chip = temp.GetComponent<Chip>();
        // A pooled instance may be a reused one, so its animation is reset before it is handed
        // out; the null check makes a prefab without Chip yield null instead of throwing.
        if (chip != null) chip.ResetAnimation();
        return chip;
    }

    public ButterflyChip InstantiateButterfly(ChipColor chipColor, Vector3 position, Transform parent = null, string name = null)
    {
        // Butterflies are keyed by color, not chip type. DestroyItem finds this pool again through
        // item.Info.color when itemType is 50, so the chip's color must equal the ChipColor used
        // here.
        temp = FastPoolManager.GetPool(butterflyList[(int)chipColor], true).FastInstantiate(position, Quaternion.identity, null);
       ButterflyChip butterfly = temp.GetComponent<ButterflyChip>();
        if (butterfly != null) butterfly.ResetAnimation();
        return butterfly;
    }

    public RocketBoxChip InstantiateRocketBox(ChipColor chipColor, Vector3 position, Transform parent = null, string name = null)
    {
        // Keyed by color like butterflies; DestroyItem matches itemType 51 and indexes
        // rocketBoxList by item.Info.color.
        temp = FastPoolManager.GetPool(rocketBoxList[(int)chipColor], true).FastInstantiate(position, Quaternion.identity, null);
        RocketBoxChip rocketBox = temp.GetComponent<RocketBoxChip>();
        if (rocketBox != null) rocketBox.ResetAnimation();
        return rocketBox;
    }

    public Block InstantiateBlock(BlockType type, Vector3 position, Transform parent, string name = null)
    {
        // Before the block spawns, a pool for its break effect is created with three instances if
        // none exists yet. The length check lets block types past the end of blockBreakEffectList
        // spawn without a break effect pool.
        if ((byte)type >= 0 && (byte)type < blockBreakEffectList.Length)
            FastPoolManager.CreatPoolIfNotExisted(blockBreakEffectList[(byte)type], true, 3);
        temp = FastPoolManager.GetPool(blockList[(byte)type], true).FastInstantiate(position, Quaternion.identity, null);
        return temp.GetComponent<Block>();
    }

    public LawnMover InstantiateLawnMover(byte chipColor, Vector3 position, Transform parent, string name = null)
    {
        // The lawn mover pool is created with two instances on first use and keyed by color;
        // DestroyItem returns the mover through itemType 21 and item.Info.color.
        FastPoolManager.CreatPoolIfNotExisted(lawnMoverList[(int)chipColor], true, 2);
        temp = FastPoolManager.GetPool(lawnMoverList[(int)chipColor], true).FastInstantiate(position, Quaternion.identity,null);
        return temp.GetComponent<LawnMover>();
    }

    public ColorBox InstantiateColorBox(byte chipColor, Vector3 position, Transform parent, string name = null)
    {
        // Color boxes are keyed by color like lawn movers; DestroyItem sends items with itemType
        // 23 through 26 back to colorBoxList by color.
        temp = FastPoolManager.GetPool(colorBoxList[(int)chipColor], true).FastInstantiate(position, Quaternion.identity, null);
        return temp.GetComponent<ColorBox>();
    }

    public Ground InstantiateGround(int type, Vector3 position, Transform parent, string name = null)
    {
        // Whatever ground type is spawned, this makes sure a pool for groundBreakEffectList[1]
        // exists with ten instances.
        FastPoolManager.CreatPoolIfNotExisted(groundBreakEffectList[1], true, 10);
        temp = FastPoolManager.GetPool(groundList[type], true).FastInstantiate(position, Quaternion.identity, null);
        return temp.GetComponent<Ground>();
    }

    public EnvironmentItem InstantiateEnvironmentItem(EnvironmentType type, Vector3 position, Transform parent, string name = null)
    {
        temp = FastPoolManager.GetPool(environmentItemList[(byte)type], true).FastInstantiate(position, Quaternion.identity, null);
        return temp.GetComponent<EnvironmentItem>();
    }

    public Wall InstantiateWall(WallType type, Vector3 position, Transform parent, string name = null)
    {
        temp = FastPoolManager.GetPool(wallList[(byte)type], true).FastInstantiate(position, Quaternion.identity, null);
        return temp.GetComponent<Wall>();
    }

    public GameObject InstantiateObstacle(ObstacleType type, Vector3 position, Transform parent)
    {
        // Returns the GameObject itself rather than a component, so callers fetch any component
        // they need.
        temp = FastPoolManager.GetPool(obstacleList[(byte)type], true).FastInstantiate(position, Quaternion.identity, null);
        return temp;
    }
    private Vector3 vector3One = Vector3.one;

    public Treasure InstantiateTreasure(TreasureType type, Vector3 position, Transform parent = null, string name = null)
    {
        temp = FastPoolManager.GetPool(treasureList[(byte)type], true).FastInstantiate(position, Quaternion.identity, null);
        return temp.GetComponent<Treasure>();
    }

    public Teleport InstantiateTeleport(TeleportType type, Vector3 position, Transform parent = null, string name = null)
    {
        temp = FastPoolManager.GetPool(teleportList[(byte)type], true).FastInstantiate(position, Quaternion.identity,null);
        return temp.GetComponent<Teleport>();
    }
    

    public void DestroyItem(Item item)
    {
        // The layer decides which array keys the pool. Within a layer, special itemType values are
        // checked first, because those items are keyed by color in their own arrays. Example: a
        // Block-layer item with itemType 24 and color 2 goes to colorBoxList[2], never to
        // blockList[24].
        switch ((ItemLayer)item.Info.layer)
        {
            case ItemLayer.Block:
            case ItemLayer.ChipBlock:
            case ItemLayer.Block2:
            case ItemLayer.Block3:
                if (item.Info.itemType == 21)
                {
                    FastPoolManager.GetPool(lawnMoverList[item.Info.color], true).FastDestroy(item);
                    break;
                }
                else if((item.Info.itemType >= 23&& item.Info.itemType <=26))
                {
                    FastPoolManager.GetPool(colorBoxList[item.Info.color], true).FastDestroy(item);
                    break;
                }
                
                // Any other block item uses its item type as the blockList index, the same index
                // InstantiateBlock used to spawn it.
                FastPoolManager.GetPool(blockList[(byte)item.Info.itemType], true).FastDestroy(item);
                break;
            case ItemLayer.Chip:
                // Chip-layer items have their animation reset on return as well as on spawn in
                // InstantiateChip and its siblings.
                item.ResetAnimation();
                if (item.Info.itemType == 50)
                {
                    FastPoolManager.GetPool(butterflyList[item.Info.color], true).FastDestroy(item);
                    break;
                }

                if (item.Info.itemType == 51)
                {
                    FastPoolManager.GetPool(rocketBoxList[item.Info.color], true).FastDestroy(item);
                    break;
                }

                FastPoolManager.GetPool(chipList[(byte)item.Info.itemType], true).FastDestroy(item);

                break;
            case ItemLayer.Treasure:
                FastPoolManager.GetPool(treasureList[(byte)item.Info.itemType], true).FastDestroy(item);
                break;
            case ItemLayer.Wall:
                FastPoolManager.GetPool(wallList[(byte)item.Info.itemType], true).FastDestroy(item);
                break;
            case ItemLayer.Environment:
                FastPoolManager.GetPool(environmentItemList[(byte)item.Info.itemType], true).FastDestroy(item);
                break;
            case ItemLayer.Ground:
                FastPoolManager.GetPool(groundList[(byte)item.Info.itemType], true).FastDestroy(item);
                break;
            // Teleport items are matched but handed to no pool; layers missing from the switch
            // fall through and nothing happens.
            case ItemLayer.Teleport:
                break;
        }
    }

    public DecorationRaced InstantiateRacedSliderPoint(Vector3 position)
    {
        // Uses the GetPool overload with an extra count argument; DestroyDecorationRaced looks the
        // pool up by the same RacedSliderTime prefab.
        return FastPoolManager.GetPool(RacedSliderTime, 2, true).FastInstantiate(position, Quaternion.identity, null).GetComponent<DecorationRaced>();
    }

    public void DestroyDecorationRaced(DecorationRaced decorationRaced)
    {
        FastPoolManager.GetPool(RacedSliderTime, true).FastDestroy(decorationRaced);
    }

    public GameObject InstantiateSlotHighlight(Vector3 position)
    {
        // Spawn and return both key on slotHighlight, so a highlight must come back through
        // DestroySlotHighlight to reach this pool.
        return FastPoolManager.GetPool(slotHighlight, true).FastInstantiate(position, Quaternion.identity, null);
    }

    public void DestroySlotHighlight(GameObject _slotHighlight)
    {
        FastPoolManager.GetPool(slotHighlight, true).FastDestroy(_slotHighlight);
    }

    public GameObject InstantiateExitPoint(Vector3 position)
    {
        return FastPoolManager.GetPool(exitPoint, true).FastInstantiate(position, Quaternion.identity, null);
    }

    public void DestroyExitPoint(GameObject _slotHighlight)
    {
        // The object must have come from InstantiateExitPoint, because the exitPoint prefab alone
        // picks the pool it is returned to.
        FastPoolManager.GetPool(exitPoint, true).FastDestroy(_slotHighlight);
    }

    public ItemScore InstantiateChipScoreText(Vector3 position)
    {
        return FastPoolManager.GetPool(chipScoreText, true).FastInstantiate(position, Quaternion.identity, null).GetComponent<ItemScore>();
    }

    public void DestroyChipScoreText(ItemScore scoreText)
    {
        // Takes the component but returns its GameObject to the pool keyed by chipScoreText.
        FastPoolManager.GetPool(chipScoreText,true).FastDestroy(scoreText.gameObject);
    }

    public GameObject InstantiateCharacter(GameObject gameObject, Vector3 position)
    {
        // The pool is keyed by whatever prefab the caller passes, so DestroyCharacter must receive
        // that same prefab along with the instance.
        return FastPoolManager.GetPool(gameObject, 1, true).FastInstantiate(position, Quaternion.identity, null);
    }

    public void DestroyCharacter(GameObject prefab, GameObject obj)
    {
        FastPoolManager.GetPool(prefab, true).FastDestroy(obj);
    }
    
    public WorkerDecorEffect InstantiateWorkerPoint(Vector3 position)
    {
        // Pairs with DestroyWorker; both key the pool on WorkerEffectDecor.
        return FastPoolManager.GetPool(WorkerEffectDecor, 2, true).FastInstantiate(position, Quaternion.identity, null).GetComponent<WorkerDecorEffect>();
    }
    public void DestroyWorker(  WorkerDecorEffect workerDecorEffect)
    {
        FastPoolManager.GetPool(WorkerEffectDecor, true).FastDestroy(workerDecorEffect);
    }

    public GameObject InstantiateEffectGo(EffectType type, Vector3 position)
    {
        // Draws from the same effectList pool as InstantiateEffect and DestroyEffect, through the
        // overload with a count; gameObject on a GameObject is the object itself.
        temp = FastPoolManager.GetPool(effectList[(byte)type],2, true).FastInstantiate(position, Quaternion.identity, null);
        return temp.gameObject;
    }
    public GameObject InstantiateBoxBreakEffect(BoxBreakEffectType type, Vector3 position)
    {
        temp = FastPoolManager.GetPool(boxBreakEffectList[(byte)type], true).FastInstantiate(position, Quaternion.identity, null);
        return temp.gameObject;
    }

    public SpecialChipEffect InstantiateEffect(EffectType type, Vector3 position)
    {
        // The instance is taken from the pool even when the prefab lacks a SpecialChipEffect, in
        // which case null is returned.
        temp = FastPoolManager.GetPool(effectList[(byte)type], true).FastInstantiate(position, Quaternion.identity, null);
        return temp.GetComponent<SpecialChipEffect>();
    }

    public void DestroyEffect(EffectType type, GameObject chayEffect)
    {
        // The type alone picks the pool, so it must be the type the effect was spawned with.
        FastPoolManager.GetPool(effectList[(byte)type], true).FastDestroy(chayEffect);
    }

    public IvyEffect InstantiateIvyEffect(Vector3 position)
    {
        temp = FastPoolManager.GetPool(ivyEffect, true).FastInstantiate(position, Quaternion.identity, null);
        return temp.GetComponent<IvyEffect>();
    }

    public void DestroyIvyEffect(GameObject effectGo)
    {
        FastPoolManager.GetPool(ivyEffect, true).FastDestroy(effectGo);
    }

    public void DestroyBoxBreakEffect(BoxBreakEffectType type, GameObject breakEffect)
    {
        FastPoolManager.GetPool(boxBreakEffectList[(byte)type], true).FastDestroy(breakEffect);
    }

    public GameObject InstantiateChipBreakEffect(ChipType type, Vector3 position, Transform parent = null, string name = null)
    {
        // Checks the index against the array and uses Unity's object truth test to catch a missing
        // or destroyed prefab. On failure it logs and returns null, so callers must handle null.
        if ((byte)type < 0 || (byte)type >= chipBreakEffectList.Length || !chipBreakEffectList[(byte)type])
        {
            Debug.LogError("Do not have chip break prefab " + type + "in list chipBreakEffectList");
            return null;
        }
        temp = FastPoolManager.GetPool(chipBreakEffectList[(byte)type], true).FastInstantiate(position, Quaternion.identity, null);
        return temp;
    }
    public void DestroyChipBreakEffect(ChipType type, GameObject effectGo)
    {
        // Returns the effect to the pool keyed by the same chipBreakEffectList entry that
        // InstantiateChipBreakEffect used.
        FastPoolManager.GetPool(chipBreakEffectList[(byte)type], true).FastDestroy(effectGo);
    }

    public GameObject InstantiateGroundBreakEffect(GroundType type, Vector3 position, Transform parent = null, string name = null)
    {
        // Indexed by GroundType, while InstantiateGround preloads only index 1.
        temp = FastPoolManager.GetPool(groundBreakEffectList[(byte)type], true).FastInstantiate(position, Quaternion.identity, null);
        return temp;
    }

    public void DestroyGroundBreakEffect(GroundType type, GameObject effectGo)
    {
        FastPoolManager.GetPool(groundBreakEffectList[(byte)type], true).FastDestroy(effectGo);
    }

    public GameObject InstantiateBlockBreakEffect(BlockType type, Vector3 position, Transform parent = null, string name = null)
    {
        // Takes from the pool that InstantiateBlock creates for this type whenever
        // blockBreakEffectList has an entry for it.
        temp = FastPoolManager.GetPool(blockBreakEffectList[(byte)type], true).FastInstantiate(position, Quaternion.identity, null);
        return temp;
    }

    public void DestroyBlockBreakEffect(BlockType type, GameObject effectGo)
    {
        // Needs the same BlockType the effect was spawned with, since that index selects the pool.
        FastPoolManager.GetPool(blockBreakEffectList[(byte)type], true).FastDestroy(effectGo);
    }
    
}
