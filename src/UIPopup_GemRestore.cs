/*
 * Asks whether to restore gems, showing the amount, and reports the outcome to the callback given
 * to Open: 1 for OK and -1 for Cancel. OnAdsResult reports 1 after a successful ad and 0
 * otherwise, and closes the popup only on success.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIPopup_GemRestore : UIPopup {
    [SerializeField]
    private Text gemAmount;

    private Action<int> callbackResult;

    private void Start() {
    }

    private void Update() {
    }

    public void Open(int amount, Action<int> callback = null) {
        gemAmount.text = amount.ToString();
        this.callbackResult = callback;
    }

    public void OnOK() {
        MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick();
        // The popup is closed before the callback is called, here and in OnCancel.
        this.OnClosePopup();

        if (callbackResult != null) {
            callbackResult(1);
        }
    }

    public void OnCancel() {
        MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick();
        this.OnClosePopup();
        if (this.callbackResult != null)
            this.callbackResult(-1);
    }

    private void OnAdsResult(int adsResult) {
        // The loading UI is hidden whatever the ad result; a failed ad leaves the popup open and
        // reports 0.
        MonoBehaviourSingleton<UIManager>.instance.GetPopup.ShowLoadingUI(false);

        if (adsResult == 1) {
            MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("Ads_GemRestoreFinish");
            this.OnClosePopup();
            if (this.callbackResult != null) {
                this.callbackResult(1);
            }
        } else if (this.callbackResult != null) {
            this.callbackResult(0);
        }
    }
}
