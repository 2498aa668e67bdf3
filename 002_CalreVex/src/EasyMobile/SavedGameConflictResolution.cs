namespace EasyMobile
{
    /// <summary>
    /// Strategies for resolving a conflict between two versions of a saved game.
    /// </summary>
    public enum SavedGameConflictResolutionStrategy
    {
        /// <summary>
        /// UseBase is 0, so an unset or default strategy keeps the base version.
        /// </summary>
        UseBase,
        UseRemote
    }

    /// <summary>
    /// Chooses which version of a conflicting saved game to keep.
    /// </summary>
    public delegate SavedGameConflictResolutionStrategy SavedGameConflictResolver(SavedGame baseVersion, byte[] baseVersionData, SavedGame remoteVersion, byte[] remoteVersionData);
}
