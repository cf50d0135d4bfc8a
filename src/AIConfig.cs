/*
 * Scene singleton holding the radii of the AI's three distance bands, which the AI reads on each
 * decision, and a list of AI GameObjects looked up by index.
 */
using UnityEngine;

public class AIConfig : MonoBehaviourSingleton<AIConfig>
{
	[SerializeField]
	private float SurroundingArea;      //周辺
	[SerializeField]
	private float AlertArea;      //範囲ぽちのエリア
	[SerializeField]
	private float StrikeArea;       //赤エリア

	[SerializeField]
	private GameObject[] AIList;

	public float GetSurroundingArea
	{
		get
		{
			return SurroundingArea;
		}
	}

	public float GetAlertArea
	{
		get
		{
			return AlertArea;
		}
	}

	public float GetStrikeArea
	{
		get
		{
			return StrikeArea;
		}
	}

	/// <summary>
	/// An out-of-range index such as -1 or AIList.Length falls back to the first entry.
	/// </summary>
	public GameObject GetAIInfo(int index)
	{
		if (index < 0 || index >= AIList.Length)
		{
			return AIList[0];
		}
		return AIList[index];
	}
}
