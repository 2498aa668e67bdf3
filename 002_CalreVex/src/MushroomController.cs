/*
 * Collects registered mushroom blocks and clears them as a group. The coroutine does nothing until
 * every block in the list reports broken. It then destroys each block, empties the list and waits
 * WaitUtils.Wait0p5Sec.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using ValtaRa.Extensions;
using Newtonsoft.Json;
using UnityEngine;

public class MushroomController
    {
        private GameController levelController;
        /// <summary>
        /// Capacity 20 only presizes the list. AddMushroom grows it as needed and does not check
        /// for duplicates.
        /// </summary>
        List<MushroomBlock> mushroomList;

        public MushroomController(GameController _levelController)
        {
            levelController = _levelController;
            mushroomList = new List<MushroomBlock>(20);
        }

        public void AddMushroom(MushroomBlock mushroom)
        {
            mushroomList.Add(mushroom);
        }

        /// <summary>
        /// An empty list ends the coroutine at once. Because the list is cleared after destroying,
        /// later calls do nothing until AddMushroom registers new blocks.
        /// </summary>
        public IEnumerator CoCheckClearAllMushroom()
        {
            if (mushroomList == null || mushroomList.Count <= 0)
            {
                yield break;
            }

            if (CheckAllMushroomBroken())
            {
                for (int i = 0; i < mushroomList.Count; i++)
                {
                    mushroomList[i].Destroy(true);
                }

                mushroomList.Clear();
                yield return WaitUtils.Wait0p5Sec;
            }
        }

        private bool CheckAllMushroomBroken()
        {
            for (int i = 0; i < mushroomList.Count; i++)
            {
                if (!mushroomList[i].IsBroken())
                {
                    return false;
                }
            }

            return true;
        }
    }
