/*
 * Shows a level-up notice with the new grade, an OK or a reward button depending on isReward, and
 * two grade icons; OnClose closes the popup and then calls the action passed to SetInfo.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// 레벨업
public class UIPopup_LevelUp : UIPopup {
    [SerializeField]
    private GameObject buttonOK;
    [SerializeField]
    private GameObject buttonReward;    

    [SerializeField]
    private Text gradeText;
    [SerializeField]
    private Image LevelGrade;
    [SerializeField]
    private Image LevelGradeSub;

    private Action closed;

    public void SetInfo(int grade, bool isReward, Action closePopup) {
        this.gradeText.text = grade.ToString();
        if (isReward) {
            this.buttonOK.SetActive(false);
            this.buttonReward.SetActive(true);            
        } else {
            this.buttonOK.SetActive(true);
            this.buttonReward.SetActive(false);
        }
        // 클래스 설정.
        int classLevel = (grade - 1) / 5;
        // If gradeIcon has no entry for that class, the previous class icon stays.
        if (MonoBehaviourSingleton<UIConfig>.instance.gradeIcon.Length > classLevel) {
            LevelGrade.sprite = MonoBehaviourSingleton<UIConfig>.instance.gradeIcon[classLevel];
        }

        LevelGradeSub.sprite = MonoBehaviourSingleton<UIConfig>.instance.gradeSubIcon[(grade - 1) % 5];
        this.closed = closePopup;
    }

    public void OnClose() {
        MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick();
        OnClosePopup();
        if (closed != null)
            closed();
    }   
    
}
