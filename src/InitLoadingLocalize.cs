/*
 * Sets the UI Text on the same object to a translation chosen by the device language. LocalizeInfo
 * pairs a language with a string. In Start, InitLoadingLocalize maps the system language to a
 * LanguageType and then scans its serialized array for entries of that type.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class LocalizeInfo
{
    public LanguageType type;
    public string text;
}

public class InitLoadingLocalize : MonoBehaviour
{
    [SerializeField] LocalizeInfo[] text;

    // Start is called before the first frame update
    void Start()
    {
        // English is the fallback for any system language not listed below.
        LanguageType type = LanguageType.ENG;

        if (Application.systemLanguage == SystemLanguage.Korean)
        {
            type = LanguageType.KOR;
        }
        else if (Application.systemLanguage == SystemLanguage.English)
        {
            type = LanguageType.ENG;
        }
        else if (Application.systemLanguage == SystemLanguage.French)
        {
            type = LanguageType.FR;
        }
        else if (Application.systemLanguage == SystemLanguage.Spanish)
        {
            type = LanguageType.ES;
        }
        else if (Application.systemLanguage == SystemLanguage.German)
        {
            type = LanguageType.DE;
        }
        else if (Application.systemLanguage == SystemLanguage.Chinese)
        {
            // SystemLanguage.Chinese maps to ZH_cht, and only ChineseSimplified maps to ZH_chs.
            type = LanguageType.ZH_cht;
        }
        else if (Application.systemLanguage == SystemLanguage.ChineseSimplified)
        {
            type = LanguageType.ZH_chs;
        }
        else if (Application.systemLanguage == SystemLanguage.Russian)
        {
            type = LanguageType.RU;
        }
        else if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            type = LanguageType.JA;
        }
        else if (Application.systemLanguage == SystemLanguage.Arabic)
        {
            type = LanguageType.AR_XA;
        }
        else if (Application.systemLanguage == SystemLanguage.Vietnamese)
        {
            type = LanguageType.VI;
        }


        // Every matching entry is written in turn, so with duplicates the last one wins; with no
        // match the text keeps the value set in the scene.
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i].type == type)
            {
                gameObject.GetComponent<Text>().text = text[i].text;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
