/// <summary>
/// Team side of a character: the local player is blue, AI rivals red, NPCs npc.
/// </summary>
public enum PlayerID
{
    blue,
    red,
    npc,
}
