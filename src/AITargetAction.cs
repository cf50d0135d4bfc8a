/*
 * One row per target rating; scoreList holds one bonus per action index.
 */
using UnityEngine;

[System.Serializable]
public class AITargetAction
{
	public AITargetStateType type;
	public int[] scoreList;
}
