/*
 * Tracks honey and ivy blocks and grows each kind at the end of a turn unless a block of that kind
 * was broken during the turn. CheckExpandableChips runs the honey step and then the ivy step, one
 * after the other, as coroutines on the GameController. Honey grows at most one block per turn,
 * while ivy gets up to two actions, expanding first and leveling up with any budget left. The
 * lists are created lazily by the CheckInit methods.
 */
using System.Collections;
using System.Collections.Generic;
using ValtaRa.Extensions;
using UnityEngine;
using CalreVex;

public class ExpandableBlockController
{
    GameController levelController;
    public List<IvyGround> IvyBlocks { get; set; }
    int ivyExpandPerTurnCount;

    public int BrokenIvyPerTurn { get; set; }

    public List<ExpandableBlock> HoneyBlocks { get; set; }

    public int BrokenHoneyBlockPerTurn { get; set; }

    /// <summary>
    /// This initializer reads GameController.Instance when the object is created, so an instance
    /// must exist before this controller is built.
    /// </summary>
    WaitForSeconds waitforHoneyExpanding = new WaitForSeconds(GameController.Instance.Match3Config.HoneyExpandTime);

    public ExpandableBlockController(GameController levelController)
    {
        this.levelController = levelController;
    }

    public void ResetBlockBreakPerTurnCount()
    {
        // An empty honey list sets the broken count to 1, which blocks honey growth. A null list
        // gives 0, but CheckExpandHoney returns early on null anyway.
        if (HoneyBlocks != null && HoneyBlocks.Count == 0)
        {
            BrokenHoneyBlockPerTurn = 1;
        } else
        {
            BrokenHoneyBlockPerTurn = 0;
        }
       
        BrokenIvyPerTurn = 0;
    }

    public void CheckInitIvy()
    {
        if (IvyBlocks == null)
        {
            IvyBlocks = new List<IvyGround>(20);
        }
    }

    public void CheckInitHoney()
    {
        if (HoneyBlocks == null)
        {
            HoneyBlocks = new List<ExpandableBlock>(20);
            // Starting at 1 blocks honey growth until the next reset sets the count to 0 for a
            // non-empty list.
            BrokenHoneyBlockPerTurn = 1;
        }
    }

    public IEnumerator CheckExpandableChips()
    {

        // Yielding on StartCoroutine waits for the honey step to finish before the ivy step
        // starts.
        yield return levelController.StartCoroutine(CheckExpandHoney());
        yield return levelController.StartCoroutine(CheckExpandIvy());
    }

    IEnumerator CheckExpandHoney()
    {
        bool anyExpanded = false;

        if (HoneyBlocks == null || HoneyBlocks.Count <= 0 || BrokenHoneyBlockPerTurn > 0)
        {
            yield break;
        }

        if (BrokenHoneyBlockPerTurn <= 0)
        {
            // The list is shuffled so a random block tries first, and the loop stops at the first
            // success.
            HoneyBlocks.Shuffle();
            for (int i = 0; i < HoneyBlocks.Count; i++)
            {
                if (HoneyBlocks[i].CheckExpand())
                {
                    anyExpanded = true;
                    break;
                }
            }

            if (anyExpanded)
            {
               // After a growth, all honey sprites are refreshed and then the step waits
               // HoneyExpandTime.
               SetHoneySprite();
               yield return waitforHoneyExpanding;
            }
        }

    }

    IEnumerator CheckExpandIvy()
    {
        if (IvyBlocks == null || IvyBlocks.Count <= 0 || BrokenIvyPerTurn > 0)
        {
            yield break;
        }

        if (BrokenIvyPerTurn <= 0)
        {
            IvyBlocks.Shuffle();
            // Ivy gets a budget of two growth actions per turn.
            ivyExpandPerTurnCount = 2;

            for (int j = 0; j < IvyBlocks.Count; j++)
            {
                if (IvyBlocks[j].CheckExpand())
                {
                    ivyExpandPerTurnCount--;
                }

                if (ivyExpandPerTurnCount <= 0)
                {
                    break;
                }
            }

            // Any leftover budget goes to LevelUp. For example, one expansion leaves a budget of
            // 1, so the first successful LevelUp ends the loop.
            if (ivyExpandPerTurnCount > 0)
            {
                for (int i = 0; i < IvyBlocks.Count; i++)
                {
                    if (IvyBlocks[i].LevelUp())
                    {
                        ivyExpandPerTurnCount--;       
                    }

                    if (ivyExpandPerTurnCount <= 0)
                    {
                        break;
                    }
                }
            }

            // Waits only when at least one action happened, reusing the honey expand delay.
            if (ivyExpandPerTurnCount < 2)
            {
                yield return waitforHoneyExpanding;
            }
        }
    }

    /// <summary>
    /// Passes isInit to every honey block.
    /// </summary>
    public void SetHoneySprite(bool isInit = false)
    {
        if (HoneyBlocks == null || HoneyBlocks.Count <= 0) return;
        
        for (int i = 0; i < HoneyBlocks.Count; i++)
        {
            HoneyBlocks[i].SetSprite(isInit);
        }
    }
}
