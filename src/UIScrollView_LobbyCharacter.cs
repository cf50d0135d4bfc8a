/*
 * Fills a scroll list with one item per character the user owns. InitList builds five hidden items
 * in advance. SetCharacterList then shows and fills one item for each owned character, reusing
 * existing items and making more when there are more characters. OnEnable and RefreshUpgradeInfo
 * act only on items that are currently active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIScrollView_LobbyCharacter : MonoBehaviour
{
	[SerializeField]
	private GameObject contentsParent;
	[SerializeField]
	private GameObject item;

	[SerializeField]
	private GameObject leftCheck;
	[SerializeField]
	private GameObject rightCheck;

	/// <summary>
	/// Grows but never shrinks; index i is bound to the i-th owned character by SetCharacterList.
	/// </summary>
	private List<UIScrollItem_LobbyCharacter> itemList = new List<UIScrollItem_LobbyCharacter>();

	public void InitList()
	{
		// Each copy is parented under contentsParent and reset to zero position and unit scale, so
		// the layout decides where it sits, not the prefab.
		for (int i = 0; i < 5; i++)
		{
			GameObject clone = GameObject.Instantiate<GameObject>(item);
			clone.transform.SetParent(contentsParent.transform);
			clone.transform.localPosition = Vector3.zero;
			clone.transform.localScale = Vector3.one;
			clone.SetActive(false);
			itemList.Add(clone.GetComponent<UIScrollItem_LobbyCharacter>());
		}
	}

	private void Start()
	{

	}

	private void OnEnable()
	{
		for (int i = 0; i < itemList.Count; i++)
		{
			if (itemList[i].gameObject.activeSelf)
			{
				itemList[i].PlayAnim();
			}
		}
	}

	private void Update()
	{

	}

	public void SetCharacterList()
	{
		List<int> list = new List<int>();

		// A character counts as owned when the user data holds info for its key; keys are kept in
		// the table's enumeration order.
		foreach (var data in Singleton<TableManager>.instance.CharacterList)
		{
			if (Immortal<UserDataManager>.instance.GetCharacterInfo(data.Key) != null)
			{
				list.Add(data.Key);
			}
		}

		for (int i = 0; i < list.Count; i++)
		{
			if (i < itemList.Count)
			{
				itemList[i].gameObject.SetActive(true);
				itemList[i].SetInfo(list[i]);
			}
			else
			{
				// Only reached when owned characters outnumber existing items; for example, seven
				// owned with five built gives two new items at indices 5 and 6.
				GameObject item = GameObject.Instantiate(this.item);
				item.transform.SetParent(contentsParent.transform);
				item.transform.localPosition = Vector3.zero;
				item.transform.localScale = Vector3.one;
				item.SetActive(true);
				item.GetComponent<UIScrollItem_LobbyCharacter>().SetInfo(list[i]);
				itemList.Add(item.GetComponent<UIScrollItem_LobbyCharacter>());
			}
		}
	}

	public void RefreshUpgradeInfo()
	{
		for (int i = 0; i < itemList.Count; i++)
		{
			if (itemList[i].gameObject.activeSelf)
			{
				itemList[i].RefreshUpgradeInfo();
			}
		}
	}
}
