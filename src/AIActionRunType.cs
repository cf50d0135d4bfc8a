/// <summary>
/// AI action being run; None is negative, the others are action runner keys.
/// </summary>
public enum AIActionRunType
{
    None = -1,
    Stand = 0,
    Move = 1,
    Attack = 2,
    RunAway = 3,
}
