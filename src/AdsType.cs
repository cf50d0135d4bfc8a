/// <summary>
/// Ad placement.
/// </summary>
public enum AdsType
{
    gameendSkip,
}
