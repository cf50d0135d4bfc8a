/*
 * Base popup: OnClosePopup asks UIManager's popup controller to close, and ClosePopup is an empty
 * hook that subclasses override for their own cleanup.
 */
using UnityEngine;


public class UIPopup : MonoBehaviour {

    private void Start() {
    }

    private void Update() {
    }

    public virtual void OnClosePopup() {
        MonoBehaviourSingleton<UIManager>.instance.GetPopup.ClosePopup(false);
    }

    public virtual void ClosePopup() {
    }
}
