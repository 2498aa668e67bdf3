/*
 * Groups matched board items around a key item and a detected shape, and turns that shape into the
 * special chip the key becomes. Instances are pooled through IPoolable: Reset empties the list in
 * place and clears Key and Shape, so a reused Combine starts blank. The two CompareTo methods
 * order combines so that one with more items sorts first, and among equal counts the higher Shape
 * value sorts first. SetSpecialChip writes the result onto Key.NextItemType and, outside the level
 * bonus, adds counts to the player profile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalreVex;

public class Combine : IComparable<Combine>, IComparable, IPoolable
{
    public List<Item> Items { get; set; }
    public Item Key { get; set; }
    public CombineShape Shape { get; set; }

    /// <summary>
    /// Hashes the list reference, not its contents, so two combines holding equal items in
    /// different lists usually hash differently; a null list gives 0.
    /// </summary>
    public override int GetHashCode()
    {
        return Items?.GetHashCode() ?? 0;
    }

    public Combine(Item _key)
    {
        Key = _key;
        Items = new List<Item>(10);
    }

    public Combine()
    {
        Items = new List<Item>(10);
    }

    public void Reset()
    {
        Items.Clear();
        Key = null;
        Shape = CombineShape.None;
    }

    /// <summary>
    /// Returns 1 when this combine should sort after other. Example: 3 items against 4 gives 1, so
    /// an ascending sort puts the 4-item combine first; with 4 against 4, the one with the larger
    /// Shape comes first, and equal count and Shape give 0.
    /// </summary>
    public int CompareTo(Combine other)
    {
        if (other == null)
        {
            return 1;
        }

        if (this == other)
        {
            return 0;
        }

        if (Items.Count < other.Items.Count)
        {
            return 1;
        }

        if (Items.Count == other.Items.Count)
        {
            if (Shape < other.Shape)
            {
                return 1;
            }
            
            if (Shape == other.Shape)
            {
                return 0;
            }

            return -1;
        }

        return -1;
    }

    public int CompareTo(object obj)
    {
        if (obj == null)
        {
            return 1;
        }

        if (this == obj)
        {
            return 0;
        }

        if (!(obj is Combine))
        {
            throw new ArgumentException("Object must be of type Combine");
        }

        return CompareTo((Combine) obj);
    }

    /// <summary>
    /// Key must be set for the four handled shapes; any other Shape leaves Key untouched and
    /// records nothing.
    /// </summary>
    public void SetSpecialChip()
    {
        switch (Shape)
        {
            case CombineShape.StraightFourHorizontal:
                Key.NextItemType = (byte) ChipType.VerticalLineBreaker;
                if (!Singleton<GameController>.Instance.LevelBonus.IsInBonus)
                {
                    SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineEventsProfile.AddNumberRocketInBattles(1);
                    SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.AddMakeRocket(1);
                }
                break;
            case CombineShape.StraightFourVertical:
                Key.NextItemType = (byte) ChipType.HorizontalLineBreaker;
                if (!Singleton<GameController>.Instance.LevelBonus.IsInBonus)
                {
                    SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.AddMakeRocket(1);
                    SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineEventsProfile.AddNumberRocketInBattles(1);
                }
                break;
            case CombineShape.StraightFive:
                Key.NextItemType = (byte) ChipType.BombSmall;
                if (!Singleton<GameController>.Instance.LevelBonus.IsInBonus)
                {
                    SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.AddlMakeBomb(1);
                    SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineEventsProfile.AddNumberBombInBattles(1);
                }
                break;
            // T shapes pick by size: up to 5 items gives BombSmall, exactly 6 gives DynamiteBox,
            // and 7 or more gives TNTBox; each one still adds one to the bomb battle count.
            case CombineShape.TShape:
                if (Items.Count <= 5)
                {
                    Key.NextItemType = (byte) ChipType.BombSmall;
                    if (!Singleton<GameController>.Instance.LevelBonus.IsInBonus)
                    {
                        SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.AddlMakeBomb(1);
                        SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineEventsProfile.AddNumberBombInBattles(1);
                    }
                }
                else if (Items.Count == 6)
                {
                    Key.NextItemType = (byte) ChipType.DynamiteBox;
                    if (!Singleton<GameController>.Instance.LevelBonus.IsInBonus)
                    {
                        SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.AddDynamite(1);
                        SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineEventsProfile.AddNumberBombInBattles(1);
                    }
                }
                else
                {
                    Key.NextItemType = (byte) ChipType.TNTBox;
                    if (!Singleton<GameController>.Instance.LevelBonus.IsInBonus)
                    {
                        SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.AddTNT(1);
                        SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineEventsProfile.AddNumberBombInBattles(1);
                    }
                }
                break;
        }
    }
    
    /// <summary>
    /// Breaks the slot under the item at index with cause Combine; index must be within Items.
    /// </summary>
    public void CheckBreakBlock(int index, bool isCreateSpecialChip = false, UnityEngine.Vector3 specialChipPos = default)
    {
        Items[index].Slot.BreakLogic.Break(SlotBreakCause.Combine, false, isCreateSpecialChip, specialChipPos);
    }

    /// <summary>
    /// Merges items without duplicates: each candidate is skipped if Items already holds it,
    /// including one added earlier in this same call, so passing [a, b, a] into an empty list
    /// yields [a, b].
    /// </summary>
    public void SetItems(List<Item> countedNodesH)
    {
        for (var i = 0; i < countedNodesH.Count; i++)
        {
            if (!Items.Contains(countedNodesH[i]))
            {
                Items.Add(countedNodesH[i]);
            }
        }
    }
}
