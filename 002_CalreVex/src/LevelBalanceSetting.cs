using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using Xml2CSharp;

/// <summary>
/// Odin-serialized asset that stores level balance entries under string keys, along with a levels
/// version string and beta and maximum level numbers. Each member is an auto-property, which
/// Unity's own serializer skips, so the OdinSerialize attributes are what make them persist.
/// </summary>
public class LevelBalanceSetting : SerializedScriptableObject
{
    [Sirenix.Serialization.OdinSerialize]
    public Dictionary<string, LevelBalance> LevelBalanceDict { get; set; }

    [Sirenix.Serialization.OdinSerialize]
    public string Levels_version {
        get;
        set;
    }
    [Sirenix.Serialization.OdinSerialize]
    public int MaxBetaLevel { get; set; }

    [Sirenix.Serialization.OdinSerialize]
    public int MaxLevel {
        get;
        set;
    }

    public bool CompareLevelBalanceSettingData()
    {
        return false;
    }
}
