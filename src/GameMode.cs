/// <summary>
/// Kind of game being played; every battle is set up as Collectors.
/// </summary>
public enum GameMode
{
    menu,
    Collectors,
}
