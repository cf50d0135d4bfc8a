/// <summary>
/// One row of the match result ranking (by gem or by kill). A struct: the arrays are filled in
/// place without constructing the elements.
/// </summary>
public struct GameResultCharacterInfo
{
    public string name;
    public int rank;
    public int grade;
    public int exp;
    public int gem;
    public int gold;
    public int rankPoint;
    public int killCount;
    public bool isMe;
}
