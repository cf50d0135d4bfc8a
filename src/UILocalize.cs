/*
 * Sets a Text label on the same object from the language table by WordCode. Each label registers
 * with LocalizeManager in Awake and loads its word in Start, so a later ChangeLanguage reaches it.
 * Whatever language is asked for, the word is looked up in simplified Chinese, and a missing word
 * leaves the label unchanged.
 */
using UnityEngine;

public class UILocalize : MonoBehaviour
{
	public int WordCode;

	void Awake()
	{
		MonoBehaviourSingleton<LocalizeManager>.instance.AddItem(this);
	}

	void Start()
	{
		SetLanguage(MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
	}

	void Update()
	{

	}

	public void SetLanguage(LanguageType language)
	{
		// 중국어로 강제 고정
		language = LanguageType.ZH_chs;

		var word = Singleton<TableManager>.instance.GetLanguageWord(WordCode, language);

		if (word != null)
		{
			if (GetComponent<UnityEngine.UI.Text>() != null)
			{
				GetComponent<UnityEngine.UI.Text>().text = word.Text;
				GetComponent<UnityEngine.UI.Text>().fontSize = word.FontSize;
			}
			else
			{
				Debug.LogError("SetLanguage Get Text is Null");
			}
		}
	}
}
