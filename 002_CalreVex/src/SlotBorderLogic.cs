/*
 * Draws the outline of one slot's edges, one public method per side. When the slot has no normal
 * neighbor on that side, the method activates that side's renderer in slot.Borders. It then picks
 * a sprite from GameManager's borderSprites, based on which neighbors sit at the two ends of that
 * edge. When the neighbor is present nothing is changed, so a border shown earlier stays shown.
 * Each method writes a different Borders entry, so the call order does not matter.
 */
using CalreVex;
using UnityEngine;

public class SlotBorderLogic {
	/// <summary>
	/// Slot whose neighbor queries decide every border and sprite set here.
	/// </summary>
	Slot slot;

	public SlotBorderLogic(Slot slot) {
		this.slot = slot;
	}

	/// <summary>
	/// Sets Borders[2], the left edge, from a 3x3 table. The outer test checks the top end
	/// (top-left diagonal first, else top) and the inner test checks the bottom end (bottom-left
	/// diagonal first, else bottom), so a diagonal always wins over the straight neighbor. Example:
	/// no top-left, a top neighbor, no bottom-left and a bottom neighbor give index 0.
	/// </summary>
	public void SetLeftBorder() {
		if (slot.LeftNormalNeighbor() == null) {
			slot.Borders[2].gameObject.SetActive(true);

			// All four sides use this same index table, so an index stands for the same end
			// combination on every edge: diagonal/diagonal 4, diagonal/straight 8, diagonal/none
			// 6, straight first 7/0/2, nothing first 5/1/3.
			if (slot.TopLeftNormalNeighbor() != null) {
				if (slot.BottomLeftNormalNeighbor() != null) {
					slot.Borders[2].sprite = GameManager.Instance.SpriteCollection.borderSprites[4];
				} else if (slot.BottomNormalNeighbor() != null) {
					slot.Borders[2].sprite = GameManager.Instance.SpriteCollection.borderSprites[8];
				} else {
					slot.Borders[2].sprite = GameManager.Instance.SpriteCollection.borderSprites[6];
				}
			} else if (slot.TopNormalNeighbor() != null) {
				if (slot.BottomLeftNormalNeighbor() != null) {
					slot.Borders[2].sprite = GameManager.Instance.SpriteCollection.borderSprites[7];
				} else if (slot.BottomNormalNeighbor() != null) {
					slot.Borders[2].sprite = GameManager.Instance.SpriteCollection.borderSprites[0];
				} else {
					slot.Borders[2].sprite = GameManager.Instance.SpriteCollection.borderSprites[2];
				}
			} else {
				if (slot.BottomLeftNormalNeighbor() != null) {
					slot.Borders[2].sprite = GameManager.Instance.SpriteCollection.borderSprites[5];
				} else if (slot.BottomNormalNeighbor() != null) {
					slot.Borders[2].sprite = GameManager.Instance.SpriteCollection.borderSprites[1];
				} else {
					slot.Borders[2].sprite = GameManager.Instance.SpriteCollection.borderSprites[3];
				}
			}
		}
	}

	/// <summary>
	/// Sets Borders[3], the right edge, with the ends swapped: the outer test checks the bottom end
	/// (bottom-right, then bottom) and the inner test the top end (top-right, then top).
	/// </summary>
	public void SetRightBorder() {
		if (slot.RightNormalNeighbor() == null) {
			slot.Borders[3].gameObject.SetActive(true);

			if (slot.BottomRightNormalNeighbor() != null) {
				if (slot.TopRightNormalNeighbor() != null) {
					slot.Borders[3].sprite = GameManager.Instance.SpriteCollection.borderSprites[4];
				} else if (slot.TopNormalNeighbor() != null) {
					slot.Borders[3].sprite = GameManager.Instance.SpriteCollection.borderSprites[8];
				} else {
					slot.Borders[3].sprite = GameManager.Instance.SpriteCollection.borderSprites[6];
				}
			} else if (slot.BottomNormalNeighbor() != null) {
				if (slot.TopRightNormalNeighbor() != null) {
					slot.Borders[3].sprite = GameManager.Instance.SpriteCollection.borderSprites[7];
				} else if (slot.TopNormalNeighbor() != null) {
					slot.Borders[3].sprite = GameManager.Instance.SpriteCollection.borderSprites[0];
				} else {
					slot.Borders[3].sprite = GameManager.Instance.SpriteCollection.borderSprites[2];
				}
			} else {
				if (slot.TopRightNormalNeighbor() != null) {
					slot.Borders[3].sprite = GameManager.Instance.SpriteCollection.borderSprites[5];
				} else if (slot.TopNormalNeighbor() != null) {
					slot.Borders[3].sprite = GameManager.Instance.SpriteCollection.borderSprites[1];
				} else {
					slot.Borders[3].sprite = GameManager.Instance.SpriteCollection.borderSprites[3];
				}
			}
		}
	}

