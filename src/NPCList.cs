/*
 * Singleton that copies the inspector-assigned NPC GameObject array into the list GetList returns,
 * once in Awake.
 */
using System.Collections.Generic;
using UnityEngine;


public class NPCList : MonoBehaviourSingleton<NPCList>
{
	[SerializeField]
	private GameObject[] npcList;

	// Get
	public List<GameObject> GetList { get { return list; } }
	private List<GameObject> list = new List<GameObject>();

	private void Awake()
	{
		for (int i = 0; i < npcList.Length; ++i)
		{
			list.Add(npcList[i]);
		}
	}
}
