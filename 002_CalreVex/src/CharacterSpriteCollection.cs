/*
 * Holds a designer-made asset that maps integer keys to character sprites, and Odin serializes the
 * dictionary so it is saved with the asset.
 */
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 0649, 0414


[CreateAssetMenu(fileName = "Character Colectiion", menuName = "CalreVex/Character Colectiion", order = 5)]
public class CharacterSpriteCollection : SerializedScriptableObject
{
  [Header("Character")]
  public Dictionary<int, Sprite> mainCharacterSprite;

  public Sprite GetCharacterSprite()
  {
    return null;
  }
}
