/*
 * Shows the pre-start panel when this state is entered and hides it on exit; Init stores the
 * GameController singleton instance in a field.
 */
using UnityEngine;

public class PreStartAction : ValtaRa.FSM.FSMAction {

    GameController levelController;

    public PreStartAction(ValtaRa.FSM.FSMState owner) : base(owner) {}

    public void Init(GameController _controller) {
        this.levelController = Singleton<GameController>.Instance;
    }

    public override void OnEnter() 
    {
        Singleton<BattleUIController>.Instance.ShowPreStartPanel(true);
    }

    public override void OnUpdate() {
    }

    public override void OnExit()
    {
        Singleton<BattleUIController>.Instance.ShowPreStartPanel(false);
    }
}
