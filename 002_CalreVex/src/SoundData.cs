/*
 * Maps each SoundType to an AudioClip assigned in the Inspector. GetSound returns that clip, or
 * logs an error and returns null when the type has no entry, so callers must cope with null.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(
    fileName = "SoundData",
    menuName = "CalreVex/Sound Data",
    order = 3)]
public class SoundData : SerializedScriptableObject
{
    [SerializeField] private Dictionary<SoundType, AudioClip> soundCollection;

    public AudioClip GetSound(SoundType soundType)
    {
        if (soundCollection.ContainsKey(soundType))
        {
            return soundCollection[soundType];
        }
        
        Debug.LogError("SoundCollection does not have " + soundType);
        return null;
    }
}
