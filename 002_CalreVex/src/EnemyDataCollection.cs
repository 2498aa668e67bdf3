/*
 * Stores enemy settings as an asset keyed by chip type, together with two shared damage amounts.
 * GetEnemyData turns a raw byte into a ChipType and looks up the template for it. EnemyData's copy
 * constructor builds a separate instance from a template. Every field is a value type, so changing
 * the copy leaves the shared asset entry as it was.
 */
using CalreVex;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 0649, 0414

[CreateAssetMenu(fileName = "Enemy Configuration", menuName = "CalreVex/Enemy Configuration", order = 4)]
public class EnemyDataCollection : SerializedScriptableObject
{
  public Dictionary<ChipType, EnemyData> enemyDataList;
  public int normalDamage;
  public int specialItemDamage;
  /// <summary>
  /// The byte is cast straight to ChipType, so it accepts any value from 0 to 255. A value with no
  /// dictionary entry returns null, so callers must check for null.
  /// </summary>
  public EnemyData GetEnemyData(byte enemyType)
  {
    if (enemyDataList.TryGetValue((ChipType)enemyType, out var enemyData))
    {
      return enemyData;
    }

    return null;
  }
}

[Serializable]
public class EnemyData
{
  public int hp;
  public bool attackedByNeighbor;
  public bool attackedBySpecialElement;
  public bool isStunnedByAttack;
  public int stunnedTurn;
  public int rewardPoint;

  public EnemyData(EnemyData baseEnemyData)
  {
    this.hp = baseEnemyData.hp;
    this.attackedByNeighbor = baseEnemyData.attackedByNeighbor;
    this.attackedBySpecialElement = baseEnemyData.attackedBySpecialElement;
    this.isStunnedByAttack = baseEnemyData.isStunnedByAttack;
    this.stunnedTurn = baseEnemyData.stunnedTurn;
    this.rewardPoint = baseEnemyData.rewardPoint;
  }

  /// <summary>
  /// enemyType is accepted but never stored. stunnedTurn arrives as a byte, so it is limited to 0
  /// to 255 before it is widened into the int field.
  /// </summary>
  public EnemyData(ChipType enemyType, int hp, bool attackedByNeighbor, bool attackedBySpecialElement, bool isStunnedByAttack, byte stunnedTurn, int rewardPoint)
  {
    this.hp = hp;
    this.attackedByNeighbor = attackedByNeighbor;
    this.attackedBySpecialElement = attackedBySpecialElement;
    this.isStunnedByAttack = isStunnedByAttack;
    this.stunnedTurn = stunnedTurn;
    this.rewardPoint = rewardPoint;
  }
}
