/*
 * Singleton holding an inspector list of characters with debug flags, a debug TextMesh and a list
 * of text meshes, and exposing the current target character read-only through GetTargetCharacter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AIDebug : MonoBehaviourSingleton<AIDebug>
{
	public DebugCharacterInfo[] characterList;
	private PlayCharacter targetCharacter;
	//脳味噌の中身の表示用
	private List<TextMesh> textMeshList = new List<TextMesh>();
	[SerializeField]
	private TextMesh DebugPrint;

	public PlayCharacter GetTargetCharacter
	{
		get
		{
			return targetCharacter;
		}
	}

	private int selectIndex = -1;

	// Use this for initialization
	void Start()
	{

	}

	public void SetInfo()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	[Serializable]
	public class DebugCharacterInfo
	{
		public PlayCharacter character;
		public bool debug;
	}
}
