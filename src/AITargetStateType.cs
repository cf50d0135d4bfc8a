/// <summary>
/// Judgement of a target: 0 favourable (Attack), 1 unfavourable (RunAway), 2 neutral (Warning); the value is an index.
/// </summary>
public enum AITargetStateType
{
    Attack = 0,
    RunAway = 1,
    Warning = 2,
}