	/// <summary>
	/// Sets Borders[0], the top edge; the outer test checks the right end (top-right, then right)
	/// and the inner test the left end (top-left, then left).
	/// </summary>
	public void SetTopBorder() {
		if (slot.TopNormalNeighbor() == null) {
			// The top border's BoxCollider2D is switched off for every slot that is not an item
			// generator; for generators it is left unchanged.
			if (!slot.IsItemGenerator) {
				slot.Borders[0].GetComponent<BoxCollider2D>().enabled = false;
			}

			slot.Borders[0].gameObject.SetActive(true);

			if (slot.TopRightNormalNeighbor() != null) {
				if (slot.TopLeftNormalNeighbor() != null) {
					slot.Borders[0].sprite = GameManager.Instance.SpriteCollection.borderSprites[4];
				} else if (slot.LeftNormalNeighbor() != null) {
					slot.Borders[0].sprite = GameManager.Instance.SpriteCollection.borderSprites[8];
				} else {
					slot.Borders[0].sprite = GameManager.Instance.SpriteCollection.borderSprites[6];
				}
			} else if (slot.RightNormalNeighbor() != null) {
				if (slot.TopLeftNormalNeighbor() != null) {
					slot.Borders[0].sprite = GameManager.Instance.SpriteCollection.borderSprites[7];
				} else if (slot.LeftNormalNeighbor() != null) {
					slot.Borders[0].sprite = GameManager.Instance.SpriteCollection.borderSprites[0];
				} else {
					slot.Borders[0].sprite = GameManager.Instance.SpriteCollection.borderSprites[2];
				}
			} else {
				if (slot.TopLeftNormalNeighbor() != null) {
					slot.Borders[0].sprite = GameManager.Instance.SpriteCollection.borderSprites[5];
				} else if (slot.LeftNormalNeighbor() != null) {
					slot.Borders[0].sprite = GameManager.Instance.SpriteCollection.borderSprites[1];
				} else {
					slot.Borders[0].sprite = GameManager.Instance.SpriteCollection.borderSprites[3];
				}
			}
		}
	}

	/// <summary>
	/// Sets Borders[1], the bottom edge; the outer test checks the left end (bottom-left, then
	/// left), the inner test the right end. Example: nothing at the left end and only a right
	/// neighbor give index 1.
	/// </summary>
	public void SetBottomBorder() {
		if (slot.BottomNormalNeighbor() == null) {
			slot.Borders[1].gameObject.SetActive(true);

			if (slot.BottomLeftNormalNeighbor() != null) {
				if (slot.BottomRightNormalNeighbor() != null) {
					slot.Borders[1].sprite = GameManager.Instance.SpriteCollection.borderSprites[4];
				} else if (slot.RightNormalNeighbor() != null) {
					slot.Borders[1].sprite = GameManager.Instance.SpriteCollection.borderSprites[8];
				} else {
					slot.Borders[1].sprite = GameManager.Instance.SpriteCollection.borderSprites[6];
				}
			} else if (slot.LeftNormalNeighbor() != null) {
				if (slot.BottomRightNormalNeighbor() != null) {
					slot.Borders[1].sprite = GameManager.Instance.SpriteCollection.borderSprites[7];
				} else if (slot.RightNormalNeighbor() != null) {
					slot.Borders[1].sprite = GameManager.Instance.SpriteCollection.borderSprites[0];
				} else {
					slot.Borders[1].sprite = GameManager.Instance.SpriteCollection.borderSprites[2];
				}
			} else {
				if (slot.BottomRightNormalNeighbor() != null) {
					slot.Borders[1].sprite = GameManager.Instance.SpriteCollection.borderSprites[5];
				} else if (slot.RightNormalNeighbor() != null) {
					slot.Borders[1].sprite = GameManager.Instance.SpriteCollection.borderSprites[1];
				} else {
					slot.Borders[1].sprite = GameManager.Instance.SpriteCollection.borderSprites[3];
				}
			}
		}
	}
}
