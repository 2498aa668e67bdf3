/// <summary>
/// Actions a text step can trigger, numbered from 0 in declaration order.
/// </summary>
public enum DoTextActionType
{
    BtnOkActive,
    PointToStair,
    PoinToBtnTask,
    TapInstallStair,
    AutoDoTutorial,
    PointToDoitBtn,
    PointToPopupStar,
    PointToPlayPreBattle,
    DoNothing
}
