/*
 * Keeps a list of enemies with no duplicates and runs their per-turn update as a coroutine. If any
 * enemy reports an update, it waits one swap time, clears ShouldDecreaseMove and switches the game
 * to the Execution state. Both the controller reference and the wait length come from
 * GameController.Instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CalreVex;

public class EnemyController
{
    private GameController levelController;
    private List<Enemy> enemyList;
    private WaitForSeconds waitToUpdate;

    public EnemyController(GameController _levelController)
    {
        levelController = GameController.Instance;
        enemyList = new List<Enemy>(20);
        waitToUpdate = new WaitForSeconds(GameController.Instance.Match3Config.SwapTime);
    }

    public IEnumerator UpdatePerTurn()
    {
		var anyUpdated = false;
		// Every enemy is updated; the loop does not stop at the first true result.
		for (int i = 0; i < enemyList.Count; i++)
		{
			if (enemyList[i].UpdatePerTurn()) anyUpdated = true;
		}

		if (anyUpdated)
		{
			yield return waitToUpdate;

			levelController.ShouldDecreaseMove = false;
			levelController.ChangeState(GameState.Execution);
		}
    }

    public void AddEnemy(Enemy enemy)
    {
        // The Contains check keeps each enemy at most once, so it is updated once per turn.
        if (!enemyList.Contains(enemy))
        {
            enemyList.Add(enemy);
        }
    }

    public void RemoveEnemy(Enemy enemy)
    {
        enemyList.Remove(enemy);
    }
}
