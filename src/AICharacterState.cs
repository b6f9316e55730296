/// <summary>
/// The states of AICharacter's state machine.
/// </summary>
public enum AICharacterState
{
    None,
    Neutral,
    Patrol,
    Follow,
    Attack,
    GetOutFromCar,
    Escape
}
