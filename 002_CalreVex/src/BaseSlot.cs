/*
 * Holds the grid position and per-cell flags of one board cell, and answers geometric questions
 * about it: same row or column, 4-way or 8-way adjacency, and which neighbour lies in each
 * direction. Neighbour lookups go through GameController.Instance.GetSlot, with the column passed
 * first. Row grows upward, so Top is Row + 1 and Bottom is Row - 1. Each concrete slot type
 * implements the abstract members, which cover contents, walls, teleports, expansion and landing
 * checks, and fading.
 */
using UnityEngine;

public abstract class BaseSlot : MonoBehaviour
{
    [SerializeField]
    protected SpriteRenderer _renderer;

    public int Row { get; set; }
    public int Col { get; set; }
    public bool IsPassable { get; set; }
    public bool HasWater { get; set; }
    public CalreVex.SlotType SlotType { get; set; }
    public bool IsItemGenerator { get; set; }
    public bool IsInConveyor { get; set; }
    public Chip TempChip { get; set; }
    public BaseSlot PreviousSlot { get; set; }

    /// <summary>
    /// Swaps the cell's sprite and lowers its sorting order by one. The decrement is relative, so
    /// each further call pushes the sprite one more step back.
    /// </summary>
    public void SetBackground(Sprite background)
    {
        _renderer.sprite = background;
        _renderer.sortingOrder -= 1;
    }

    public bool IsInSameRowOrSameColumn(Slot other)
    {
        return Row == other.Row || Col == other.Col;
    }

    /// <summary>
    /// check Row != same row hay Col != same col (check trái phải trên dưới của 1 slot
    /// </summary>
    public bool IsNeighborhood(BaseSlot other, bool check8Dir = false)
    {
        // With check8Dir, any slot within one row and one column counts, including this slot
        // itself, since both differences are 0. Otherwise exactly one orthogonal step is required,
        // which rejects diagonals and the slot itself. For example, (col 2, row 3) against (col 3,
        // row 4) is true only in 8-way mode.
        if (check8Dir)
        {
            return System.Math.Abs(other.Col - Col) <= 1 && System.Math.Abs(other.Row - Row) <= 1;
        }
        else
            return other.Row == Row && (System.Math.Abs(other.Col - Col) == 1)
                || other.Col == Col && (System.Math.Abs(other.Row - Row) == 1);
    }

    public BaseSlot LeftNeighbor()
    {
        return GameController.Instance.GetSlot(Col - 1, Row);
    }

    public BaseSlot RightNeighbor()
    {
        return GameController.Instance.GetSlot(Col + 1, Row);
    }

    public BaseSlot TopNeighbor()
    {
        return GameController.Instance.GetSlot(Col, Row + 1);
    }

    /// <summary>
    /// Lấy ra slot chéo trên bên trái
    /// </summary>
    public BaseSlot TopLeftNeighbor()
    {
        return GameController.Instance.GetSlot(Col - 1, Row + 1);
    }
    public BaseSlot TopRightNeighbor()
    {
        return GameController.Instance.GetSlot(Col + 1, Row + 1);
    }

    public BaseSlot BottomNeighbor()
    {
        return GameController.Instance.GetSlot(Col, Row - 1);
    }
    public BaseSlot BottomLeftNeighbor()
    {
        return GameController.Instance.GetSlot(Col - 1, Row - 1);
    }
    public BaseSlot BottomRightNeighbor()
    {
        return GameController.Instance.GetSlot(Col + 1, Row - 1);
    }

    public abstract void Init();
    public abstract bool CanGoThrough();
    public abstract bool IsSeparateByWall(Slot other);
    public abstract bool IsContainMovableChip();
    public abstract bool IsContainMatchableChip();
    public abstract bool IsContainSameChipType(BaseSlot other);
    public abstract bool CanContainChip(CalreVex.ChipCategory chipCat);
    public abstract bool IsContainSwapableChip();
    public abstract bool IsContainSelectableChip();
    public abstract bool IsBlockCanContainEnemy();
    public abstract bool HasWall(CalreVex.WallType bottom);
    public abstract CalreVex.TeleportType GetTeleportType();
    public abstract bool IsOutTeleportOf(BaseSlot curPoint);
    public abstract bool IsAvaiableForExpandableBlock();
    public abstract bool IsAvaiableForExpandableGround();
    public abstract bool IsAvaiableForLanding();
    public abstract void Disappear(float disappearTime = 0.3f);
}
