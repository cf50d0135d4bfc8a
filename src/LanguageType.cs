/// <summary>
/// Display language. The value is the slot index in the Table_Language columns (KOR 0 .. ZH-cht 10).
/// </summary>
public enum LanguageType
{
    KOR = 0,
    ENG = 1,
    FR = 2,
    ES = 3,
    DE = 4,
    ZH_chs = 5,
    RU = 6,
    JA = 7,
    AR_XA = 8,
    VI = 9,
    ZH_cht = 10,
}
