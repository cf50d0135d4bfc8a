/*
 * Shows rewarded videos and interstitials by trying a priority list of ad providers, moving to the
 * next one whenever a provider reports that nothing was shown. Init fills both lists with the
 * Google handler first and the Unity handler second. Until Init runs, both public entry points
 * answer 0 at once. Each handler reports back through a callback, and the runner methods start the
 * next provider from inside that callback, so the whole walk is asynchronous. A completed ad
 * reaches the caller as 1 only after a 0.3 second coroutine delay.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;

public class AdManager : MonoBehaviourSingleton<AdManager>
{
    private bool showAdsFlag = false;

    void Start()
    {
    }

    void Update()
    {

    }

    /// <summary>
    /// Handlers are appended, not replaced, so a second call would make each provider appear twice
    /// in each list and be tried twice per request.
    /// </summary>
    public void Init()
    {
        showRewardAdsTypePrioty.Add(ShowRewardVideoGoogle);
        showRewardAdsTypePrioty.Add(ShowRewardVideoUnity);

        showInterstitialAdsTypePrioty.Add(ShowInterstitialGoogle);
        showInterstitialAdsTypePrioty.Add(ShowInterstitialUnity);

        Debug.Log("AdManager Init 遺멣굹쥥俎?" + showRewardAdsTypePrioty.Count);
    }


    enum ShowAdsType
    {
        Google,
        Facebook,
        Unity,
    }


    /// <summary>
    /// Rewarded handlers in try order; each answers (ready, reward), where ready 0 means nothing
    /// was shown and any other value ends the chain with reward passed on.
    /// </summary>
    private List<ShowAdsFunc> showRewardAdsTypePrioty = new List<ShowAdsFunc>();
    private delegate void ShowAdsFunc(AdsType adsType, Action<int, int> result);

    private List<ShowInterstitialAdsFunc> showInterstitialAdsTypePrioty = new List<ShowInterstitialAdsFunc>();
    private delegate void ShowInterstitialAdsFunc(Action<int> result);

    /// <summary>
    /// The caller receives 0 if no provider showed an interstitial, otherwise the first nonzero
    /// result.
    /// </summary>
    public void ShowInterstitial(Action<int> showResult)
    {
        if (showInterstitialAdsTypePrioty.Count == 0)
        {
            if (showResult != null) showResult(0);
            return;
        }

        int showIndex = 0;
        ShowInterstitialAdsFunc showInterstitialFunc = showInterstitialAdsTypePrioty[showIndex];
        ShowInterstitial(showInterstitialFunc, showIndex, showResult);
    }

    /// <summary>
    /// index is captured by the closure and incremented inside the callback; with two providers,
    /// Google answering 0 moves to index 1, and Unity answering 0 makes index 2, equal to Count, so
    /// the caller gets 0.
    /// </summary>
    private void ShowInterstitial(ShowInterstitialAdsFunc showAds, int index, Action<int> showResult)
    {
        showAds((result) => 
        {
            if (result == 0)
            {
                if (++index < showInterstitialAdsTypePrioty.Count)
                {
                    ShowInterstitialAdsFunc showInterstitialFunc2 = showInterstitialAdsTypePrioty[index];
                    ShowInterstitial(showInterstitialFunc2, index, showResult);
                    return;
                }
                else
                {
                    if (showResult != null) showResult(0);
                }
            }
            else
            {
                if (showResult != null) showResult(result);
            }
        });
    }

    private void ShowInterstitialGoogle(Action<int> showResult)
    {
        // Result 1 becomes 1 after the delay; any other value becomes 0, which sends the chain on
        // to the next provider.
        GoogleAdmob.instance.ShowInterstitial((result) => 
        {
            if (result == 1)
            {
                StartCoroutine(ShowVideoEnd(showResult));
            }
            else
            {
                if (showResult != null) showResult(0);
            }
        });
    }

    private void ShowInterstitialUnity(Action<int> showResult)
    {
        // The Unity interstitial uses the rewarded-ad call with the gameendSkip type and reports 1
        // whatever reward result comes back.
        if(UnityAds.instance.CheckReady(AdsType.gameendSkip))
        {
            UnityAds.instance.ShowRewardedAd(AdsType.gameendSkip, (rewardResult) => 
            {
                if (showResult != null) showResult(1);
            });
        }
        else
        {
            if (showResult != null) showResult(0);
        }
    }

    /// <summary>
    /// Same walk as ShowInterstitial but over the rewarded list, with the request's adsType passed
    /// to every provider.
    /// </summary>
    public void ShowRewardVideo(AdsType adsType, Action<int> showResult)
    {
        Debug.Log("ShowRewardVideo 瑗騕굹쥥俎?" + showRewardAdsTypePrioty.Count);
        if (showRewardAdsTypePrioty.Count == 0)
        {
            if (showResult != null) showResult(0);
            return;
        }

        int showIndex = 0;
        ShowAdsFunc showRewardVideoFunc = showRewardAdsTypePrioty[showIndex];
        RunShowAds(adsType, showRewardVideoFunc, showIndex, showResult);
    }

    private void RunShowAds(AdsType adsType, ShowAdsFunc showAds, int index, Action<int> showResult)
    {
        // readyAds alone decides whether to fall through; rewardResult is what the caller finally
        // receives.
        showAds(adsType, (readyAds, rewardResult) =>
        {
            if(readyAds == 0)
            {
                if (++index < showRewardAdsTypePrioty.Count)
                {
                    ShowAdsFunc showRewardVideoFunc2 = showRewardAdsTypePrioty[index];
                    RunShowAds(adsType, showRewardVideoFunc2, index, showResult);
                    return;
                }
                else
                {
                    if(showResult!= null) showResult(0);
                }
            }
            else
            {
                if (showResult != null) showResult(rewardResult);
            }            
        });
    }

    private void ShowRewardVideoGoogle(AdsType adsType, Action<int, int> result)
    {
        // The first callback handles only not-ready (0 gives (0,0) and the walk continues); the
        // second handles completion, where 1 gives (1,1) after the delay and anything else gives
        // (1,0), shown but unrewarded, which ends the walk.
        GoogleAdmob.instance.ShowRewardBasedVideo(adsType, (ready) => 
        {
            if(ready == 0)
            {
                showAdsFlag = false;
                if (result != null) result(0, 0);
            }
        }, (rewardResult) => 
        {
            if (rewardResult == 1)
            {
                StartCoroutine(ShowVideoEnd(result));
            }
            else
            {
                if (result != null) result(1, 0);
            }
            showAdsFlag = false;
        });
    }

    public void ShowRewardVideoUnity(AdsType adsType, Action<int, int> result)
    {
        Debug.Log("ShowRewardVideoUnity " + UnityAds.instance.CheckReady(adsType));
        // Not ready gives (0,0) so the next provider is tried; otherwise the reward mapping is the
        // same as for Google.
        if (UnityAds.instance.CheckReady(adsType))
        {
            UnityAds.instance.ShowRewardedAd(adsType, (rewardResult) =>
            {
                if (rewardResult == 1)
                {
                    StartCoroutine(ShowVideoEnd(result));
                }
                else
                {
                    if (result != null) result(1, 0);
                }
            });
        }
        else
        {
            if (result != null) result(0, 0);
        }
    }

    IEnumerator ShowVideoEnd(Action<int> result)
    {
        yield return new WaitForSeconds(0.3f);

        if (result != null) result(1);
    }

    /// <summary>
    /// Same delay as the one-argument overload; (1,1) means shown and rewarded.
    /// </summary>
    IEnumerator ShowVideoEnd(Action<int, int> result)
    {
        yield return new WaitForSeconds(0.3f);

        if (result != null) result(1, 1);
    }
}
