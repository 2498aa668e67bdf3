/// <summary>
/// Saved state of one room slot and the id of the item placed in it (0 when empty).
/// </summary>
public class PlayerDecorSlot
{
    public CalreVex.DecorSlotState State { get; set; }
    public int CurItemId { get; set; }

    public PlayerDecorSlot(CalreVex.DecorSlotState state, int curItemId)
    {
        State = state;
        CurItemId = curItemId;
    }
}
