/*
 * Applies a hit to one slot's layers from the outside in. Break is the main entry point. The
 * outermost inner block takes the hit first, then a block covering the chip, and only then the
 * chip itself. A counted chip break also breaks the ground block, and for Combine and Rainbow
 * causes it calls BreakByNeighbor on the four normal neighbors through their BreakLogic.
 * BreakEverything clears all layers at once without a single-hit rule.
 */
using CalreVex;
using UnityEngine;

public class SlotBreakLogic {
	/// <summary>
	/// Slot whose chip, block stack and ground block are read and changed here.
	/// </summary>
	Slot slot;

	public SlotBreakLogic(Slot slot) {
		this.slot = slot;
	}

	/// <summary>
	/// Returns 1 when BreakChip counted the chip as broken and 0 otherwise, including whenever an
	/// inner block took the hit. Bomb, Rocket and Cleaner mark the hit as coming from a special
	/// chip; Combine and Rainbow enable the neighbor hits.
	/// </summary>
	public int Break(SlotBreakCause breakCause, bool forceBreakSpecialChip = false, bool isCreateSpecialChip = false, Vector3 specialChipPos = default(Vector3)) {
		int result = 0;
		bool needCheckChip = true;

		bool breakBySpecialChip = breakCause == SlotBreakCause.Bomb || breakCause == SlotBreakCause.Rocket || breakCause == SlotBreakCause.Cleaner;
		bool isSpecialChipShape = breakCause == SlotBreakCause.Combine || breakCause == SlotBreakCause.Rainbow;

		if (slot.InnerBlock != null && slot.InnerBlock.Count > 0) {
			// Only the last InnerBlock entry, the outermost layer, is hit, with -1 as the color,
			// whereas BreakByNeighbor passes a real chip color.
			bool isFirstInnerBlockIsBox = slot.InnerBlock[slot.InnerBlock.Count - 1].IsBox();
			int hitPoint = slot.InnerBlock[slot.InnerBlock.Count - 1].Break(-1, breakCause);

			// isFistInnerBlockIsBox 및 breakpoint == 0인 경우 예외처리
			// 박스가 모두 깨진경우는 배경제거쪽으로 넘어가지 못하고 block안에서 처리되게 됨
			if (isFirstInnerBlockIsBox && hitPoint <= 0 && slot.InnerChip != null && !slot.InnerChip.IsShown) {
				slot.InnerChip.Show(true, false);
			}

			// Any inner block, whether it survives or was just broken, ends the hit here, so the
			// chip and ground block stay untouched.
			needCheckChip = false;
		}

		if (!needCheckChip) {
			return result;
		}

		// The color is read before BreakChip so the neighbors get the color of the chip as it was
		// before destruction; it stays 0 for an empty slot.
		int chipColor = 0;
		if (slot.InnerChip != null) {
			chipColor = slot.InnerChip.Info.color;
		}

		result = BreakChip(breakCause, forceBreakSpecialChip, breakBySpecialChip, isCreateSpecialChip, specialChipPos);

		if (result > 0 && slot.GroundBlock != null) {
			slot.GroundBlock.Break();
		}

		// Neighbor hits follow only a counted break; each side is null-checked on its own, so edge
		// slots hit only the neighbors they have.
		if (result > 0 && isSpecialChipShape) {
			// 야채 제거
			Slot neighbor = slot.TopNormalNeighbor();
			if (neighbor != null) {
				neighbor.BreakLogic.BreakByNeighbor(chipColor, breakCause);
			}

			neighbor = slot.BottomNormalNeighbor();
			if (neighbor != null) {
				neighbor.BreakLogic.BreakByNeighbor(chipColor, breakCause);
			}

			neighbor = slot.LeftNormalNeighbor();
			if (neighbor != null) {
				neighbor.BreakLogic.BreakByNeighbor(chipColor, breakCause);
			}

			neighbor = slot.RightNormalNeighbor();
			if (neighbor != null) {
				neighbor.BreakLogic.BreakByNeighbor(chipColor, breakCause);
			}
		}

		return result;
	}

