/// <summary>
/// Byte enums for AI states, FSM transitions with the same numbers, and guest choices, where None
/// is 0.
/// </summary>
public enum AiState : byte
{
    Idle = 1,
    Move = 2,
    Think = 3,
}

public enum FSMTranstion : byte
{
    ToIdle = 1,
    ToMove = 2,
    ToThink = 3,
}

//How you actuall control npc display
public enum GuestBehaviourChoice : byte
{
    None,
    ToIdle = 1,
    MoveAroundRoom = 2,
    MoveToOtherRoom = 3,
    ExitMuseum = 4,
}
