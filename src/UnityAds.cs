/*
 * Reports every advert placement as ready. Showing one only calls showAdsEnd with 1 when that
 * field is set, and reads neither placementId nor result.
 */
using System;
using UnityEngine;

public class UnityAds : MonoBehaviourSingleton<UnityAds>
{
	System.Action<int> showAdsEnd;

	void Start()
	{

	}

	void Update()
	{

	}

	public void InitAds()
	{

	}

	public bool CheckReady(AdsType placementId)
	{
		return true;
	}

	public void ShowRewardedAd(AdsType placementId, System.Action<int> result)
	{
		if (showAdsEnd != null)
		{
			showAdsEnd(1);
		}
	}
}
