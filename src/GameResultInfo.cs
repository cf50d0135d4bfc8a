/// <summary>
/// Result of one match, filled in by GamePlayManager.CalculateGameResult and shown by
/// UIPopupGameResult. A struct: the field holding it is never constructed.
/// </summary>
public struct GameResultInfo
{
    public int myCharacterNo;
    public int gold;
    public int gem;
    public int restoreGem;
    public int gemMultiply;
    public int gemBonus;
    public int prevGem;
    public int prevGrade;
    public int prevExp;
    public int addExp;
    public bool rankData;
    public int rankScore;
    public bool recording;
    public GameResultCharacterInfo[] characterRankGem;
    public GameResultCharacterInfo[] characterRankKill;
}
