/*
 * On start, runs a coroutine that logs the time since startup and immediately loads the scene at
 * build index 1, without waiting for any banner or agreement step.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class InitLoading : MonoBehaviour
{
    [SerializeField] BannerManager bannerManager;

    [SerializeField] bool UseGooglePlay;
    [SerializeField] bool UseGooglePlayDelayed;

    private void Start()
    {
        Debug.Log("====>InitLoading.Start====");

        StartCoroutine(GameInit());
    }

    private void Update()
    {

    }

    IEnumerator GameInit()
    {
        CloseBanner();
        yield break;
    }

    void CloseBanner()
    {
        Debug.Log("CloseBanner Start " + Time.realtimeSinceStartup);
        SceneManager.LoadScene(1);
    }
}
