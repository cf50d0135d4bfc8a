/*
 * Variant of GameManager whose start-up only waits one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameManagerPlay : GameManager
{
	[SerializeField]
	GameMode gameMode;

	void Start()
	{		
		StartCoroutine(GameLoad());
	}

	void Update()
	{
	}

	IEnumerator GameLoad()
	{
		
		yield return new WaitForSeconds(1f);
	}

	/// <summary>
	/// The empty override replaces the base end-of-game step, so no lobby return, rating popup or
	/// lobby music follows a game.
	/// </summary>
	public override void GameEnd()
	{
	}
}
