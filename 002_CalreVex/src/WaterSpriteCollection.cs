/*
 * Picks water and honey tile sprites from a string that describes the surrounding tiles, and
 * returns random honey bubble sprites. Water and honey share GetTiledSprite, which tests its
 * string against an ordered chain of 'E'/'W' rules and returns one of 47 array slots. Both arrays
 * therefore need at least 47 sprites, laid out in the same slot order. The first matching rule
 * wins, and slot 46 is the fallback when none matches.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Water Sprite Colectiion",
    menuName = "CalreVex/Water Sprite Colectiion",
    order = 5)]
public class WaterSpriteCollection : ScriptableObject
{
    [SerializeField] private Sprite[] waterSprites;
    [SerializeField] private Sprite[] honeySprites;
    [SerializeField] private Sprite[] honeyBubbleSprites;
    
    /// <summary>
    /// Uses the same rules as GetHoneySprite; only the sprite array differs.
    /// </summary>
    public Sprite GetWaterSprite(string surroundTilesInfo)
    {
        return GetTiledSprite(surroundTilesInfo, waterSprites);
    }

    public Sprite GetHoneySprite(string surroundTilesInfo)
    {
        return GetTiledSprite(surroundTilesInfo, honeySprites);
    }

    /// <summary>
    /// Unity's integer Random.Range excludes the upper bound, so any index is valid; an empty array
    /// makes the indexer throw.
    /// </summary>
    public Sprite GetRandomHoneyBubbleSprite()
    {
        int rand = Random.Range(0, honeyBubbleSprites.Length);
        return honeyBubbleSprites[rand];
    }
    
    /// <summary>
    /// The string needs at least 8 characters, because the rules read indices 0 through 7. A
    /// shorter string can throw IndexOutOfRangeException once a rule reads past its end. Each rule
    /// checks only the positions it names and ignores the rest. Earlier, looser rules therefore
    /// take precedence, so reordering the branches changes results.
    /// </summary>
    private Sprite GetTiledSprite(string surroundTilesInfo, Sprite[] spriteCollection)
    {
        Random.Range(0, 100);
        // Fallback when no rule matches. For example, "WWWWWWWW" fails every rule: the indexed
        // rules each need an 'E' at index 1, 3, 4 or 6, and the exact strings below all contain an
        // 'E'.
        Sprite waterSprite = spriteCollection[46];
        
        // Any string with 'E' at indices 1, 3, 4 and 6 gets slot 0, whatever the other four
        // characters are; "EEEEEEEE" and "WEWEEWEW" both land here.
        if (surroundTilesInfo[1] == 'E' && surroundTilesInfo[3] == 'E' && surroundTilesInfo[4] == 'E' && surroundTilesInfo[6] == 'E')
        {
            waterSprite = spriteCollection[0];
        }
        else if (surroundTilesInfo[1] == 'E' && surroundTilesInfo[3] == 'W' && surroundTilesInfo[4] == 'E' && surroundTilesInfo[5] == 'W' && surroundTilesInfo[6] == 'W')
        {
            waterSprite = spriteCollection[1];
        }
        else if (surroundTilesInfo[1] == 'E' && surroundTilesInfo[3] == 'W' && surroundTilesInfo[4] == 'E' && surroundTilesInfo[5] == 'E' && surroundTilesInfo[6] == 'W')
        {
            waterSprite = spriteCollection[2];
        }
        else if (surroundTilesInfo[0] == 'W' && surroundTilesInfo[1] == 'W' && surroundTilesInfo[3] == 'W' && surroundTilesInfo[4] == 'E' && surroundTilesInfo[5] == 'W' && surroundTilesInfo[6] == 'W')
        {
            waterSprite = spriteCollection[3];
        }
        else if (surroundTilesInfo[0] == 'W' && surroundTilesInfo[1] == 'W' && surroundTilesInfo[3] == 'W' && surroundTilesInfo[4] == 'E' && surroundTilesInfo[6] == 'E')
        {
            waterSprite = spriteCollection[4];
        }
        else if (surroundTilesInfo[0] == 'E' && surroundTilesInfo[1] == 'W' && surroundTilesInfo[3] == 'W' && surroundTilesInfo[4] == 'E' && surroundTilesInfo[6] == 'E')
        {
            waterSprite = spriteCollection[5];
        }
        else if (surroundTilesInfo[0] == 'E' && surroundTilesInfo[1] == 'W' && surroundTilesInfo[3] == 'W' && surroundTilesInfo[4] == 'E' && surroundTilesInfo[5] == 'W' && surroundTilesInfo[6] == 'W')
        {
            waterSprite = spriteCollection[6];
        }
        else if (surroundTilesInfo[1] == 'E' && surroundTilesInfo[3] == 'W' && surroundTilesInfo[4] == 'W' && surroundTilesInfo[5] == 'W' && surroundTilesInfo[6] == 'W' && surroundTilesInfo[7] == 'W')
        {
            waterSprite = spriteCollection[7];
        }
        else if (surroundTilesInfo[1] == 'E' && surroundTilesInfo[3] == 'W' && surroundTilesInfo[4] == 'W' && surroundTilesInfo[6] == 'W' && surroundTilesInfo[5] == 'E' && surroundTilesInfo[7] == 'W')
        {
            waterSprite = spriteCollection[8];
        }
        else if (surroundTilesInfo[1] == 'E' && surroundTilesInfo[3] == 'W' && surroundTilesInfo[4] == 'W' && surroundTilesInfo[5] == 'W' && surroundTilesInfo[6] == 'W' && surroundTilesInfo[7] == 'E')
        {
            waterSprite = spriteCollection[9];
        }
        else if (surroundTilesInfo[1] == 'E' && surroundTilesInfo[3] == 'W' && surroundTilesInfo[4] == 'W' && surroundTilesInfo[5] == 'E' && surroundTilesInfo[6] == 'W' && surroundTilesInfo[7] == 'E')
        {
            waterSprite = spriteCollection[10];
        }
        else if (surroundTilesInfo[0] == 'E' && surroundTilesInfo[1] == 'W' && surroundTilesInfo[2] == 'W' && surroundTilesInfo[3] == 'W' && surroundTilesInfo[4] == 'W' && surroundTilesInfo[6] == 'E')
        {
            waterSprite = spriteCollection[11];
        }
        else if (surroundTilesInfo[0] == 'W' && surroundTilesInfo[1] == 'W' && surroundTilesInfo[2] == 'W' && surroundTilesInfo[3] == 'W' && surroundTilesInfo[4] == 'W' && surroundTilesInfo[6] == 'E')
        {
            waterSprite = spriteCollection[12];
        }
        else if (surroundTilesInfo[0] == 'W' && surroundTilesInfo[1] == 'W' && surroundTilesInfo[2] == 'E' && surroundTilesInfo[3] == 'W' && surroundTilesInfo[4] == 'W' && surroundTilesInfo[6] == 'E')
        {
            waterSprite = spriteCollection[13];
        }
        else if (surroundTilesInfo[0] == 'W' && surroundTilesInfo[1] == 'W' && surroundTilesInfo[3] == 'W' && surroundTilesInfo[4] == 'E' && surroundTilesInfo[5] == 'E' && surroundTilesInfo[6] == 'W')
        {
            waterSprite = spriteCollection[14];
        }
        else if (surroundTilesInfo[0] == 'E' && surroundTilesInfo[1] == 'W' && surroundTilesInfo[2] == 'E' && surroundTilesInfo[3] == 'W' && surroundTilesInfo[4] == 'W' && surroundTilesInfo[6] == 'E')
        {
            waterSprite = spriteCollection[15];
        }
        else if (surroundTilesInfo[0] == 'E' && surroundTilesInfo[1] == 'W' && surroundTilesInfo[3] == 'W' && surroundTilesInfo[4] == 'E' && surroundTilesInfo[5] == 'E' && surroundTilesInfo[6] == 'W')
        {
            waterSprite = spriteCollection[16];
        }
        else if (surroundTilesInfo[1] == 'E' && surroundTilesInfo[3] == 'E' && surroundTilesInfo[4] == 'W' && surroundTilesInfo[6] == 'W' && surroundTilesInfo[7] == 'W')
        {
            waterSprite = spriteCollection[17];
        }
        else if (surroundTilesInfo[1] == 'E' && surroundTilesInfo[3] == 'E' && surroundTilesInfo[4] == 'W' && surroundTilesInfo[6] == 'W' && surroundTilesInfo[7] == 'E')
        {
            waterSprite = spriteCollection[18];
        }
        else if (surroundTilesInfo[1] == 'W' && surroundTilesInfo[2] == 'W' && surroundTilesInfo[4] == 'W' && surroundTilesInfo[3] == 'E' && surroundTilesInfo[6] == 'W' && surroundTilesInfo[7] == 'W')
        {
            waterSprite = spriteCollection[19];
        }
        else if (surroundTilesInfo[1] == 'W' && surroundTilesInfo[2] == 'W' && surroundTilesInfo[3] == 'E' && surroundTilesInfo[4] == 'W' && surroundTilesInfo[6] == 'W' && surroundTilesInfo[7] == 'E')
        {
            waterSprite = spriteCollection[20];
        }
        else if (surroundTilesInfo[1] == 'W' && surroundTilesInfo[2] == 'E' && surroundTilesInfo[3] == 'E' && surroundTilesInfo[4] == 'W' && surroundTilesInfo[6] == 'W' && surroundTilesInfo[7] == 'W')
        {
            waterSprite = spriteCollection[21];
        }
        else if (surroundTilesInfo[1] == 'W' && surroundTilesInfo[2] == 'E' && surroundTilesInfo[3] == 'E' && surroundTilesInfo[4] == 'W' && surroundTilesInfo[6] == 'W' && surroundTilesInfo[7] == 'E')
        {
            waterSprite = spriteCollection[22];
        }
        else if (surroundTilesInfo[1] == 'W' && surroundTilesInfo[2] == 'W' && surroundTilesInfo[3] == 'E' && surroundTilesInfo[4] == 'W' && surroundTilesInfo[6] == 'E')
        {
            waterSprite = spriteCollection[23];
        }
        else if (surroundTilesInfo[1] == 'W' && surroundTilesInfo[2] == 'E' && surroundTilesInfo[3] == 'E' && surroundTilesInfo[4] == 'W' && surroundTilesInfo[6] == 'E')
        {
            waterSprite = spriteCollection[24];
        }
        else if (surroundTilesInfo[1] == 'W' && surroundTilesInfo[3] == 'E' && surroundTilesInfo[4] == 'E' && surroundTilesInfo[6] == 'E')
        {
            waterSprite = spriteCollection[25];
        }
        else if (surroundTilesInfo[1] == 'E' && surroundTilesInfo[3] == 'E' && surroundTilesInfo[4] == 'E' && surroundTilesInfo[6] == 'W')
        {
            waterSprite = spriteCollection[26];
        }
        else if (surroundTilesInfo[1] == 'W' && surroundTilesInfo[3] == 'E' && surroundTilesInfo[4] == 'E' && surroundTilesInfo[6] == 'W')
        {
            waterSprite = spriteCollection[27];
        }
        else if (surroundTilesInfo[1] == 'E' && surroundTilesInfo[4] == 'W' && surroundTilesInfo[3] == 'W' && surroundTilesInfo[6] == 'E')
        {
            waterSprite = spriteCollection[28];
        }
        else if (surroundTilesInfo[1] == 'E' && surroundTilesInfo[3] == 'E' && surroundTilesInfo[6] == 'E' && surroundTilesInfo[4] == 'W')
        {
            waterSprite = spriteCollection[29];
        }
        else if (surroundTilesInfo[1] == 'E' && surroundTilesInfo[3] == 'W' && surroundTilesInfo[4] == 'E' && surroundTilesInfo[6] == 'E')
        {
            waterSprite = spriteCollection[30];
        }
        else if (surroundTilesInfo == "EWWWWEWW")
        {
            waterSprite = spriteCollection[31];
        }
        else if (surroundTilesInfo == "EWEWWWWE")
        {
            waterSprite = spriteCollection[32];
        }
        else if (surroundTilesInfo == "EWEWWWWW")
        {
            waterSprite = spriteCollection[33];
        }
        else if (surroundTilesInfo == "WWWWWEWW")
        {
            waterSprite = spriteCollection[34];
        }
        else if (surroundTilesInfo == "WWEWWWWE")
        {
            waterSprite = spriteCollection[35];
        }
        else if (surroundTilesInfo == "WWWWWWWE")
        {
            waterSprite = spriteCollection[36];
        }
        else if (surroundTilesInfo == "EWWWWWWW")
        {
            waterSprite = spriteCollection[37];
        }
        else if (surroundTilesInfo == "WWEWWWWW")
        {
            waterSprite = spriteCollection[38];
        }
        else if (surroundTilesInfo == "EWWWWWWE")
        {
            waterSprite = spriteCollection[39];
        }
        else if (surroundTilesInfo == "EWWWWEWE")
        {
            waterSprite = spriteCollection[40];
        }
        else if (surroundTilesInfo == "WWWWWEWE")
        {
            waterSprite = spriteCollection[41];
        }
        else if (surroundTilesInfo == "WWEWWEWW")
        {
            waterSprite = spriteCollection[42];
        }
        else if (surroundTilesInfo == "EWEWWEWW")
        {
            waterSprite = spriteCollection[43];
        }
        else if (surroundTilesInfo == "WWEWWEWE")
        {
            waterSprite = spriteCollection[44];
        }
        else if (surroundTilesInfo == "EWEWWEWE")
        {
            waterSprite = spriteCollection[45];
        }
        
        return waterSprite;
    }
}
