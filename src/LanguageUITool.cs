/*
 * Localized text entries: an ID paired with an array of text and font-size settings.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageInfo
{
    public string Text;
    public int FontSize;
}

public class LanguageData
{
    public int ID;
    public LanguageInfo[] Data;
}
