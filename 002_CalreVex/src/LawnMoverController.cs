/*
 * Groups lawn movers by a color byte. For a given color it picks the first mover in the list whose
 * CurBreakTime is above zero, so the order set by SortLawnMoverDict, using the movers' own
 * comparison, decides which one is targeted. Every constructor recreates the static ready list.
 */
using System.Collections.Generic;

public class LawnMoverController
{
    GameController levelController;

    public Dictionary<byte, List<LawnMover>> LawnMoverDict { get; set; }

    public static List<LawnMover> ReadyActivateLawnMoverList { get; set; }

    public LawnMoverController(GameController _levelController)
    {
        levelController = _levelController;
        LawnMoverDict = new Dictionary<byte, List<LawnMover>>(6);
        ReadyActivateLawnMoverList = new List<LawnMover>(5);
    }

    public void SortLawnMoverDict() {
        if (LawnMoverDict.Count <= 0)
            return;

        foreach (var item in LawnMoverDict) {
            item.Value.Sort();
        }
    }

    public LawnMover GetLawnMoverTarget(byte color) {
        if(!LawnMoverDict.ContainsKey(color))
            return null;

        if (LawnMoverDict[color].Count <= 0)
            return null;


        for (int i = 0; i < LawnMoverDict[color].Count; i++)
        {
            if (LawnMoverDict[color][i].CurBreakTime > 0)
            {
                return LawnMoverDict[color][i];
            }
        }
        return null;
    }
}
