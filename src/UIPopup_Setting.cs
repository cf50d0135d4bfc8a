/*
 * Drives the settings popup. Open fills each row's label from the language table for the current
 * language, appends a state suffix taken from UserDataManager or from the GooglePlayGame login,
 * and hides the gold/gem bar and the level/exp display. ClosePopup shows those two again. The
 * label text without its suffix is cached in string fields, so the toggle handlers can rebuild a
 * label without another table lookup. Save, load and the Google Play button check the login first;
 * if not logged in, they start GooglePlayGame initialization and refresh the Google Play row when
 * it calls back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityInApp;

///<summary>
/// 설정 팝업 
/// </summary>
public class UIPopup_Setting : UIPopup
{
    [SerializeField] Text Sound;
    [SerializeField] Text Notification;
    [SerializeField] Text Language;
    [SerializeField] Text GooglePlay;
    [SerializeField] Text Review;
    [SerializeField] Text Coupon;
    [SerializeField] GameObject GooglePlayButton;
    [SerializeField] GameObject InAppRestoreButton;
    [SerializeField] GameObject GameSaveLoad;
    [SerializeField] GameObject CouponInput;
    [SerializeField] InputField inputCoupon;

    /// <summary>
    /// Label text before any state suffix, captured by the matching Set* method. OnSound and
    /// OnNotification append a new suffix to these, so a label never accumulates suffixes across
    /// toggles.
    /// </summary>
    string sound;
    string notification;
    string language;
    string googleplay;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Open()
    {
        // Visibility is reset on every open. GameSaveLoad starts hidden here and SetGooglePlay
        // below turns it on only when logged in, so this line must stay before that call.
        GooglePlayButton.SetActive(true);
        InAppRestoreButton.SetActive(false);
        GameSaveLoad.SetActive(false);
        CouponInput.SetActive(true);

        // Each Set* call reads the language type from GameManager, so the rows follow the language
        // active at the moment of opening.
        SetSound();
        SetNotification();
        SetLanguage();
        SetGooglePlay();

        // Hidden while the popup is open; ClosePopup shows it again.
        MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.Show(false);

        SetReview();

        // Clears any coupon text left from a previous opening.
        inputCoupon.text = "";

        MonoBehaviourSingleton<UIManager>.instance.ShowLvExp(false);
    }

    #region OnClick

    public void OnClose()
    {
        // Plays the click sound before handing off to the base OnClosePopup.
        MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick();

        OnClosePopup();
    }

    public override void ClosePopup()
    {
        // Undoes the two hides done in Open.
        MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.Show(true);

        MonoBehaviourSingleton<UIManager>.instance.ShowLvExp(true);

        
    }

    public void OnReset()
    {
        // Resets user data directly; this method has no confirmation step.
        Immortal<UserDataManager>.instance.ResetData();
    }

    #endregion

    #region Event

    void SetSound()
    {
        // Looks up word 402 for the current language. On a miss the label reads "no data" and
        // keeps its previous font size. The base text is cached in sound before the suffix is
        // added: sound state 0 gets the first suffix and any other value gets the second, the same
        // mapping OnSound uses.
        LanguageInfo tableInfoLanguage = Singleton<TableManager>.instance.GetLanguageWord(402, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);

        if (tableInfoLanguage != null)
        {
            Sound.text = tableInfoLanguage.Text;
            Sound.fontSize = tableInfoLanguage.FontSize;
        }
        else
        {
            Sound.text = "no data";
        }
        sound = Sound.text;

        if (Immortal<UserDataManager>.instance.GetSoundState() == 0)
        {
            Sound.text += "开";
        }
        else
        {
            Sound.text += "关";
        }
    }

    void SetNotification()
    {
        // Same pattern as SetSound with word 403. Notification state 0 shows ON and any other
        // value shows OFF.
        LanguageInfo tableInfoLanguage = Singleton<TableManager>.instance.GetLanguageWord(403, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);

        if (tableInfoLanguage != null)
        {
            Notification.text = tableInfoLanguage.Text;
            Notification.fontSize = tableInfoLanguage.FontSize;
        }
        else
        {
            Notification.text = "no data";
        }
        notification = Notification.text;

        if (Immortal<UserDataManager>.instance.GetNotificationState() == 0)
        {
            Notification.text += "ON";
        }
        else
        {
            Notification.text += "OFF";
        }
    }
    
    void SetLanguage()
    {
        // The language row shows only its label and has no state suffix.
        LanguageInfo tableInfoLanguage = Singleton<TableManager>.instance.GetLanguageWord(404, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);

        if (tableInfoLanguage != null)
        {
            Language.text = tableInfoLanguage.Text;
            Language.fontSize = tableInfoLanguage.FontSize;
        }
        else
        {
            Language.text = "no data";
        }
        language = Language.text;
    }

    void SetGooglePlay()
    {
        // Besides the label, this also sets GameSaveLoad visibility, so save/load appears only
        // while logged in. Every Google Play callback in this class calls it to resync both.
        LanguageInfo tableInfoLanguage = Singleton<TableManager>.instance.GetLanguageWord(405, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);

        if (tableInfoLanguage != null)
        {
            GooglePlay.text = tableInfoLanguage.Text;
            GooglePlay.fontSize = tableInfoLanguage.FontSize;
        }
        else
        {
            GooglePlay.text = "no data";
        }
        googleplay = GooglePlay.text;

        if(MonoBehaviourSingleton<GooglePlayGame>.instance.IsLogin())
        {
            GooglePlay.text += "ON";
            GameSaveLoad.SetActive(true);
        }
        else
        {
            GooglePlay.text += "OFF";
            GameSaveLoad.SetActive(false);
        }
    }

    void SetReview()
    {
        // Label only; nothing is cached, because the review row never changes state.
        LanguageInfo tableInfoLanguage = Singleton<TableManager>.instance.GetLanguageWord(406, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);

        if (tableInfoLanguage != null)
        {
            Review.text = tableInfoLanguage.Text;
            Review.fontSize = tableInfoLanguage.FontSize;
        }
        else
        {
            Review.text = "no data";
        }
    }

    #endregion

    #region OnClick Handler

    /// <summary>
    /// SoundON/OFF버튼 이벤트 핸들러
    /// </summary>
    public void OnSound()
    {
        MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick();

        // Flips the stored state between 0 and 1 and pauses or resumes all audio through
        // AudioListener.pause, where state 1 pauses. The text is rebuilt from the cached sound
        // field, so SetSound must have run first; otherwise the label would show only the suffix.
        if (Immortal<UserDataManager>.instance.GetSoundState() == 0)
        {
            Immortal<UserDataManager>.instance.SetSoundState(1);
            Sound.text = sound + "关";
            AudioListener.pause = true;
        }
        else
        {
            Immortal<UserDataManager>.instance.SetSoundState(0);
            Sound.text = sound + "开";
            AudioListener.pause = false;
        }
    }

    /// <summary>
    /// NotificationON/OFF버튼 이벤트 핸들러
    /// </summary>
    public void OnNotification()
    {
        MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick();

        // Toggles only the stored setting and its label; nothing else is changed here.
        if (Immortal<UserDataManager>.instance.GetNotificationState() == 0)
        {
            Immortal<UserDataManager>.instance.SetNotificationState(1);
            Notification.text = notification + "OFF";
        }
        else
        {
            Immortal<UserDataManager>.instance.SetNotificationState(0);
            Notification.text = notification + "ON";
        }
    }

    /// <summary>
    /// Language버튼 이벤트 핸들러
    /// </summary>
    public void OnLanguage()
    {
        MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick();

        // Cycles through language indices 0 to 10. For example, 10 becomes 11, which wraps to 0.
        // LocalizeManager is switched before the user setting is stored, and then every row is
        // rebuilt with fresh table lookups.
        int state = (int)Immortal<UserDataManager>.instance.GetLanguageType();

        state++;

        if (state >= 11)
        {
            state = 0;
        }

        MonoBehaviourSingleton<LocalizeManager>.instance.ChangeLanguage((LanguageType)state);
        Immortal<UserDataManager>.instance.SetLanguageState((LanguageType)state);

        SetSound();
        SetNotification();
        SetLanguage();
        SetGooglePlay();
        SetReview();
    }

    /// <summary>
    /// 구글 플레이 연동 버튼 이벤트 핸들러
    /// </summary>
    public void OnGooglePlay()
    {
        MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick();

        // Logging out is followed by an immediate refresh. Logging in is asynchronous, so the row
        // is refreshed inside the callback whatever result it reports.
        if (MonoBehaviourSingleton<GooglePlayGame>.instance.IsLogin())
        {
            MonoBehaviourSingleton<GooglePlayGame>.instance.LogoutGPGS();

            SetGooglePlay();
        }
        else
        {
            MonoBehaviourSingleton<GooglePlayGame>.instance.InitializeGPGS(delegate (bool result)
            {
                SetGooglePlay();
            });
        }
    }

    /// <summary>
    /// 이벤트 핸들러
    /// </summary>
    public void OnReview()
    {
        MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick();

        // Builds the store details page address from this app's bundle identifier and opens it.
        var ratingsLink = string.Format("https://play.google.com/store/apps/details?id={0}",Application.identifier);
        
        Application.OpenURL(ratingsLink);
    }
    
    #endregion

    /// <summary>
    ///BuyRestore 버튼 이벤트 핸들러
    /// </summary>
    public void OnInAppRestore()
    {
        // The callback shows notice 51 whatever result code comes back.
        MonoBehaviourSingleton<InAppPurchase>.instance.RestorePurchases(delegate (int result)
        {  
            MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_Notice(UIPopupOKStype.OKOnly, 51, null);
        });
    }

    /// <summary>
    ///게임 데이터 세이브 버튼 이벤트 핸들러
    /// </summary>
    public void OnSave()
    {
        if (MonoBehaviourSingleton<GooglePlayGame>.instance.IsLogin())
        {
            // Serializes user data, then shows the loading UI until the save callback hides it.
            // Result 1 shows notice 445 and result 0 shows notice 453; any other value only hides
            // the loading UI.
            string saveData = Immortal<UserDataManager>.instance.GetUserInfoSaveData();

            MonoBehaviourSingleton<UIManager>.instance.GetPopup.ShowLoadingUI(true);

            MonoBehaviourSingleton<GooglePlayGame>.instance.SaveGameData(saveData,
                delegate (int result)
                {
                    MonoBehaviourSingleton<UIManager>.instance.GetPopup.ShowLoadingUI(false);

                    if (result == 1)
                    {
                        MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_Notice(UIPopupOKStype.OKOnly, 445, null);
                    }
                    else if (result == 0)
                    {
                        MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_Notice(UIPopupOKStype.OKOnly, 453, null);
                    }
                });
        }
        else
        {
            MonoBehaviourSingleton<GooglePlayGame>.instance.InitializeGPGS(delegate (bool result)
            {
                SetGooglePlay();
            });
        }
    }

    /// <summary>
    ///게임 데이터 로드 버튼 이벤트 핸들러
    /// </summary>
    public void OnLoad()
    {
        if (MonoBehaviourSingleton<GooglePlayGame>.instance.IsLogin())
        {
            // Asks for confirmation with notice 446, and only result 1 continues. A null load
            // result shows 453. Otherwise notice 447 is shown, and only when it is confirmed is
            // the data applied and the game reloaded. A throw from either step shows 453, while
            // the outer try covers only opening the notice.
            MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_Notice(UIPopupOKStype.OKCancel, 446, delegate (int result) 
            {
                if (result == 1)
                {
                    MonoBehaviourSingleton<UIManager>.instance.GetPopup.ShowLoadingUI(true);

                    MonoBehaviourSingleton<GooglePlayGame>.instance.LoadGameData(delegate (string loadResult)
                    {
                        MonoBehaviourSingleton<UIManager>.instance.GetPopup.ShowLoadingUI(false);

                        if (loadResult != null)
                        {
                            try
                            {
                                MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_Notice(UIPopupOKStype.OKOnly, 447, delegate (int confirm) 
                                {
                                    try
                                    {
                                        Immortal<UserDataManager>.instance.SetUserInfoSaveData(loadResult);
                                        MonoBehaviourSingleton<GameManager>.instance.ReLoadGame();
                                    }
                                    catch (System.Exception)
                                    {
                                        MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_Notice(UIPopupOKStype.OKOnly, 453, null);
                                    }
                                });                        
                            }
                            catch (System.Exception)
                            {
                                MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_Notice(UIPopupOKStype.OKOnly, 453, null);
                            }
                        }
                        else
                        {
                            MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_Notice(UIPopupOKStype.OKOnly, 453, null);
                        }                        
                    });
                }
            });
        }
        else
        {
            MonoBehaviourSingleton<GooglePlayGame>.instance.InitializeGPGS(delegate (bool result)
            {
                SetGooglePlay();
            });
        }
    }

    public void OnCouponEnter()
    {
        // Accepts only input lengths 15 to 20 inclusive; for example, 14 characters is rejected
        // and 20 is accepted.
        if (inputCoupon.text.Length <= 14 || inputCoupon.text.Length > 20)
        {
            return;
        }
        
        // Any accepted code containing "gold", in any letter case, grants 5000 gold, but only
        // while GetGoldCoupon is 0. UpdateGoldCoupon then records the use. If it was already used,
        // nothing happens and the text stays in the field.
        if (inputCoupon.text.ToLower().Contains("gold"))
        {
            if (Immortal<UserDataManager>.instance.GetGoldCoupon() == 0)
            {
                Immortal<UserDataManager>.instance.AddGold(5000);
                MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshGold(5000);

                Immortal<UserDataManager>.instance.UpdateGoldCoupon();

                inputCoupon.text = "";

                MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("CouponGold");
            }
        }
        else
        {
            // Walks CharacterList in dictionary order and grants the first character with
            // isDefault 2 that the user does not own yet. The break limits this to one character
            // per entry. If all such characters are owned, nothing happens and the input is kept.
            foreach (KeyValuePair<int, TableCharacterInfo> character in Singleton<TableManager>.instance.CharacterList)
            {
                if (character.Value.isDefault == 2)
                {                    
                    if (Immortal<UserDataManager>.instance.GetCharacterInfo(character.Key) == null)
                    {
                        Immortal<UserDataManager>.instance.AddNewCharacter(character.Key);

                        MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_GetCharacter(character.Key, delegate (int result)
                        {
                            // Hides the gold/gem bar again after the get-character popup closes,
                            // because the settings popup is still open.
                            MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.Show(false);
                        });

                        inputCoupon.text = "";

                        MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("CouponCharacter");
                        MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("GetCharacter_" + character.Key.ToString());
                        break;
                    }
                }
            }
        }
    }
}
