/*
 * Looks up an entry by 1-based number, returning null when out of range.
 */
using UnityEngine;


public class AgitList : MonoBehaviourSingleton<AgitList>
{
	public AgitInfo[] info;

	public AgitInfo GetAgitInfo(int no)
	{
		if ((no < 1) || (no > info.Length)) return null;

		return info[no - 1];
	}
}
