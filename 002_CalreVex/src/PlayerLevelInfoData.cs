/*
 * Lists player levels with required experience and int-long reward pairs.
 * ClassifiedPlayerLevelInfoData reads these rows to group decor items by level.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaRa.Utils;

    [System.Serializable]
    public class PlayerLevelInfo
    {
        public int Level;
        public int RequiredExp;
        public List<PairIntLong> Rewards;
    }

    public class PlayerLevelInfoData : ScriptableObject
    {
        public List<PlayerLevelInfo> playerLevelInfos = new List<PlayerLevelInfo>();
    }
