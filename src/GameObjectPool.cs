/*
 * Recycles game objects keyed by name. GetItem hands back a parked object for the prefab's name,
 * or else a new active copy renamed to the prefab's name, so that once returned it lands in the
 * list GetItem reads. ReturnItem deactivates an object and parks it under the pool. Handed-out
 * objects keep whatever parent they had, so callers set their own.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameObjectPool : MonoBehaviourSingleton<GameObjectPool>
{
	private Dictionary<string, List<GameObject>> itemList = new Dictionary<string, List<GameObject>>();

	public GameObject GetItem(GameObject item)
	{
		string itemKey = item.name;

		if (itemList.ContainsKey(itemKey))
		{
			if (itemList[itemKey].Count == 0)
			{
				GameObject instItem = GameObject.Instantiate<GameObject>(item);
				instItem.SetActive(true);
				instItem.name = item.name;
				return instItem;
			}
			else
			{
				// Reuse is first in, first out: the earliest returned object is handed out first.
				GameObject inst = itemList[itemKey][0];
				inst.SetActive(true);
				itemList[itemKey].RemoveAt(0);
				return inst;
			}
		}

		GameObject newInst = GameObject.Instantiate<GameObject>(item);
		newInst.SetActive(true);
		newInst.name = item.name;

		return newInst;
	}

	public void ReturnItem(GameObject item)
	{
		item.SetActive(false);
		item.transform.SetParent(gameObject.transform);

		string itemKey = item.name;

		if (itemList.ContainsKey(itemKey))
		{
			itemList[itemKey].Add(item);
		}
		else
		{
			List<GameObject> list = new List<GameObject>();
			list.Add(item);

			itemList.Add(itemKey, list);
		}
	}
}
