/*
 * Singleton wrapper for banner, interstitial and rewarded-video ads. Callers pass completion
 * callbacks that are stored in fields and later invoked from the ad event handlers. An
 * interstitial reports 1 when it closes and a new one is then requested. A rewarded video reports
 * 1 or 0 on close, depending on redwardSuccess. Many request and show bodies are empty, so those
 * calls have no effect.
 */
using UnityEngine;
using GoogleMobileAds;
using GoogleMobileAds.Api;

//Google 애드몹 광고
namespace GoogleMobileAds
{
	namespace Api
	{
		public class GoogleAdmob : MonoBehaviourSingleton<GoogleAdmob>
		{
			bool bannerInit = false;

			/// <summary>
			/// Receives 1 or 0 when a rewarded video closes; it is set by ShowRewardBasedVideo.
			/// </summary>
			System.Action<int> showAdsEnd;
			/// <summary>
			/// Stored by ShowRewardBasedVideo and cleared on cancel or close; none of the shown
			/// handlers invoke it.
			/// </summary>
			System.Action<int> readyAdsEnd;
			/// <summary>
			/// Stored by ShowInterstitial and invoked with 1 when the interstitial closes.
			/// </summary>
			System.Action<int> finishInterstitial;

			bool loadvideoReq;
			bool redwardSuccess;

			string adUnitId;

			/// <summary>
			/// An interstitial is requested and video rewards are set up as soon as the component
			/// starts, before any show call.
			/// </summary>
			void Start()
			{
				RequestInterstitial();
				InitVideoReward();
			}
			public void RequestBanner()
			{
			}

			#region AdListener implementation.
			/// <summary>
			/// Marks the banner as loaded when the ad load event fires.
			/// </summary>
			public void HandleAdLoaded(object sender, System.EventArgs args)
			{
				bannerInit = true;
			}
			public void HandleAdOpened(object sender, System.EventArgs args)
			{
			}
			public void HandleAdClosing(object sender, System.EventArgs args)
			{
			}
			public void OnAdLeavingApplication(object sender, System.EventArgs args)
			{
			}

			#endregion

			#region Banner callback handlers

			public void ShowBanner(bool enable)
			{

			}

			#endregion



			public void RequestInterstitial()
			{
			}

			/// <summary>
			/// The callback is only stored here; it runs later, from HandleInterstitialClosing.
			/// </summary>
			public void ShowInterstitial(System.Action<int> finish)
			{
				finishInterstitial = finish;
			}

			#region Interstitial callback handlers

			public void HandleInterstitialLoaded(object sender, System.EventArgs args)
			{
				Debug.Log("////////////////1");
			}
			public void HandleInterstitialFailedToLoad(object sender, System.EventArgs args)
			{
				Debug.Log("////////////////2");
			}
			public void HandleInterstitialOpened(object sender, System.EventArgs args)
			{
				Debug.Log("////////////////3");
			}
			/// <summary>
			/// Reports 1 to the stored callback, if one is set, then requests the next interstitial
			/// so it is loaded before the next show.
			/// </summary>
			public void HandleInterstitialClosing(object sender, System.EventArgs args)
			{
				Debug.Log("////////////////4");
				if (finishInterstitial != null)
				{
					finishInterstitial(1);
				}
				RequestInterstitial();
			}
			public void OnInterstitialLeavingApplication(object sender, System.EventArgs args)
			{
				Debug.Log("////////////////5");
			}
			#endregion

			/// <summary>
			/// Always reports ready, whatever the load state.
			/// </summary>
			public bool IsVideoReady()
			{
				return true;
			}


			#region BackVideoAds

			public void InitVideoReward()
			{
			}

			private void RequestRewardBasedVideo(AdsType adsType)
			{
			}

			/// <summary>
			/// Resets the reward flag before storing the callbacks, so a result from an earlier
			/// video cannot carry over into this one.
			/// </summary>
			public void ShowRewardBasedVideo(AdsType adsType, System.Action<int> ready, System.Action<int> result)
			{
				redwardSuccess = false;
				readyAdsEnd = ready;
				showAdsEnd = result;
				RequestRewardBasedVideo(adsType);
			}

			/// <summary>
			/// Only the ready callback is dropped; showAdsEnd stays set, so a later close still
			/// reports through it.
			/// </summary>
			public void CancelShowRewardBasedVideo()
			{
				readyAdsEnd = null;
			}

			public void HandleRewardBasedVideoLoaded(object sender, System.EventArgs args)
			{
				MonoBehaviour.print("HandleRewardBasedVideoLoaded event received");
				// Clears the pending-load flag once a video has loaded.
				loadvideoReq = false;
			}

			public void HandleRewardBasedVideoOpened(object sender, System.EventArgs args)
			{
			}

			public void HandleRewardBasedVideoStarted(object sender, System.EventArgs args)
			{
			}

			/// <summary>
			/// Sends 1 if redwardSuccess is set and 0 otherwise, then clears the flag. showAdsEnd
			/// is invoked without a null check, so ShowRewardBasedVideo must have set it first.
			/// </summary>
			public void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
			{
				readyAdsEnd = null;
				if (redwardSuccess == true)
				{
					showAdsEnd.Invoke(1);
				}
				else
				{
					showAdsEnd.Invoke(0);
				}			
				redwardSuccess = false;
			}

			public void HandleRewardBasedVideoLeftApplication(object sender, System.EventArgs args)
			{
				MonoBehaviour.print("HandleRewardBasedVideoLeftApplication event received");
			}

			#endregion
		}
	}
}
