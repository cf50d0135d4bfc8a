/// <summary>
/// Decision slot of an AI action: inside attack range, inside target range, low HP.
/// </summary>
public enum AIDecisionType
{
    AttackRange = 0,
    TargetRange = 1,
    LowHP = 2,
}
