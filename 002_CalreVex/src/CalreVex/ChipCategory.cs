namespace CalreVex
{
    ///<summary>
    /// SimpleChip nhÃ³m normal chip
    /// SpeicialChip nhÃ³m chip cÃ³ effect
    /// Topping nhÃ³m Ä‘á»“ trÃªn chip
    ///</summary>
    public enum ChipCategory : byte
    {
        /// <summary>
        /// These values drive the ChipCategoryMask shifts; UnMatchableChip (5) has no mask bit.
        /// </summary>
        None,
        SimpleChip,
        SpeicialChip,
        Topping,
        Enemy,
		UnMatchableChip,
    }
}
