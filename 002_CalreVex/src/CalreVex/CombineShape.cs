namespace CalreVex
{
    ///<summary>
    ///CÃ¡c loáº¡i hÃ¬nh dáº¡ng combine
    ///</summary>
    public enum CombineShape : byte
    {
        /// <summary>
        /// None is 0, the default when there is no combine.
        /// </summary>
        None,
        StraightFourHorizontal,
        StraightFourVertical,
        StraightFive,
        TShape,
    }
}
