/// <summary>
/// How a character or an upgrade is paid for (table PriceType columns); also the shop's ProductCategory.
/// </summary>
public enum ItemPriceType
{
    gold = 0,
    showAds = 1,
    dayLogin = 2,
}
