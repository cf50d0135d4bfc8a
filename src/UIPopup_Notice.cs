/*
 * Shows a localized message chosen by string code, with either an OK button alone or OK and
 * Cancel. The button pressed is reported to the callback: 1 for OK and 0 for Cancel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class UIPopup_Notice : UIPopup {
    
    [SerializeField]
    private Text notice;
    [SerializeField]
    private GameObject OKOnly;
    [SerializeField]
    private GameObject OKCancel;

    private Action<int> callbackResult;

    
    private void Start() {
    }

    private void Update() {
    }

    public void Open(UIPopupOKStype type, int stringCode, Action<int> callback = null) {
        // Text and font size come from the table for the current game language; a missing entry
        // shows "no data" and keeps the previous font size.
        LanguageInfo languageWord = Singleton<TableManager>.instance.GetLanguageWord(stringCode, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
        if (languageWord != null) {
            this.notice.text = languageWord.Text;
            this.notice.fontSize = languageWord.FontSize;
        } else {
            this.notice.text = "no data";
        }
        // Any other type value leaves both button groups as they were.
        if (type == UIPopupOKStype.OKOnly) {
            this.OKOnly.SetActive(true);
            this.OKCancel.SetActive(false);
        } else if (type == UIPopupOKStype.OKCancel) {
            this.OKOnly.SetActive(false);
            this.OKCancel.SetActive(true);
        }
        // With a null callback, the buttons only close the popup.
        this.callbackResult = callback;
    }

    public void OnOK() {
        MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick();
        OnClosePopup();
        if (callbackResult != null)
            callbackResult(1);
    }

    public void OnCancel() {
        MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick();
        OnClosePopup();
        if (callbackResult != null)
            callbackResult(0);
    }
}
