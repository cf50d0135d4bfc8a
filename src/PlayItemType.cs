/// <summary>
/// Kind of item dropped in a match.
/// </summary>
public enum PlayItemType
{
    gem = 0,
}
