/*
 * Lets the player edit their nickname. Open loads the current name into the input field, and
 * disallowed characters are dropped as they are typed. OnOK checks the length, stores the new name
 * locally and asks RankDataManager to move the ranking entry from the old full user key to the new
 * one. The popup closes at once without waiting for the server. The later callback either
 * broadcasts a ChangeNickName message and refreshes the player's rank info, or puts the old name
 * back.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class UIPopup_ChangeNickName : UIPopup {
    [SerializeField]
    private InputField inputNickName;
    [SerializeField]
    private Text alertMsg;

    private string nickName;

    // Use this for initialization
    private void Start() {
        // 입력한 닉네에 허용하지 않는 문자열 제거
        inputNickName.onValidateInput += (string input, int charIndex, char addedChar) => {
            return MyValidate(addedChar);
        };
    }

    // Update is called once per frame
    private void Update() {
    }

    // 입력중인 문자 체크
    private char MyValidate(char charToValidate) {
        // ~!@#$%^&*()=+|\\/:;?\"<>' 포함 불가
        if (new Regex("[~!@\\#$%^&*\\()\\=+|\\\\/:;?\"<>']").IsMatch(charToValidate.ToString()))
            charToValidate = '\0';

        // A blocked character comes back as '\0', which InputField takes as a rejection, so it
        // never reaches the text.
        return charToValidate;
    }

    public void Open() {
        this.nickName = Immortal<UserDataManager>.instance.GetNickName();
        this.inputNickName.text = this.nickName;
    }

    public void OnOK() {
        MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick();
        // 한글자도 없을때
        if (this.inputNickName.text.Length == 0) {
            // An empty name or one longer than 14 characters returns without closing, so the popup
            // stays open for the player to correct it.
            return;
        }
        // 최대 14 자 까지
        if (this.inputNickName.text.Length > 14) {
            return;
        }
        // The comparison is ordinal; if the name is unchanged, no request is sent and the popup
        // just closes.
        if (string.Compare(this.nickName, this.inputNickName.text) != 0) {
            // 서버 네트워크에 닉네임
            MonoBehaviourSingleton<UIManager>.instance.GetPopup.ShowLoadingUI(true);

            // The key is read before SetNickName and again after it, so the request receives the
            // key from before the change and the key from after it.
            string prevUserKey = Immortal<UserDataManager>.instance.GetFullUserKey();
            string prevNickName = Immortal<UserDataManager>.instance.GetNickName();
            // The new name is stored before the server answers; any result other than 1 restores
            // prevNickName.
            Immortal<UserDataManager>.instance.SetNickName(this.inputNickName.text);
            // 네트워크 네임 변경 처리.
            MonoBehaviourSingleton<RankDataManager>.instance.RequestChangeNickName(prevUserKey, Immortal<UserDataManager>.instance.GetFullUserKey(), delegate (int result) {
                MonoBehaviourSingleton<UIManager>.instance.GetPopup.ShowLoadingUI(false);
                if (result == 1) {
                    UIMessage message = new UIMessage();
                    message.messageID = UIMessageDefine.ChangeNickName;
                    Immortal<UIMessageProcess>.instance.ProcessMessage(message);

                    Immortal<UserDataManager>.instance.UpdateChangeNickName();
                    MonoBehaviourSingleton<UIManager>.instance.GetPopup.UpdateRankMyInfo(prevUserKey);
                } else {
                    Immortal<UserDataManager>.instance.SetNickName(prevNickName);
                }
            });
        }
        // This runs right after the request is sent, so the popup has already closed when the
        // callback arrives.
        this.OnClosePopup();
    }

    public void OnCancel() {
        MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick();
        this.OnClosePopup();
    }

}
