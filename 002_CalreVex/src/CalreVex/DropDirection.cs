namespace CalreVex
{
    ///<summary>
    ///Direction chip traval with
    ///</summary>
    ///<remarks>Enum to object, value = index, size = 3, padding = '0'</remarks>
    public enum DropDirection : byte
    {
        /// <summary>
        /// There is no Top member; None is 0.
        /// </summary>
        None,
        Bottom,
        Left,
        Right,
    }
}