	/// <summary>
	/// Returns 0 for an empty slot, for a hit absorbed by the chip's Block, for a special chip
	/// without forceBreakSpecialChip, and for categories outside the switch; returns 1 otherwise.
	/// </summary>
	private int BreakChip(SlotBreakCause breakCause, bool forceBreakSpecialChip = false, bool breakBySpecialChip = false, bool isCreateSpecialChip = false, Vector3 specialChipPos = default(Vector3)) {
		int result = 0;

		if (slot.InnerChip == null) {
			return result;
		}

		bool needCheckChip = true;
		if (slot.InnerChip.Block != null) {
			// null인 경우 processcore에서 은닉 블럭 체크하여 삭제
			if (slot.InnerChip.Block.Break(-1, breakCause) <= 0) {
				slot.InnerChip.Block = null;

				// 피니쉬 조건 체크중에 은닉된 스페셜 아이템이 밝혀지게될 경우 無相처럼 돌변하는 경우가 생김
				// 그래서 개별 개체 삭제가 아니라 슬롯에서 은닉블럭이 없어지면 숨겨진 스페셜 아이템을 등록시켜 주는 형태로 변경
				if (slot.InnerChip.GetChipCategory() == ChipCategory.SpeicialChip && slot.InnerChip.GetChipType() != ChipType.CrossBreaker) {
					Singleton<GameController>.Instance.RemaingSpecialChip.Add(slot.InnerChip);
				}
			}

			needCheckChip = false;
		}

		if (!needCheckChip) {
			return result;
		}

		// Hits with the ufo cause are passed to Destroy as not counting toward the target.
		bool countOnTarget = breakCause != SlotBreakCause.ufo;

		switch (slot.InnerChip.GetChipCategory()) {
			case ChipCategory.SimpleChip:
				slot.InnerChip.Destroy(countOnTarget, false, true, isCreateSpecialChip, specialChipPos);
				result = 1;
				break;

			case ChipCategory.SpeicialChip:
				if (forceBreakSpecialChip) {
					// 무상 처리때 스페셜 아이템을 삭제해야 하는데
					// 스페셜 아이템이 동작하여 슬롯을 뒤져보다가 폭탄동작 > 무상동작 > 처리중인 무상이 다시 처리되며 문제가 발생함
					// 춬진폭 > 진폭 > 부모 축진폭 > 자식 축진폭 순으로 동작되며 처리중인 축진폭 다시 처리되며 문제 발생
					if (slot.InnerChip.GetChipType() == ChipType.CrossBreaker) {
						Chip removedChip = null;
						slot.InnerChip.DestroyWithoutAnimation(ref removedChip, false, true, true, false);
					} else {
						slot.InnerChip.Destroy(true, false, true, false, Vector3.zero);
					}
					result = 1;
				}
				break;

			case ChipCategory.UnMatchableChip:
				slot.InnerChip.Destroy(countOnTarget, breakBySpecialChip, true, false, Vector3.zero);
				result = 1;
				break;

			case ChipCategory.Enemy:
				slot.InnerChip.Destroy(countOnTarget, breakBySpecialChip, true, false, Vector3.zero);
				result = 1;
				break;

			case ChipCategory.Topping:
				// A topping is queued in ToppingController and destroyed only on a ufo hit. The
				// result is still 1 for any cause, so Break goes on to the ground block and the
				// neighbors.
				if (breakCause == SlotBreakCause.ufo) {
					Singleton<GameController>.Instance.ExecuteAction.ToppingController.AddToGenerateList((byte)slot.InnerChip.GetChipType());
					slot.InnerChip.Destroy(countOnTarget, breakBySpecialChip, true, false, Vector3.zero);
				}
				result = 1;
				break;
		}

		return result;
	}

