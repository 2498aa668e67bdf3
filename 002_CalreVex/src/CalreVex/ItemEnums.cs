namespace CalreVex
{
    /// <summary>
    /// Item layer bytes passed to Item.SetInfo and as target types. Ground is the layer and target
    /// type of blocks (ItemLayer.Block, TargetType.BlockClearance); the top layers do not occur
    /// on this board.
    /// </summary>
    public static class ItemLayerType
    {
        public const byte Ground = 2;
        public const byte TopLayer = 16;
        public const byte TopLayer_Pointer = 17;
        public const byte TopLayer_RedFrame = 18;
        public const byte MessengerBird = 19;
    }

    /// <summary>
    /// Item type ids: the special chips (ChipType values), the gummy machine (BlockType) and the
    /// dollar shop item (ShopItemType).
    /// </summary>
    public enum ItemType
    {
        None = 0,
        Dollar = 1,
        RocketHorizontal = 7,
        RowSweep = 7,
        Plane = 8,
        RedAlertChip = 9,
        BoomChip = 20,
        GummyMachine2 = 20,
        RocketVertical = 21,
        ColumnSweep = 21,
        RainbowChip = 22
    }

    /// <summary>
    /// Source item of a SourceDestroy target.
    /// </summary>
    public enum SourceType : byte
    {
        MetalBox = (byte)BlockType.MetalBox
    }

    /// <summary>
    /// Value recorded per match in the owned power-up history: 1 when a power-up was used.
    /// </summary>
    public enum User_Test_Method
    {
        Item1 = 0,
        Item2 = 1
    }
}
