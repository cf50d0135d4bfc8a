/// <summary>
/// Own state of an AI character; the value indexes the state score list.
/// </summary>
public enum AIStateType
{
    Normal = 0,
    Die = 1,
}
