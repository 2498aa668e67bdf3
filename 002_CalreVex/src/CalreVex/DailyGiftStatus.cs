namespace CalreVex
{
    /// <summary>
    /// Locked is 0, so a default-initialized gift starts locked.
    /// </summary>
    public enum DailyGiftStatus : byte
    {
        Locked, //Chưa mở khóa
        Unlocked, //Đã mở khóa nhưng chưa nhận
        Received, //Nhận rồi
    }
}
