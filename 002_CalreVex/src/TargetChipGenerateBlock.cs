/*
 * Block that sends one chip of a configured type to the level target panel each time it is hit,
 * until its hit count runs out. SetInfo derives the hit count from the fountain data. Break counts
 * it down and triggers the flight, and a count of zero destroys the block.
 */
using System;
using CalreVex;
using UnityEngine;

public class TargetChipGenerateBlock : Block
{
    public override void SetInfo(ItemInfo _info)
    {
        base.SetInfo(_info);
        // A generated quantity of 0 becomes 10000 hits. With a quantity of 3, the three breaks
        // return 2, 1 and 0, and the third one destroys the block.
        if (_info.chipFountainData.generatedChipQuantity == 0)
        {
            totalBreakTime = 10000;
        }
        else
        {
            totalBreakTime = _info.chipFountainData.generatedChipQuantity;
        }
        curBreakTime = totalBreakTime;
    }

    public override int Break(int color = 0, CalreVex.SlotBreakCause breakCause = CalreVex.SlotBreakCause.None)
    {
        PlayBreakSound();
        curBreakTime--;
        // The remaining count is read before the animation and Destroy run, and this value is what
        // Break returns.
        int _curBreakTime = curBreakTime;
        DoBreakAnimation();
        if (curBreakTime <= 0)
            Destroy();
        PlayBreakEffect();
        return _curBreakTime;
    }

    public override void Destroy(bool isCountOnTarget = true, bool destroyBySpecialItem = false, bool canNextItemAddScore = true, bool isCreateSpecialChip = false, Vector3 specialChipPos = default(Vector3))
    {
        // Only the GummyMachine2 item type is removed from the controller's GummyMachines
        // collection.
        if (Info.itemType == (byte)CalreVex.ItemType.GummyMachine2)
        {
            Singleton<GameController>.Instance.GummyMachines.Remove(this);
        }
        base.Destroy(isCountOnTarget, destroyBySpecialItem, canNextItemAddScore, isCreateSpecialChip, specialChipPos);
    }

    public override void DoBreakAnimation()
    {
        DoMoveToTargetAnimation();
    }

    public virtual void UpdateTargetText()
    {
        Singleton<BattleUIController>.Instance.LevelInfoIUPanel.UpdateTargetText(1, Info.chipFountainData.generateChipType, 1);
    }

    public virtual void UpdateTarget()
    {
        Singleton<BattleUIController>.Instance.LevelInfoIUPanel.UpdateTarget(1, Info.chipFountainData.generateChipType, 1);
    }

    public override void DoMoveToTargetAnimation(Action finishedAction = null)
    {
        // Once the panel reports no remaining count for the generated type, further hits neither
        // update the target nor show a flight.
        if (Singleton<BattleUIController>.Instance.LevelInfoIUPanel.GetTargetRemainingCount((ChipType)Info.chipFountainData.generateChipType) <= 0)
        {
            return;
        }
        // The target updates at once, but the displayed text updates only when the trail effect
        // arrives.
        UpdateTarget();
        Singleton<SoundController>.Instance.PlayOneShot(breakSound, 0.4f);
        Vector3 destination = Singleton<BattleUIController>.Instance.LevelInfoIUPanel.GetTargetPosition((ChipType)Info.chipFountainData.generateChipType);
        destination.z = 0;
        Singleton<GameController>.Instance.EffectController.PlayMoveEffect(EffectType.ChipTrail, transform.position, destination, () =>
        {
            UpdateTargetText();
            Singleton<SoundController>.Instance.PlayOneShot(SoundType.ResourceFly, 0.4f);
        }, 0f, true);
    }
}
