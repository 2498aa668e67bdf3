using System;
#if UNITY_EDITOR
using UnityEditor;
#endif

using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

public enum AssetBundleEnvironment
{
    Localhost,
    Development,
    Production
}
