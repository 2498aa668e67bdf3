/*
 * Turns chips on designated born slots into butterflies once enough turns have passed without a
 * spawn, and lets placed butterflies climb each turn. GenerateButterflyAtStart and
 * CheckGenerateButterfly each increase a shared turn counter. Once the counter passes the born or
 * reborn move threshold, they call GenerateButterfly, and a successful spawn resets the counter to
 * zero. Spawning is capped by MaxOnField and, on the reborn path, by how many butterflies the
 * level target still needs. CheckMoveAndButterfly advances every butterfly while moves or time
 * remain.
 */
using CalreVex;
using QuickEngine.Extensions;
using UnityEngine;

public class ButterflyController
{
	GameController levelControler;
	int noGenButterflyTurnCount;
	/// <summary>
	/// Starts at 1000, so the first-time path, which never refreshes it, is in practice capped only
	/// by MaxOnField.
	/// </summary>
	int targetRemaining = 1000;
	
	public ButterflyController(GameController _levelController)
	{
		levelControler = _levelController;
	}

	public void GenerateButterflyAtStart()
	{
		noGenButterflyTurnCount++;

		// The test is strictly greater, so with BornMovesCount 2 the third call is the first one
		// to attempt a spawn.
		if (noGenButterflyTurnCount > levelControler.Setting.butterflyData.BornMovesCount)
		{
			GenerateButterfly(true);
		}
	}

	public bool CheckGenerateButterfly()
	{
		noGenButterflyTurnCount++;

		// Because of short-circuiting, GenerateButterfly runs only after the counter passes
		// RebornMovesCount. The result is true only if at least one butterfly was placed.
		return noGenButterflyTurnCount > levelControler.Setting.butterflyData.RebornMovesCount && GenerateButterfly(false);
	}

	bool GenerateButterfly(bool isFirstTime)
	{
		if (levelControler.Butterflies.Count >= levelControler.Setting.butterflyData.MaxOnField)
		{
			return false;
		}

		// Only the reborn path reads the remaining target from the UI panel, and it stops if the
		// butterflies already on the field cover it.
		if (!isFirstTime)
		{
			targetRemaining = BattleUIController.Instance.LevelInfoIUPanel.GetTargetRemainingCount(ChipType.Butterfly);
			if (levelControler.Butterflies.Count >= targetRemaining) return false;
		}
	
		bool isGenerated = false;

		// Born points are tried in random order, and several butterflies can spawn in one call
		// until a cap is reached.
		levelControler.ButterflyBornPoints.Shuffle();
		for (int i = 0; i < levelControler.ButterflyBornPoints.Count; i++)
		{
			Slot bornSlot = levelControler.ButterflyBornPoints[i];

			bornSlot.IsContainFreeChip();

			// Skips slots with no free chip, slots already holding a simple butterfly or a special
			// chip, and slots holding an unmatchable target item whose generation weight is zero
			// or less.
			if (!bornSlot.IsContainFreeChip() || bornSlot.InnerChip.GetChipCategory() == ChipCategory.SimpleChip && bornSlot.InnerChip.GetChipType() == ChipType.Butterfly || bornSlot.InnerChip.GetChipCategory() == ChipCategory.SpeicialChip || bornSlot.InnerChip.GetChipCategory() == ChipCategory.UnMatchableChip && levelControler.TargetController.IsItemInTarget(bornSlot.InnerChip.GetChipType()) && levelControler.ChipGenerateRandomer.GetWeight((byte)bornSlot.InnerChip.GetChipType()) <= 0) 
				continue;
			
			int generateColor;
			// A negative GenButterflyColor means no fixed color. The butterfly then takes the
			// chip's own color if it lies above None and up to Yellow, and otherwise a random
			// color.
			if (bornSlot.ButterflyBornData.GenButterflyColor < 0)
			{
				if (bornSlot.InnerChip.Info.color > (byte)ChipColor.None && bornSlot.InnerChip.Info.color <= (byte)ChipColor.Yellow)
				{
					generateColor = bornSlot.InnerChip.Info.color;
				}
				else
				{
					generateColor = GetRandomChipColor();

					if (generateColor == (byte)ChipColor.None)
					{
						continue;
					}
				}
			}
			else
			{
				generateColor = bornSlot.ButterflyBornData.GenButterflyColor;
			}
		
			// Setting the next type and color before Destroy makes the slot refill as a butterfly.
			// The cast below expects InnerChip to be that ButterflyChip.
			bornSlot.InnerChip.NextItemType = (byte)ChipType.Butterfly;
			bornSlot.InnerChip.NextItemColor = (byte)generateColor;
			bornSlot.InnerChip.Destroy(false, false, true);
			noGenButterflyTurnCount = 0;

			ButterflyChip butterfly = (ButterflyChip) bornSlot.InnerChip;
			butterfly.PlayAppearSound();
			
			levelControler.Butterflies.Add(butterfly);
			isGenerated = true;

			// Stops as soon as either the field cap or the remaining target is reached.
			if (levelControler.Butterflies.Count >= levelControler.Setting.butterflyData.MaxOnField ||
			    levelControler.Butterflies.Count >= targetRemaining)
			{
				break;
			}
		}

		return isGenerated;
	}

	/// <summary>
	/// Draws until the value lies between None and Yellow inclusive. A None draw ends the loop, and
	/// the caller then skips the slot. After 50 draws out of range, the 51st is replaced by None.
	/// </summary>
	int GetRandomChipColor()
	{
		int generateColor = 0;
		int limit = 0;
		do
		{
			limit++;
			generateColor = levelControler.ChipGenerateRandomer.GetRandom();
			if (limit > 50)
			{
				generateColor = (byte) ChipColor.None;
				break;
			}
		} while (generateColor < (byte) ChipColor.None || generateColor > (byte) ChipColor.Yellow);

		return generateColor;
	}

	/// <summary>
	/// Returns false without climbing once the moves used reach MovesLimit, or the elapsed seconds
	/// reach TimeLimit in timed play. Otherwise it calls ClimbUp on every butterfly and reports
	/// whether any of them returned true.
	/// </summary>
	public bool CheckMoveAndButterfly()
	{
		bool result = false;

		bool isValid;
		if (GameController.Instance.PlayMode == GameMode.Move)
		{
			isValid = GameController.Instance.Moves < GameController.Instance.LevelBalance.MovesLimit;
		}
		else
		{
			isValid = GameController.Instance.LimitTimeInSecs < GameController.Instance.LevelBalance.TimeLimit;
		}
		if (!isValid) return false;

		for (int i = 0; i < levelControler.Butterflies.Count; i++)
		{
			if (levelControler.Butterflies[i].ClimbUp()) result = true;
		}

		return result;
	}
}
