/*
 * Keeps every registered UILocalize label and, on ChangeLanguage, asks each one in registration
 * order to reload its text.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Localize manager.
/// </summary>
public class LocalizeManager : MonoBehaviourSingleton<LocalizeManager>
{
	private List<UILocalize> itemList = new List<UILocalize>();

	void Start()
	{
	
	}

	void Update()
	{
	
	}

	public void AddItem(UILocalize item)
	{
		itemList.Add(item);
	}

	public void ChangeLanguage(LanguageType language)
	{
		for (int i = 0; i < itemList.Count; i++)
		{
			itemList[i].SetLanguage(language);
		}
	}
}
