/// <summary>
/// Id of a message sent through UIMessageProcess.
/// </summary>
public enum UIMessageDefine
{
    MyRankLoad,
    ChangeNickName,
    RefreshLobbyCharacter,
    UpgradeCharacterState,
    SelectCharacter,
    PlayCharacterEnable,
    SelectChesetItem,
    AccuieCardCharacter,
}
