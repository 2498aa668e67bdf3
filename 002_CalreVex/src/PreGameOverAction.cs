/*
 * When this state is entered, it shows the pre-end panel; if ShowPreEndPanel returns false, it
 * goes straight to GameOver.
 */
using UnityEngine;
using CalreVex;
using DG.Tweening;

public class PreGameOverAction : ValtaRa.FSM.FSMAction {
    public PreGameOverAction(ValtaRa.FSM.FSMState owner) : base(owner) {}

    public override void OnEnter()
    {
        if(Singleton<BattleUIController>.Instance.ShowPreEndPanel(true) == false)
        {
            Singleton<GameController>.Instance.ChangeState(GameState.GameOver);
        }
    }
}
