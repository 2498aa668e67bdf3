// Stand-in for Anti-Cheat Toolkit's CodeStage.AntiCheat.Storage namespace: the game only imports it; ObscuredPrefs is in ObscuredTypes.
namespace CodeStage.AntiCheat.Storage
{
    internal static class StorageNamespace { }
}
