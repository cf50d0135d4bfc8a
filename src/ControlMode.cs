/// <summary>
/// How the player steers: keyboard, virtual pad or touch.
/// </summary>
public enum ControlMode
{
    wasd,
    pad,
    touch,
}
