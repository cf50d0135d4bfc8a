/// <summary>
/// AI action; the value indexes the action score arrays.
/// </summary>
public enum AIActionType
{
    Stand = 0,
    Move = 1,
    Attack = 2,
    RunAway = 3,
}
