/*
 * Singleton that copies the inspector-assigned GameObject array into the list that GetList
 * returns.
 */
using System.Collections.Generic;
using UnityEngine;


public class CharacterList : MonoBehaviourSingleton<CharacterList>
{
	[SerializeField]
	private GameObject[] characterList;

	// Get
	public List<GameObject> GetList { get { return list; } }
	private List<GameObject> list = new List<GameObject>();

	private void Awake()
	{
		// Runs once in Awake, so the list is filled before other scripts read it in Start.
		for (int i = 0; i < characterList.Length; ++i)
		{
			list.Add(characterList[i]);
		}
	}

	void Update()
    {
        
    }
}
