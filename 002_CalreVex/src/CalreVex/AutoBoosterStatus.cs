namespace CalreVex
{
    /// <summary>
    /// Auto booster status sá»­ dá»¥ng Ä‘á»ƒ láº¥y status cá»§a auto booster
    /// </summary>
    public enum AutoBoosterStatus : byte
    {
        /// <summary>
        /// None is 0 and is distinct from NotUse.
        /// </summary>
        None,
        NotUse,
        Used,
    }
}
