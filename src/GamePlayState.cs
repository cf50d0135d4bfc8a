/// <summary>
/// State of a match in GamePlayManager: ready (intro), play, gameend.
/// </summary>
public enum GamePlayState
{
    ready,
    play,
    gameend,
}
