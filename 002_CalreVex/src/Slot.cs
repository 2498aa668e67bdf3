/*
 * Represents one normal cell of a match-3 board. It holds the cell's chip, a stack of blocks,
 * ground, walls, an environment item, a teleport and an exit marker. Several queries (move, match,
 * swap, select, pass through, spawn) share one pattern: any non-null block in InnerBlock can veto,
 * and otherwise the chip decides. Conveyor moves are staged: MoveByConveyor writes this slot's
 * contents into the destination's private caches, and ResetCache later copies those caches into
 * the live fields. The slot also runs DOTween fades and moves, and swaps the sorting layer of
 * everything it holds for tutorials.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using DG.Tweening;
using System.Linq;
using ValtaRa.Extensions;
using CalreVex;
public class Slot : BaseSlot
{
	[SerializeField] BoxCollider2D boxCollider;
	[SerializeField] List<SpriteRenderer> borders = null;
	public Chip InnerChip { get; set; } = null; //寄放的棋子.
	public Chip curDropChip{get;set;} = null; //cache currentDropChip
	public Ground GroundBlock {get;set;} = null; // 地面.
	public List<Block> InnerBlock {get; set; } = null; //寄放的Block.
	public Dictionary<WallType,Wall> WallDict {get;set;} = null; 
	public EnvironmentItem EnvironmentItem {get;set;} = null; // 環境上的特例物件.
	public GameObject ExitPoint { get; set; } = null;
	public Teleport Teleport { get; set; } = null;
	public ButterflyBornData ButterflyBornData { get; set; }
	public List<SpriteRenderer> Borders { get { return borders; } }
	public SlotFindMatchLogic MatchingLogic{ get; private set; }
	public SlotMoveLogic MoveLogic { get; private set; }
	public SlotBreakLogic BreakLogic { get; private set; }
	public BoxCollider2D BoxCollider { get { return boxCollider; } }
	

	/// <summary>
	/// Created in Awake, like the three logic objects, and dropped in OnDestroy. SetBorder must not
	/// run before Awake.
	/// </summary>
	SlotBorderLogic borderLogic = null;

	/// <summary>
	/// Staging area filled by another slot's MoveByConveyor. ResetCache copies these into
	/// InnerChip, EnvironmentItem and InnerBlock.
	/// </summary>
	Chip cacheInnerChip = null;
	List<Block> cacheInnerBlocks = null;
	EnvironmentItem cacheEnvironmentItem = null;
	
	void Awake()
	{
		borderLogic = new SlotBorderLogic(this);
		MatchingLogic = new SlotFindMatchLogic(this);
		MoveLogic = new SlotMoveLogic(this);
		BreakLogic = new SlotBreakLogic(this);
		// The destination's MoveByConveyor clears and refills this list without a null check, so
		// it must exist before any conveyor move targets this slot.
		cacheInnerBlocks = new List<Block>(3);	
	}

	void OnDestroy(){
		borderLogic = null;
		MatchingLogic = null;
		MoveLogic = null ;
		BreakLogic = null ;
	}

	/// <summary>
	/// The list is created lazily on first add. Duplicates are not filtered here, unlike in
	/// ResetCache.
	/// </summary>
	public void AddBlock(Block newBlock){
		if(InnerBlock == null){
			InnerBlock = new List<Block>(3);
		}
		InnerBlock.Add(newBlock);
	}

	/// <summary>
	/// A single non-null block that refuses drops wins over the chip, and null entries are skipped.
	/// The result is false when there is no chip, even if the blocks allow it.
	/// </summary>
	public override bool IsContainMovableChip(){
		if( !CanContainChip() ) return false;
		if (InnerBlock != null && InnerBlock.Count > 0)
		{
			for (int i = 0; i < InnerBlock.Count; i++)
			{
				if (InnerBlock[i] == null) continue;
				if (!InnerBlock[i].CanChipDrop()) return false;
			}
		}
		if(InnerChip == null) return false ;
		return InnerChip.IsMovable();
	}

	public override bool IsContainMatchableChip(){
		if( !this.CanContainChip() ) return false;
		if (InnerBlock != null && InnerBlock.Count > 0)
		{
			for (int i = 0; i < InnerBlock.Count; i++)
			{
				if (InnerBlock[i] == null) continue;
				if (!InnerBlock[i].IsChipMatchable()) return false;
			}
		}
		if (InnerChip == null) return false;
		return InnerChip.IsMatchable();

	}

	/// <summary>
	/// Uses the same veto order as IsContainMovableChip, but asks each block CanChipSwap and the
	/// chip IsSwapable.
	/// </summary>
	public override bool IsContainSwapableChip(){
		if (!CanContainChip()) return false;
		if (InnerBlock != null && InnerBlock.Count > 0)
		{
			for (int i = 0; i < InnerBlock.Count; i++)
			{
				if (InnerBlock[i] == null) continue;
				if (!InnerBlock[i].CanChipSwap()) return false;
			}
		}
		if (InnerChip == null) return false;
		return InnerChip.IsSwapable();
	}

	/// <summary>
	/// Stricter than the other queries: any non-null block makes the chip unselectable, whatever
	/// that block allows.
	/// </summary>
	public override bool IsContainSelectableChip()
	{
		if (!CanContainChip()) return false;
		if (InnerBlock != null && InnerBlock.Count > 0)
		{
			for (int i = 0; i < InnerBlock.Count; i++)
			{
				if (InnerBlock[i] == null) continue;
				return false;				
			}
		}
		if (InnerChip == null) return false;
		return InnerChip.IsSelectable();
	}

	/// <summary>
	/// A chip counts as free only if the slot has no non-null block and the chip's own Block
	/// reference is also null.
	/// </summary>
	public bool IsContainFreeChip(){
		if (InnerChip == null) return false;
		if (InnerChip.Block != null) return false;
		if (InnerBlock != null && InnerBlock.Count > 0)
		{
			for (int i = 0; i < InnerBlock.Count; i++)
			{
				if (InnerBlock[i] == null) continue;
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// A chip occupying the slot always blocks passage. Water cells with no environment item pass
	/// only when IsPassable is set. Conveyor cells with no environment item never pass. With an
	/// environment item present, both of those cases fall through to true.
	/// </summary>
	public override bool CanGoThrough()
	{
		if (InnerChip != null) return false;
		if (InnerBlock != null && InnerBlock.Count > 0)
		{
			for (int i = 0; i < InnerBlock.Count; i++)
			{
				if (InnerBlock[i] == null) continue;
				if (!InnerBlock[i].CanContainChip(ChipCategory.SimpleChip)) return false;
			}
		}
		if (HasWater && this.EnvironmentItem == null)
		{
			if (this.IsPassable)
			{
				return true;
			}
			return false;
		}
		if (IsInConveyor && this.EnvironmentItem == null) return false;
		return true;
	}

	/// <summary>
	/// Generation needs an empty chip spot and every non-null block accepting a SimpleChip. Water
	/// and conveyor state are not checked here, unlike in CanGoThrough.
	/// </summary>
	public bool CanGenerateItem(){
		if (InnerBlock != null && InnerBlock.Count > 0)
		{
			for (int i = 0; i < InnerBlock.Count; i++)
			{
				if (InnerBlock[i] == null) continue;
				if (!InnerBlock[i].CanContainChip(ChipCategory.SimpleChip)) return false;
			}
		}
		if (InnerChip != null) return false;
		return true;
	}

	/// <summary>
	/// Empty slots are rejected before the cast to Slot. Two chips match only when both itemType
	/// and color are equal.
	/// </summary>
	public override bool IsContainSameChipType(BaseSlot other){
		if (other.SlotType == SlotType.Empty) return false;
		Slot otherSlot = (Slot)other;
		if(otherSlot.InnerChip == null) return false;
		if(this.InnerChip == null) return false;
		if(this.InnerChip.Info.itemType == otherSlot.InnerChip.Info.itemType  
			&& this.InnerChip.Info.color == otherSlot.InnerChip.Info.color ){
			return true;
		}
		return false;
	}

	/// <summary>
	/// Each direction checks both facing walls. For example, when other is the bottom neighbour, a
	/// Top wall on other or a Bottom wall on this slot separates them. A slot that is not a direct
	/// neighbour gives false.
	/// </summary>
	public override bool IsSeparateByWall(Slot other){
		//wall fall down.
		if(other == this.BottomNeighbor()){
			if(other.HasWall(WallType.Top) || this.HasWall(WallType.Bottom)){
				return true;
			}
		}
		if(other == this.TopNeighbor()){
			if(other.HasWall(WallType.Bottom) || this.HasWall(WallType.Top)){
				return true;
			}
		}
		if(other == this.LeftNeighbor()){
			if(other.HasWall(WallType.Right) || this.HasWall(WallType.Left)){
				return true;
			}
		}
		if(other == this.RightNeighbor()){
			if(other.HasWall(WallType.Left) || this.HasWall(WallType.Right)){
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Applies the caches staged by MoveByConveyor. If nothing was staged, the chip and environment
	/// item become whatever the caches hold, possibly null. The block list is rebuilt from the
	/// cache rather than replaced by it, so the two lists stay separate.
	/// </summary>
	public void ResetCache()
	{
		InnerChip = cacheInnerChip;
		this.EnvironmentItem = cacheEnvironmentItem;
		if(this.InnerBlock == null) InnerBlock = new List<Block>(3);
		InnerBlock.Clear();
		// copy
		if(cacheInnerBlocks != null && cacheInnerBlocks.Count > 0){
			InnerBlock.AddRangeNoDuplicate(cacheInnerBlocks);
		}
	}

	/// <summary>
	/// Live fields on both slots stay untouched, so a destination that is itself moving still reads
	/// its own contents when its MoveByConveyor runs. A destination that is not adjacent gets a
	/// teleport-style effect. For example, with ConveyorMoveTime 0.6, the item fades and shrinks to
	/// 0.4 over 0.3 s, jumps instantly, then fades in and grows back over 0.3 s.
	/// </summary>
	public void MoveByConveyor(Slot destinationSlot)
	{
		bool fadeOut = !IsNeighborhood(destinationSlot);		
		if (InnerChip != null)
		{
			InnerChip.Slot = destinationSlot;
			if (fadeOut){
				// The lambdas run after this method returns, so they capture the object in a local
				// rather than reading the field, which ResetCache may change by then.
				var tempChip = InnerChip;
				tempChip.Renderer.DOFade(0f, GameController.Instance.Match3Config.ConveyorMoveTime / 2f);
				tempChip.transform.DOScale(0.4f, GameController.Instance.Match3Config.ConveyorMoveTime / 2f).OnComplete(() => {
					tempChip.transform.DOMove(destinationSlot.transform.position, 0f).OnComplete(() =>{
						tempChip.Renderer.DOFade(1f, GameController.Instance.Match3Config.ConveyorMoveTime / 2f);
						tempChip.transform.DOScale(1f, GameController.Instance.Match3Config.ConveyorMoveTime / 2f);
					});
				});
			}
			else{
				InnerChip.transform.DOMove(destinationSlot.transform.position, GameController.Instance.Match3Config.ConveyorMoveTime);
			}
		}
		// Assigned even when InnerChip is null, so the destination's chip becomes null on
		// ResetCache.
		destinationSlot.cacheInnerChip = InnerChip;
		destinationSlot.cacheInnerBlocks.Clear();
		if (InnerBlock != null)
		{
			for (int i = 0; i < InnerBlock.Count; i++)
			{
				InnerBlock[i].Slot = destinationSlot;
				if (fadeOut){
					var tempBlock = InnerBlock[i];
					tempBlock.Renderer.DOFade(0f, GameController.Instance.Match3Config.ConveyorMoveTime / 2f);
					tempBlock.transform.DOScale(0.4f, GameController.Instance.Match3Config.ConveyorMoveTime / 2f).OnComplete(() => {
						tempBlock.transform.DOMove(destinationSlot.transform.position, 0f).OnComplete(() =>{
							tempBlock.Renderer.DOFade(1f, GameController.Instance.Match3Config.ConveyorMoveTime / 2f);
							tempBlock.transform.DOScale(1f, GameController.Instance.Match3Config.ConveyorMoveTime / 2f);		
						} );
					});
				}
				else{
					InnerBlock[i].transform.DOMove(destinationSlot.transform.position, GameController.Instance.Match3Config.ConveyorMoveTime);		
				}
				destinationSlot.cacheInnerBlocks.Add(InnerBlock[i]);
			}
		}		
		if (EnvironmentItem != null)
		{
			EnvironmentItem.Slot = destinationSlot;
			if (fadeOut){
				var tempItem = this.EnvironmentItem;
				tempItem.Renderer.DOFade(0f, GameController.Instance.Match3Config.ConveyorMoveTime / 2f);
				tempItem.transform.DOScale(0.4f, GameController.Instance.Match3Config.ConveyorMoveTime / 2f).OnComplete(() => {
						tempItem.transform.DOMove(destinationSlot.transform.position, 0f).OnComplete(() =>{
							tempItem.Renderer.DOFade(1f, GameController.Instance.Match3Config.ConveyorMoveTime / 2f);
							tempItem.transform.DOScale(1f, GameController.Instance.Match3Config.ConveyorMoveTime / 2f);
						} );
					
				});
			}
			else{
				EnvironmentItem.transform.DOMove(destinationSlot.transform.position, GameController.Instance.Match3Config.ConveyorMoveTime);
			}
		}
		// Written even when null, for the same reason as the chip cache.
		destinationSlot.cacheEnvironmentItem = EnvironmentItem;
	}

	// 取鄰近能放坦克的空地塊.
	List<Slot> avaiableSlots = new List<Slot>(4);
	/// <summary>
	/// Gathers neighbours in top, bottom, left, right order and picks one uniformly with
	/// Random.Range, whose int upper bound is exclusive. For example, with 3 candidates, indices 0
	/// to 2 are possible. The list is a shared field, cleared on each call.
	/// </summary>
	public Slot GetRandomNearbyAvaiableBlock(){
		avaiableSlots.Clear();
		BaseSlot tempSlot = TopNeighbor();
		if(TopNeighbor() != null && tempSlot.IsBlockCanContainEnemy())
		{
			avaiableSlots.Add((Slot)tempSlot);
		}
		tempSlot = BottomNeighbor();
		if(tempSlot != null && tempSlot.IsBlockCanContainEnemy()){
			avaiableSlots.Add((Slot)tempSlot);			
		}
		tempSlot = LeftNeighbor();
		if(tempSlot != null && tempSlot.IsBlockCanContainEnemy()){
			avaiableSlots.Add((Slot)tempSlot);
		}		
		tempSlot = RightNeighbor();
		if(tempSlot != null && tempSlot.IsBlockCanContainEnemy()){
			avaiableSlots.Add((Slot)tempSlot);
		}
		if(avaiableSlots.Count == 0){
			return null;
		}
		int randomNum = UnityEngine.Random.Range(0, avaiableSlots.Count);
		return avaiableSlots[randomNum];
	}

	/// <summary>
	/// This slot type never reports itself as able to hold an enemy, so it is never a candidate in
	/// GetRandomNearbyAvaiableBlock.
	/// </summary>
	public override bool IsBlockCanContainEnemy(){
		return false;
	}

	/// <summary>
	/// Only the first non-null block decides, and later blocks are never consulted. With no blocks,
	/// or only null entries, any category is accepted.
	/// </summary>
	public override bool CanContainChip(ChipCategory chipCat = ChipCategory.SimpleChip){
		if (InnerBlock != null && InnerBlock.Count > 0)
		{
			for (int i = 0; i < InnerBlock.Count; i++)
			{
				if (InnerBlock[i] == null) continue;
				return InnerBlock[i].CanContainChip(chipCat);
			}
		}
		return true;
	}

	/// <summary>
	/// Same collection and random pick as GetRandomNearbyAvaiableBlock, but filtered by
	/// CanContainChip for the given category.
	/// </summary>
	public Slot GetRandomNearbyAvaiableSlot(ChipCategory chipCat){
		avaiableSlots.Clear();
		BaseSlot tempSlot = TopNeighbor();
		if(tempSlot != null && tempSlot.CanContainChip(chipCat)){
			avaiableSlots.Add((Slot)tempSlot);
		}
		tempSlot = BottomNeighbor();
		if(tempSlot != null && tempSlot.CanContainChip(chipCat)){
			avaiableSlots.Add((Slot)tempSlot);
		}
		tempSlot = LeftNeighbor();
		if(tempSlot != null && tempSlot.CanContainChip(chipCat)){
			avaiableSlots.Add((Slot)tempSlot);
		}
		tempSlot = RightNeighbor();
		if(tempSlot != null && tempSlot.CanContainChip(chipCat)){
			avaiableSlots.Add((Slot)tempSlot);
		}
		if(avaiableSlots.Count == 0){
			return null;
		}
		return avaiableSlots[UnityEngine.Random.Range(0, avaiableSlots.Count)];
	}

	/// <summary>
	/// A wall exists when its type is a key, even if the stored Wall is null.
	/// </summary>
	public override bool HasWall(WallType wallType){
		if(WallDict == null) return false;
		return WallDict.ContainsKey(wallType);
	}

	public override void Init()
	{
		SlotType = SlotType.Normal;
		// Alternates two background sprites in a checkerboard pattern. For example, Col 2 and Row
		// 3 give index 1, while Col 2 and Row 2 give index 0.
		int slotTypeNum = (Col + Row) % 2;
		_renderer.sprite = GameManager.Instance.SpriteCollection.slotBackgroundSprites[slotTypeNum];
	}

	public void SetBorder()
	{
		borderLogic.SetLeftBorder();
		borderLogic.SetRightBorder();
		borderLogic.SetTopBorder();
		borderLogic.SetBottomBorder();
	}

	/// <summary>
	/// True when this slot's teleport is the partner of the teleport in the given slot. The type
	/// check guarantees that slot has a teleport before it is read.
	/// </summary>
	public override bool IsOutTeleportOf(BaseSlot teleportInSlot)
	{
		if (teleportInSlot.SlotType == SlotType.Empty) return false;
		if (teleportInSlot.GetTeleportType() == TeleportType.None) return false;
		Slot theInSlot = (Slot)teleportInSlot;
		if (Teleport != null)
		{
			if (Teleport == theInSlot.Teleport.OtherTeleport)
				return true;
		}
		return false;
	}

	public override TeleportType GetTeleportType()
	{
		if (Teleport == null) return TeleportType.None;
		return Teleport.Type;
	}

	/// <summary>
	/// Any block that is not matchable cancels the combo, checked from the top of the list down.
	/// The chip must then be matchable and able to match the given colour.
	/// </summary>
	public Item GetMatchableItem(int otherColor){
		//only Items will combo.
		if (InnerBlock != null && InnerBlock.Count > 0){
			for(int i=InnerBlock.Count-1; i >= 0; i--){
				if(!InnerBlock[i].IsChipMatchable()){
					return null;
				}
			}
		}
		if (!IsContainMatchableChip()) return null;
		if (this.InnerChip.CanMatchWith(otherColor))	return InnerChip;
		else return null;
	}

	/// <summary>
	/// Blocks count as present whenever the list is non-empty, even if its entries are null.
	/// </summary>
	public bool IsEmpty(){
		return InnerChip == null && (InnerBlock == null || InnerBlock.Count <= 0);
	}

	/// <summary>
	/// These helpers use Row + 1 as up and Row - 1 as down, and GameController resolves the
	/// coordinates to a normal slot.
	/// </summary>
	public Slot LeftNormalNeighbor()
  {
    return GameController.Instance.GetNormalSlot(Col - 1, Row);
  }

  public Slot RightNormalNeighbor()
  {
    return GameController.Instance.GetNormalSlot(Col + 1, Row);
  }

  public Slot TopNormalNeighbor()
  {
    return GameController.Instance.GetNormalSlot(Col, Row + 1);
  }

  public Slot BottomNormalNeighbor()
  {
    return GameController.Instance.GetNormalSlot(Col, Row - 1);
  }

  public Slot BottomLeftNormalNeighbor()
  {
    return GameController.Instance.GetNormalSlot(Col - 1, Row - 1);
  }

  public Slot BottomRightNormalNeighbor()
  {
    return GameController.Instance.GetNormalSlot(Col + 1, Row - 1);
  }

  public Slot TopLeftNormalNeighbor()
  {
    return GameController.Instance.GetNormalSlot(Col - 1, Row + 1);
  }

  public Slot TopRightNormalNeighbor()
  {
    return GameController.Instance.GetNormalSlot(Col + 1, Row + 1);
  }

  /// <summary>
  /// Fades every visual part over the same duration. The exit point is hidden at once instead of
  /// faded.
  /// </summary>
  public override void Disappear(float disappearTime)
  {
  	_renderer.DOFade(0f, disappearTime);
  	for(int i=0; i < borders.Count; i++) borders[i].DOFade(0f, disappearTime);
  	if(InnerChip != null ) InnerChip.Disappear(disappearTime);
  	if(GroundBlock != null) GroundBlock.Disappear(disappearTime);
  	if(InnerBlock != null && InnerBlock.Count > 0){
  		for(int i=0; i < InnerBlock.Count ; i++){
  			if(InnerBlock[i] != null) InnerBlock[i].Disappear(disappearTime);
  		}
  	}
  	if(EnvironmentItem != null) EnvironmentItem.Disappear(disappearTime);
  	if(Teleport != null) Teleport.Disappear(disappearTime);
  	if(WallDict != null && WallDict.Count > 0){
  		foreach(KeyValuePair<WallType, Wall> pair in WallDict){
  			if(pair.Value != null) pair.Value.Disappear(disappearTime);
  		}
  	}
  	//for debug.
  	if(ExitPoint != null) ExitPoint.SetActive(false);
  }

  //can hold custom blocks.
  public override bool IsAvaiableForExpandableBlock(){
		// Any non-null block disqualifies the slot. A chip disqualifies it if it is held by a
		// block or falls into one of three categories.
		if(InnerBlock != null && InnerBlock.Count > 0){
			for (int i = 0; i < InnerBlock.Count; i++)
			{
				if (InnerBlock[i] == null) continue;
				return false;
			}
		}
		if(InnerChip != null){
			if(InnerChip.Block != null ||
				InnerChip.GetChipCategory() == ChipCategory.UnMatchableChip ||
				InnerChip.GetChipCategory() == ChipCategory.SpeicialChip ||
				InnerChip.GetChipCategory() == ChipCategory.Topping
				)
				return false;
		}		
		return true;
  }

  public override bool IsAvaiableForExpandableGround(){
  		// Ground cannot stack, so an existing GroundBlock rules the slot out before the block
  		// checks.
  		if(GroundBlock != null) return false;
  		return IsAvaiableForExpandableBlock();
  }

   //can drop the Chip.
  public override bool IsAvaiableForLanding(){
  	// Landing is refused only when the slot below has no blocks and holds a chip that is still
  	// dropping. A missing slot below allows landing.
  	Slot avaiableTargetSlot = this.BottomNormalNeighbor();
  	if(avaiableTargetSlot == null) return true;
	
  	if( avaiableTargetSlot.InnerBlock != null && avaiableTargetSlot.InnerBlock.Count > 0 ) return true;
  	if( avaiableTargetSlot.InnerChip == null ) return true;
  	return !avaiableTargetSlot.InnerChip.IsDropping;
  }

  public Slot GetAvaiableAboveSlot(){
  	  BaseSlot aboveSlot;
  	  // At a teleport exit, the slot feeding this one is the partner teleport's slot rather than
  	  // the one above.
  	  if(this.Teleport != null && this.Teleport.Type == TeleportType.TeleportOut)
  	  {
  	  		aboveSlot = this.Teleport.OtherTeleport.Slot;
  	  }
	  else
	  {
		aboveSlot = this.TopNeighbor();
	  }
	  // A passable empty cell is skipped by walking upward past every consecutive EmptySlot.
	  // Passability is checked only on the first one.
	  if(aboveSlot != null && aboveSlot is EmptySlot && aboveSlot.IsPassable){
	  	do
	  	{
	  		aboveSlot = aboveSlot.TopNeighbor();
	  	}
	  	while(aboveSlot != null && aboveSlot is EmptySlot); 
	  }
	  // Returns null when the walk runs off the board or the first empty cell is not passable.
	  if(aboveSlot == null || aboveSlot is EmptySlot) return null;
	  return (Slot)aboveSlot;
  }

  public void SetToTutorialLayer()
  {
	  // Sets a fixed sorting layer ID on the background, then sets the same layer on every
	  // contained part. ResetToNormalLayer reverses this.
	  _renderer.sortingLayerID = 1580452059;
	  if (InnerBlock != null && InnerBlock.Count > 0)
	  {
		  for (int i = 0; i < InnerBlock.Count; i++)
		  {
			  InnerBlock[i].SetToTutorialLayer();
		  }
	  }        
	  if (InnerChip != null)
	  {
		InnerChip.SetToTutorialLayer();
	  }

	  if (GroundBlock != null)
	  {
		  GroundBlock.SetToTutorialLayer();
	  }

	  if (EnvironmentItem != null)
	  {
		EnvironmentItem.SetToTutorialLayer();
	  }

	  if (Teleport != null)
	  {
		Teleport.SetToTutorialLayer();
	  }


	  if (WallDict != null)
	  {
		  foreach (var pair in WallDict)
		  {
			pair.Value.SetToTutorialLayer();
		  }
	  }
  }
  /// <summary>
  /// Mirrors SetToTutorialLayer part by part with the normal layer ID, so both methods must cover
  /// the same members.
  /// </summary>
  public void ResetToNormalLayer()
  {
	  _renderer.sortingLayerID = -1898979859;
	  if (InnerBlock != null && InnerBlock.Count > 0)
	  {
		  for (int i = 0; i < InnerBlock.Count; i++)
		  {
			  InnerBlock[i].ResetToNormalLayer();
		  }
	  }        
	  if (InnerChip != null)
	  {
		InnerChip.ResetToNormalLayer();
	  }

	  if (GroundBlock != null)
	  {
		  GroundBlock.ResetToNormalLayer();
	  }

	  if (EnvironmentItem != null)
	  {
		EnvironmentItem.ResetToNormalLayer();
	  }

	  if (Teleport != null)
	  {
		Teleport.ResetToNormalLayer();
	  }


	  if (WallDict != null)
	  {
		  foreach (var pair in WallDict)
		  {
			pair.Value.ResetToNormalLayer();
		  }
	  }      
  }
}
