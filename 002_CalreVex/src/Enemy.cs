/*
 * An enemy chip that keeps its own hp and stun data, copied from the shared EnemyData for its item
 * type. SetInfo resets that copy and the state, so a pooled enemy starts fresh. UpdatePerTurn
 * either attacks and then moves, or counts down a stun, and reports whether the enemy moved.
 * Destroy is a hit rather than a removal: it subtracts damage, removes the enemy and updates
 * targets only when hp reaches zero or below, and otherwise may stun it.
 */
using CalreVex;
using System.Collections;
using UnityEngine;

public class Enemy : Chip
{
    public EnemyData CurrentEnemyData { get; set; }
    public bool ChangeToExecution { get; set; } = false;
    public EnemyState State { get; set; }

    protected EnemyData baseEnemyData;

    [SerializeField] protected GameObject StunEffect;

    public override void SetInfo(ItemInfo _info)
    {
        base.SetInfo(_info);

        baseEnemyData = GameManager.Instance.enemyData.GetEnemyData(Info.itemType);
        // Hits change this new instance, while baseEnemyData keeps the starting values that
        // ResetAfterStun and the stun counter read back.
        CurrentEnemyData = new EnemyData(baseEnemyData);
        State = EnemyState.Normal;
        ChangeToExecution = false;
    }

    public override ChipCategory GetChipCategory()
    {
        return ChipCategory.Enemy;
    }

    public override IEnumerator ExecuteSpecialAbility(bool isActiveByPlayer, ChipType otherChipType)
    {
        yield return null;
    }

    public virtual bool UpdatePerTurn()
    {
        bool hasMoved = false;
        switch (State)
        {
            case EnemyState.Normal:
                // A Normal enemy moves only if Attack returns false, so it does at most one of the
                // two in a turn.
                hasMoved = Attack();
                if (!hasMoved)
                {
                    hasMoved = Move();
                }
                break;
            case EnemyState.Stunned:
                // For example, with stunnedTurn 2 the first turn leaves 1 and the second reaches
                // 0, which ends the stun and lets the enemy move on that same turn.
                CurrentEnemyData.stunnedTurn--;
                if(CurrentEnemyData.stunnedTurn <= 0)
                {
                    hasMoved = ResetAfterStun();
                }
                break;
        }

        return hasMoved;
    }

    protected virtual bool Move()
    {
        return false;
    }

    protected virtual bool Attack()
    {
        return false;
    }

    protected virtual bool ResetAfterStun()
    {
        // The enemy comes out of a stun with full hp again.
        CurrentEnemyData.hp = baseEnemyData.hp;
        State = CalreVex.EnemyState.Normal;
        StunEffect.SetActive(false);
        Debug.Log("Enemy stunned end");
        return Move();
    }

    public override void Destroy(bool isCountOnTarget = true, bool destroyBySpecialItem = false, bool canNextItemAddScore = true, bool isCreateSpecialChip = false, Vector3 specialChipPos = default)
    {
        // For example, with hp 3 and normalDamage 1 the enemy survives with 2 and may be stunned;
        // a special item deals specialItemDamage instead.
        int damage = destroyBySpecialItem
            ? GameManager.Instance.enemyData.specialItemDamage
            : GameManager.Instance.enemyData.normalDamage;
        CurrentEnemyData.hp -= damage;

        if (CurrentEnemyData.hp <= 0)
        {
            GameController.Instance.EnemyController.RemoveEnemy(this);
            GameController.Instance.TargetController.UpdateTarget((byte)TargetType.EnemyDie, Info.itemType, 1);
            // This passes true for canNextItemAddScore whatever the caller gave, and it drops the
            // remaining arguments.
            base.Destroy(isCountOnTarget, destroyBySpecialItem, true);
        }
        else
        {
            // Only a non-special hit on an enemy marked isStunnedByAttack stuns it. A further such
            // hit during a stun restarts the countdown at the base turn count.
            if(!destroyBySpecialItem && CurrentEnemyData.isStunnedByAttack)
            {
                CurrentEnemyData.stunnedTurn = baseEnemyData.stunnedTurn;
                State = EnemyState.Stunned;
                StunEffect.SetActive(true);
                Debug.Log("Enemy stunned");
            }
        }
    }

    public override void AddScore()
    {
    }
}
