using System;
using System.Collections.Generic;
using ValtaRa.Extensions;
using CalreVex;
using UnityEngine;

/// <summary>
/// Finds runs of same-colour pieces through this slot and decides which combination shape they
/// form.
/// </summary>
public class SlotFindMatchLogic {
	private Slot slot;
	private List<Item> countedNodesH; // Horizontal
	private List<Item> countedNodesV; // Vertical

	public SlotFindMatchLogic(Slot _slot) {
		slot = _slot;
		// Both lists are reused on every search, so the search allocates nothing new.
		countedNodesH = new List<Item>(9);
		countedNodesV = new List<Item>(9);
	}

	/// <summary>
	/// Reports whether a piece of the given colour placed here would complete a run of three: two
	/// matching pieces on one side, or one on each side, in a row or a column.
	/// </summary>
	public bool CanNextItemCreateMatches(ChipColor nextItemColor) {
		if (nextItemColor == ChipColor.None) {
			return false;
		}

		BaseSlot leftSlot = slot.LeftNeighbor();
		BaseSlot rightSlot = slot.RightNeighbor();

		if (leftSlot != null && leftSlot.IsContainMatchableChip()) {
			BaseSlot leftSlot2 = leftSlot.LeftNeighbor();
			if (leftSlot2 != null && leftSlot2.IsContainMatchableChip()) {
				// 첫번째 칸이 매칭될수 있는 조각이 들어있을때 왼쪽의 다음 조각을 체크
				if (((Slot)leftSlot).InnerChip.GetChipColor() == nextItemColor && ((Slot)leftSlot2).InnerChip.GetChipColor() == nextItemColor) {
					return true;
				}
			}

			if (rightSlot != null && rightSlot.IsContainMatchableChip()) {
				// 첫번째 칸이 매칭될수 있는 조각이 들어있을때 오른쪽의 조각을 체크(비어있으면 X)
				if (((Slot)leftSlot).InnerChip.GetChipColor() == nextItemColor && ((Slot)rightSlot).InnerChip.GetChipColor() == nextItemColor) {
					return true;
				}
			}
		}

		if (rightSlot != null && rightSlot.IsContainMatchableChip()) {
			BaseSlot rightSlot2 = rightSlot.RightNeighbor();
			if (rightSlot2 != null && rightSlot2.IsContainMatchableChip()) {
				// 세번째 칸이 매칭될수 있는 조각이 들어있을때 오른쪽의 다음 조각을 체크
				if (((Slot)rightSlot).InnerChip.GetChipColor() == nextItemColor && ((Slot)rightSlot2).InnerChip.GetChipColor() == nextItemColor) {
					return true;
				}
			}
		}

		BaseSlot topSlot = slot.TopNeighbor();
		BaseSlot bottomSlot = slot.BottomNeighbor();

		if (topSlot != null && topSlot.IsContainMatchableChip()) {
			BaseSlot topSlot2 = topSlot.TopNeighbor();
			if (topSlot2 != null && topSlot2.IsContainMatchableChip()) {
				// 첫번쨰 칸이 매칭될수 있는 조각이 들어있을때 위쪽의 다음 조각을 체크
				if (((Slot)topSlot).InnerChip.GetChipColor() == nextItemColor && ((Slot)topSlot2).InnerChip.GetChipColor() == nextItemColor) {
					return true;
				}
			}

			if (bottomSlot != null && bottomSlot.IsContainMatchableChip()) {
				// 첫번쨰 칸이 매칭될수 있는 조각이 들어있을때 아래쪽의 조각을 체크(비어있으면 X)
				if (((Slot)topSlot).InnerChip.GetChipColor() == nextItemColor && ((Slot)bottomSlot).InnerChip.GetChipColor() == nextItemColor) {
					return true;
				}
			}
		}

		if (bottomSlot != null && bottomSlot.IsContainMatchableChip()) {
			BaseSlot bottomSlot2 = bottomSlot.BottomNeighbor();
			if (bottomSlot2 != null && bottomSlot2.IsContainMatchableChip()) {
				// 세번째 칸이 매칭될수 있는 조각이 들어있을때 아루쪽의 다음 조각을 체크
				if (((Slot)bottomSlot).InnerChip.GetChipColor() == nextItemColor && ((Slot)bottomSlot2).InnerChip.GetChipColor() == nextItemColor) {
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Returns null only when the slot has no matchable piece. With no run it still returns a
	/// pooled Combine that has the key set and no items.
	/// </summary>
	public Combine FindMatches(FindDirection direction = FindDirection.Both, int matches = 3) {
		if (!slot.IsContainMatchableChip()) {
			return null;
		}

		countedNodesH.Clear();
		countedNodesV.Clear();

		Combine combine = Singleton<GameController>.Instance.CombinePool.Get();
		combine.Key = slot.InnerChip;
		// direction이 Horizontal이거나 both의 경우 가로로 3개 이상 매칭되는지 검색
		if (direction != FindDirection.Vertical) {
			countedNodesH = FindMoreMatches(slot.InnerChip.Info.color, countedNodesH, FindDirection.Horizontal);
		}
		if (countedNodesH.Count < matches) {
			countedNodesH.Clear();
		} else {
			// 우선순위 : 일반 > 4줄 > 5줄
			// 이미 5매치 이상이면 우선순위 변경 안됨
			if (countedNodesH.Count == matches) {
				combine.Shape = CombineShape.None;
			}

			if (countedNodesH.Count == 4) {
				combine.Shape = CombineShape.StraightFourHorizontal;
			}

			if (countedNodesH.Count > 4) {
				combine.Shape = CombineShape.StraightFive;
			}
		}

		// direction이 Horizontal가 아닌 경우(Both or Vertical) 세로 확인
		if (direction != FindDirection.Horizontal) {
			countedNodesV = FindMoreMatches(slot.InnerChip.Info.color, countedNodesV, FindDirection.Vertical);
		}
		if (countedNodesV.Count < matches) {
			countedNodesV.Clear();
		} else {
			// 우선순위 : 일반 > 4줄 > 5줄
			// 이미 4줄이 매칭 되어있으면 일반으로 될 수 없으니 이를 방지, else if 보다 if를 쓰는것으로
			// 이미 5매치 이상이면 우선순위 변경 안됨
			if (countedNodesV.Count == matches) {
				// Enum order is used as priority, so a vertical run can only raise a shape the
				// horizontal run already set, never lower it.
				combine.Shape = combine.Shape < 0 ? CombineShape.None : combine.Shape;
			}

			if (countedNodesV.Count == 4) {
				combine.Shape = combine.Shape < CombineShape.StraightFourVertical ? CombineShape.StraightFourVertical : combine.Shape;
			}

			if (countedNodesV.Count > 4) {
				combine.Shape = combine.Shape < CombineShape.StraightFive ? CombineShape.StraightFive : combine.Shape;
			}
		}

		// 가로 세로 모두 3매칭 이상이 되면 해당 모든 조각 삭제 후 폭탄 생성
		if (countedNodesH.Count >= matches && countedNodesV.Count >= matches) {
			combine.Shape = CombineShape.TShape;
		}

		// The slot's own piece is in both lists, so the merge drops duplicates and an L of 3+3
		// gives 5 items.
		countedNodesH.AddRangeNoDuplicate(countedNodesV);

		if (countedNodesH.Count == 0) {
			return combine;
		}

		combine.SetItems(countedNodesH);

		return combine;
	}

	// 매칭 조건에 맞는 조각 찾아서 countedNodes에 추가 
	private List<Item> FindMoreMatches(int chipColor, List<Item> countedNodes, FindDirection direction) {
		Item item = slot.GetMatchableItem(chipColor);
		if (item == null) {
			return countedNodes;
		}

		if (!countedNodes.Contains(item)) {
			countedNodes.Add(item);

			// Only pieces on layer 1 extend the run; a matching piece on another layer is counted
			// but stops the walk.
			if (item.Info.layer == 1) {
				BaseSlot slot;

				if (direction == FindDirection.Vertical) {
					slot = this.slot.TopNeighbor();
					if (slot != null && slot.SlotType == SlotType.Normal) {
						countedNodes = ((Slot)slot).MatchingLogic.FindMoreMatches(chipColor, countedNodes, FindDirection.Vertical);
					}

					slot = this.slot.BottomNeighbor();
					if (slot != null && slot.SlotType == SlotType.Normal) {
						countedNodes = ((Slot)slot).MatchingLogic.FindMoreMatches(chipColor, countedNodes, FindDirection.Vertical);
					}
				} else if (direction == FindDirection.Horizontal) {
					slot = this.slot.LeftNeighbor();
					if (slot != null && slot.SlotType == SlotType.Normal) {
						countedNodes = ((Slot)slot).MatchingLogic.FindMoreMatches(chipColor, countedNodes, FindDirection.Horizontal);
					}

					slot = this.slot.RightNeighbor();
					if (slot != null && slot.SlotType == SlotType.Normal) {
						countedNodes = ((Slot)slot).MatchingLogic.FindMoreMatches(chipColor, countedNodes, FindDirection.Horizontal);
					}
				}
			}
		}

		return countedNodes;
	}
}
