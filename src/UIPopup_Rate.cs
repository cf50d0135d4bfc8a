/*
 * Review prompt: it sets the review state to 1 when it starts and again after opening the app's
 * Google Play page, then closes.
 */
using UnityEngine;

public class UIPopup_Rate : UIPopup {
    private void Start() {
        Immortal<UserDataManager>.instance.SetReviewState(1);
    }

    private void Update() {
    }

    public void OnReview() {
        Application.OpenURL(string.Format("https://play.google.com/store/apps/details?id={0}", Application.identifier));
        this.OnClosePopup();
        Immortal<UserDataManager>.instance.SetReviewState(1);
    }
}
