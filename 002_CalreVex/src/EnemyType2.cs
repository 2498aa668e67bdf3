/*
 * Enemy that, once its turn cooldown runs out, covers a random simple chip with a jelly block. The
 * counter is reloaded on SetInfo, after each successful attack and after a stun.
 */
using UnityEngine;
using CalreVex;

public class EnemyType2 : EnemyType1
{
    [SerializeField] protected int skillCooldownTurn = 0;
    protected int curSkillCooldownTurn = 0;

    public override void SetInfo(ItemInfo _info)
    {
        base.SetInfo(_info);
        curSkillCooldownTurn = skillCooldownTurn;
    }



    protected override bool Attack()
    {
        // Decrementing first means a cooldown of 3 fires on the third call and a cooldown of 0
        // fires on every call. When no chip is found the counter is not reloaded, so the enemy
        // tries again on the next call.
        curSkillCooldownTurn--;
        if (curSkillCooldownTurn > 0)
        {
            return false;
        }


        Chip chipTarget = GameController.Instance.GetRandomChipOnField(ChipCategoryMask.SimpleChipMask);
        if (chipTarget == null)
        {
            Debug.Log("no simple chip on field");
            return false;
        }
        

        Block block = GameController.Instance.Pooler.InstantiateBlock(BlockType.Jelly,
                chipTarget.Slot.transform.position,
                chipTarget.Slot.transform
            );
        block.Slot = null;
        block.SetInfo((byte)ItemLayer.ChipBlock, 1, (byte)BlockColor.None);
        chipTarget.Block = block;

        if (block.IsStickToChip())
        {
            // A sticky block follows the chip rather than the slot.
            block.transform.parent = chipTarget.transform;
        }

        Debug.Log($"Enemy 2 {Slot.Col}:{Slot.Row} attack {chipTarget.Slot.Col}:{chipTarget.Slot.Row}");

        curSkillCooldownTurn = skillCooldownTurn;
        return true;
    }

    protected override bool ResetAfterStun()
    {
        var result = base.ResetAfterStun();
        curSkillCooldownTurn = skillCooldownTurn;

        return result;
    }
}