	/// <summary>
	/// Destroys the chip by category, then all inner blocks, then the ground block. Hidden special
	/// chips are shown even when isBreakSpecialChip is false, and toppings are not handled.
	/// </summary>
	public void BreakEverything(bool isBreakSpecialChip = true, bool CountOnTarget = false) {
		if (slot.InnerChip != null) {
			switch (slot.InnerChip.GetChipCategory()) {
				case ChipCategory.SimpleChip:
				case ChipCategory.Enemy:
				case ChipCategory.UnMatchableChip:
					slot.InnerChip.Destroy(CountOnTarget, false, true, false, Vector3.zero);
					break;

				case ChipCategory.SpeicialChip:
					if (!slot.InnerChip.IsShown) {
						slot.InnerChip.Show(true, false);
					}

					if (isBreakSpecialChip) {
						slot.InnerChip.Destroy(CountOnTarget, false, true, false, Vector3.zero);
					}
					break;
			}
		}

		if (slot.InnerBlock != null && slot.InnerBlock.Count > 0) {
			// Walks from the end so that RemoveAt(i) never shifts an entry not yet visited; blocks
			// whose BreakAll returns false stay in the list.
			for (int i = slot.InnerBlock.Count - 1; i >= 0; --i) {
				if (slot.InnerBlock[i].BreakAll()) {
					slot.InnerBlock.RemoveAt(i);
				}
			}
		}

		if (slot.GroundBlock != null) {
			slot.GroundBlock.Destroy(CountOnTarget, false, true, false, Vector3.zero);
		}
	}

	// 야채 체크
	public void BreakByNeighbor(int chipColor, SlotBreakCause breakCause) {
		// Called for a hit from an adjacent Combine or Rainbow break. The top inner block reacts
		// only if IsBrokenByNeighbor holds; otherwise the chip's Block is tested the same way.
		// Failing both, an enemy is destroyed if its data allows neighbor attacks, and an
		// unmatchable chip always is. A block that refuses the hit still shields the layers
		// beneath it.
		bool needCheckChip = true;

		if (slot.InnerBlock != null && slot.InnerBlock.Count > 0) {
			if (slot.InnerBlock[slot.InnerBlock.Count - 1].IsBrokenByNeighbor()) {
				bool isFirstInnerBlockIsBox = slot.InnerBlock[slot.InnerBlock.Count - 1].IsBox();
				int hitPoint = slot.InnerBlock[slot.InnerBlock.Count - 1].Break(chipColor, breakCause);

				// isFistInnerBlockIsBox 및 breakpoint == 0인 경우 예외처리
				// 박스가 모두 깨진경우는 배경제거쪽으로 넘어가지 못하고 block안에서 처리되게 됨
				if (isFirstInnerBlockIsBox && hitPoint <= 0 && slot.InnerChip != null && !slot.InnerChip.IsShown) {
					slot.InnerChip.Show(true, false);
				}
			}

			needCheckChip = false;
		}

		if (!needCheckChip) {
			return;
		}

		if (slot.InnerChip == null) {
			return;
		}

		if (slot.InnerChip.Block != null) {
			if (slot.InnerChip.Block.IsBrokenByNeighbor()) {
				// Unlike BreakChip, clearing the cover here does not add the chip to
				// RemaingSpecialChip.
				if (slot.InnerChip.Block.Break(-1, breakCause) <= 0) {
					slot.InnerChip.Block = null;
				}
			}

			needCheckChip = false;
		}

		if (!needCheckChip) {
			return;
		}

		if (slot.InnerChip.GetChipCategory() == ChipCategory.Enemy) {
			Enemy enemy = (Enemy)slot.InnerChip;
			if (enemy.CurrentEnemyData.attackedByNeighbor) {
				enemy.Destroy(true, false, true, false, Vector3.zero);
			}
		}

		if (slot.InnerChip.GetChipCategory() == ChipCategory.UnMatchableChip) {
			slot.InnerChip.Destroy(true, false, true, false, Vector3.zero);
		}
	}
}
