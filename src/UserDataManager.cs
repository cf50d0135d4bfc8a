/*
 * Keeps the player's profile (UserData) and settings (UserEtcInfo) in memory and stores them in
 * PlayerPrefs: the profile as AES-encrypted JSON under one entry, the settings as plain JSON under
 * another. Load must run first; it restores both or creates and saves fresh ones. Init then
 * applies the loaded TableManager tables: it recomputes the grade, grants starting characters and
 * advances the login-day count. Most setters write through at once by calling Save or SaveEtcInfo.
 * Gold and gems each live in a two-part entry whose sum is the balance, and every read or change
 * uses the first list entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class UserDataManager : Immortal<UserDataManager>

{
    private UserData userData = new UserData();
    private UserEtcInfo userEtcInfo = new UserEtcInfo();
    /// <summary>
    /// The two characters at index 10 of the user key. It stays empty until SetUserKey, or Load
    /// with a 12-character key, fills it, and it is not part of the saved profile.
    /// </summary>
    private string countryCode = "";

    /// <summary>
    /// The setter changes memory only. The new value reaches storage with the next Save made by any
    /// other method.
    /// </summary>
    public int ShopChestRefreshTime
    {
        get { return userData.shopChestRefreshTime; }
        set { userData.shopChestRefreshTime = value; }
    }
    public int GetShopCardRefreshTime
    {
        get { return userData.shopCardRefreshTime; }
    }


    #region GET
    //유저키
    public string GetUserKey()
    {
        return userData.UserKey;
    }

    /// <summary>
    /// The key is assigned before Substring(10, 2) runs. A key shorter than 12 characters therefore
    /// throws after replacing the in-memory key but before Save.
    /// </summary>
    public void SetUserKey(string key)
    {
        userData.UserKey = key;
        countryCode = key.Substring(10,2);
        Save();
    }

    //닉네임
    public string GetNickName()
    {
        return userData.nickName;
    }

    public void SetNickName(string nickName)
    {
        userData.nickName = nickName;
        Save();
    }

    /// <summary>
    /// Appends the Base64 form of the nickname's UTF-8 bytes to the key. A nickname "ab" adds
    /// "YWI=".
    /// </summary>
    public string GetFullUserKey()
    {
        byte[] encodedNick = System.Text.UTF8Encoding.UTF8.GetBytes(userData.nickName);
        return userData.UserKey + Convert.ToBase64String(encodedNick);
    }
    //국가 코드
    public string GetCountryCode()
    {
        return countryCode;
    }
    //젬
    public int GetGem()
    {

        // The balance is the sum of both parts of the first entry, and a profile with no entry
        // reads as 0.
        if (userData.gemList.Count > 0)
        {
            return userData.gemList[0].value + userData.gemList[0].randValue;
        }
        else
        {
            return 0;
        }
    }

    //골드
    public int GetGold()
    {
        if (userData.goldList.Count > 0)
        {
            return userData.goldList[0].value + userData.goldList[0].randValue;
        }
        else
        {
            return 0;
        }
    }

    //계급
    public int GetGrade()
    {
        return userData.grade;
    }

    //경험치
    public int GetExp()
    {
        return userData.exp;
    }

    #endregion
    #region SYSTEM
    public void Load()
    {
        // An empty stored string means no saved profile, so the else branch builds and saves a new
        // one.
        string jsonData = PlayerPrefs.GetString("GemFighter", "");
        if (jsonData.Length > 0)
        {
            string key = "<LOCAL_SAVE_AES256_KEY_32_CHARS>";
            string json = AES256Cipher.AES_decrypt(jsonData, key);
            userData = JsonUtility.FromJson<UserData>(json);
        }
        else
        {
            // Each currency gets one entry whose random randValue (100 to 9999) is cancelled by an
            // equal negative value, so the starting balance is 0. With randgold 2500, value is
            // -2500 and randValue 2500; a later AddGold(300) makes GetGold return 300.
            userData = new UserData();
            int randgold = UnityEngine.Random.Range(100, 10000);
            userData.goldList.Add(new UserDataInt());
            userData.goldList[0].randValue = randgold;
            userData.goldList[0].value -= randgold;

            int randgem = UnityEngine.Random.Range(100, 10000);
            userData.gemList.Add(new UserDataInt());
            userData.gemList[0].randValue = randgem;
            userData.gemList[0].value -= randgem;

            userData.chestOpenStep = 1;
            // Sets the chest open time to 86400 * 10 units before the current time value.
            userData.chestOpenRemainTime = MonoBehaviourSingleton<TimeManager>.instance.GetCurrentTime()-(86400*10);

            Save();
        }
        // A loaded profile whose chestOpenStep reads 0 is raised to 1, matching the new-profile
        // default. This change is not saved here.
        if (userData.chestOpenStep == 0)
        {
            userData.chestOpenStep = 1;
        }

        string userEtcInfoData = PlayerPrefs.GetString("EtcUserInfo", "");
        if (userEtcInfoData.Length > 0)
        {
            userEtcInfo = JsonUtility.FromJson<UserEtcInfo>(userEtcInfoData);
        }
        else
        {
            // First launch: picks a language from the system setting, starts the login-day count
            // at 1, saves, and notifies GameManager of a new login day.
            userEtcInfo = new UserEtcInfo();
            SetDefaultLanguage();
            userEtcInfo.lastLoginDay = MonoBehaviourSingleton<TimeManager>.instance.GetCurrentDay();
            userEtcInfo.loginDay = 1;
            SaveEtcInfo();
            MonoBehaviourSingleton<GameManager>.instance.SetDayNewLogin();
        }

        // The country code is derived only when the stored key is exactly 12 characters long.
        if (userData.UserKey.Length == 12)
        {
            countryCode = userData.UserKey.Substring(10, 2);
        }
    }


    public void Save()
    {
        string data = JsonUtility.ToJson(userData);
        string key = "<LOCAL_SAVE_AES256_KEY_32_CHARS>";
        string enc = AES256Cipher.AES_encrypt(data, key);
        PlayerPrefs.SetString("GemFighter", enc);
    }

    public void SaveEtcInfo()
    {
        string data = JsonUtility.ToJson(userEtcInfo);
        PlayerPrefs.SetString("EtcUserInfo", data);
    }
    /// <summary>
    /// Finds the first level, in LvExpList's enumeration order, whose threshold exceeds exp, and
    /// takes the level before it. With thresholds {1:0, 2:100, 3:300}, exp 150 stops at level 3 and
    /// gives grade 2, while exp 500 matches nothing and gives the top level, 3.
    /// </summary>
    public void UpgradeGrade()
    {
        int nLv = 1;
        bool isFind = false;
        foreach (KeyValuePair<int, int> e in Singleton<TableManager>.instance.LvExpList)
        {
            if (userData.exp < e.Value)
            {
                nLv = (e.Key-1);
                isFind = true;
                break;
            }
        }
        if (!isFind)
        {
            nLv = Singleton<TableManager>.instance.LvExpList.Count;
        }

        // Keeps the grade between 1 and the number of levels. This also covers an empty table,
        // which would otherwise give 0.
        if (nLv < 1)
        {
            nLv = 1;
        }
        else if (nLv > Singleton<TableManager>.instance.LvExpList.Count)
        {
            nLv = Singleton<TableManager>.instance.LvExpList.Count;
        }

        // Saves only when the grade actually changes.
        if (nLv != userData.grade)
        {
            userData.grade = nLv;
            Save();
        }
    }
    #endregion
    #region GET_SET
    //젬
    public int AddGem(int amount)
    {
        // Needs gemList to have an entry, as Load creates for a new profile. The new balance is
        // returned.
        userData.gemList[0].value += amount;
        Save();

        return GetGem();
    }
    //골드
    public int AddGold(int amount)
    {
        userData.goldList[0].value += amount;
        Save();

        return GetGold();
    }
    //경험치
    public void AddExp(int exp)
    {
        userData.exp += exp;
        Save();
    }

    /// <summary>
    /// Reads TableManager's character and level tables, so run it after the tables have finished
    /// loading. Otherwise no characters are granted and the grade falls back to 1.
    /// </summary>
    public void Init()
    {
        UpgradeGrade();
        foreach (KeyValuePair<int, TableCharacterInfo> ch in Singleton<TableManager>.instance.CharacterList)
        {
            // Grants characters that unlock at level 1 and are marked default. AddNewCharacter
            // ignores characters the player already owns.
            if (ch.Value.UnlockLv == 1 && ch.Value.isDefault == 1)
            {
                AddNewCharacter(ch.Value.No);
            }
        }


        MonoBehaviourSingleton<TimeManager>.instance.GetCurrentDay();
        // Advances loginDay by the number of days elapsed: last day 10, today 13 and loginDay 4
        // give loginDay 7.
        if (userEtcInfo.lastLoginDay != MonoBehaviourSingleton<TimeManager>.instance.GetCurrentDay())
        {
            userEtcInfo.loginDay += (MonoBehaviourSingleton<TimeManager>.instance.GetCurrentDay() - userEtcInfo.lastLoginDay);
            userEtcInfo.lastLoginDay = MonoBehaviourSingleton<TimeManager>.instance.GetCurrentDay();
            SaveEtcInfo();
            MonoBehaviourSingleton<GameManager>.instance.SetDayNewLogin();
        }
    }
    public bool UseGold(int amount)
    {
        // A cost equal to the balance is allowed and leaves 0. When false is returned, nothing is
        // changed or saved.
        if (GetGold() < amount)
        {
            return false;
        }

        userData.goldList[0].value -= amount;
        Save();

        return true;
    }
    public bool UseGem(int amount)
    {
        if (GetGem() < amount)
        {
            return false;
        }
        userData.gemList[0].value -= amount;
        Save();
        return true;
    }

    #endregion

    #region Character
    /// <summary>
    /// Builds a new list on each call, so a caller can change or clear it without touching the
    /// profile.
    /// </summary>
    public List<int> GetUserCharacterNoList()
    {
        List<int> ret = new List<int>();
        for (int i = 0; i < userData.characterList.Count; i++)
        {
            ret.Add(userData.characterList[i].characterNo);
        }

        return ret;
    }

    /// <summary>
    /// Searches the owned list for the first matching characterNo; returns null if the character is
    /// not owned.
    /// </summary>
    public UserCharacterInfo GetCharacterInfo(int characterIndex)
    {
        for (int i = 0; i < userData.characterList.Count; i++)
        {
            if (userData.characterList[i].characterNo == characterIndex)
            {
                return userData.characterList[i];
            }
        }
        return null;
    }
    /// <summary>
    /// A new character starts at lv 1 with amount 0. A character already owned is left as it is and
    /// nothing is saved.
    /// </summary>
    public void AddNewCharacter(int characterIndex)
    {
        UserCharacterInfo chInfo = GetCharacterInfo(characterIndex);
        if (chInfo == null)
        {
            chInfo = new UserCharacterInfo();
            chInfo.characterNo = characterIndex;
            chInfo.lv = 1;
            userData.characterList.Add(chInfo);
            Save();
        }
    }
    public void SetCharacterLv(int characterNo, int lv)
    {
        UserCharacterInfo chInfo = GetCharacterInfo(characterNo);
        if (chInfo != null)
        {
            chInfo.lv = lv;
            Save();
        }
    }
    public void AddCharacterCardAmount(int characterNo, int amount)
    {
        UserCharacterInfo chInfo = GetCharacterInfo(characterNo);
        if (chInfo != null)
        {
            chInfo.amount += amount;
            Save();
        }
    }
    /// <summary>
    /// Floors the average level: levels 3, 4 and 4 sum to 11, and 11 / 3 gives 3. With no
    /// characters it returns 1.
    /// </summary>
    public int GetCharacterLvAvg()
    {
        if(userData.characterList.Count == 0)
        {
            return 1;
        }
        int levelSum = 0;
        for (int i = 0; i < userData.characterList.Count; i++)
        {
            levelSum += userData.characterList[i].lv;
        }
        return Mathf.FloorToInt((float)levelSum/ userData.characterList.Count);
    }
    public UserCharacterShowAdsInfo GetCharacterShowAdsInfo(int characterNo)
    {
        for (int i = 0; i < userData.characterShowAdsList.Count; i++)
        {
            if (userData.characterShowAdsList[i].characterNo == characterNo)
            {
                return userData.characterShowAdsList[i];
            }
        }
        return null;
    }
    public int GetCharacterShowAdsCount(int characterNo)
    {
        UserCharacterShowAdsInfo chInfo = GetCharacterShowAdsInfo(characterNo);
        if (chInfo != null)
        {
            return chInfo.count;
        }
        return 0;
    }
    /// <summary>
    /// Creates the record with count 1 on a character's first call and increments it afterwards.
    /// </summary>
    public void AddCharacterShowAdsAmount(int characterNo)
    {
        UserCharacterShowAdsInfo chInfo = GetCharacterShowAdsInfo(characterNo);
        if (chInfo != null)
        {
            chInfo.count++;
            Save();
        }
        else
        {
            chInfo = new UserCharacterShowAdsInfo();
            chInfo.characterNo = characterNo;
            chInfo.count = 1;
            userData.characterShowAdsList.Add(chInfo);
            Save();
        }
    }

    #endregion

    #region ChestOpen
    /// <summary>
    /// Stores the step and stamps the open time one unit before the current time value.
    /// </summary>
    public void UpdateOpenChest(int step)
    {
        userData.chestOpenStep = step;
        userData.chestOpenRemainTime = MonoBehaviourSingleton<TimeManager>.instance.GetCurrentTime() - 1;
        Save();
    }
    public int GetChestStep()
    {
        return userData.chestOpenStep;
    }
    public int GetChestOpenTime()
    {
        return userData.chestOpenRemainTime;
    }

    

    #endregion

    /// <summary>
    /// Rebuilds the card slots from scratch. Candidates are card-shop products with Category 2
    /// whose item is a character the player owns.
    /// </summary>
    public void SetShopCardList()
    {
        userData.shopCardList.Clear();

        List<int> items = new List<int>();
        foreach (KeyValuePair<int, TableChestShopInfo> ch in Singleton<TableManager>.instance.ChestShopProductList)
        {
            if (ch.Value.Category == 2)
            {
                if(ch.Value.ItemType == GameObjectType.character)
                {
                    if (GetCharacterInfo(ch.Value.Item) != null)
                    {
                        items.Add(ch.Value.ProductNo);
                    }
                }
            }
        }

        // Draws up to GetCardSlotAmount distinct products at random without replacement, so fewer
        // candidates than slots leaves slots unfilled. Each card starts in state 0.
        for(int i = 0; i < MonoBehaviourSingleton<GameConfig>.instance.GetCardSlotAmount; i++)
        {
            if(items.Count == 0)
            {
                break;
            }
            int index = UnityEngine.Random.Range(0, items.Count);
            UserShopCardInfo uInfo = new UserShopCardInfo();
            uInfo.cardNo = items[index];
            uInfo.state = 0;
            userData.shopCardList.Add(uInfo);
            items.RemoveAt(index);
        }
        userData.shopCardRefreshTime = MonoBehaviourSingleton<TimeManager>.instance.GetCurrentTime();

        Save();
    }

    /// <summary>
    /// Returns the stored list itself, so any change a caller makes to it changes the profile.
    /// </summary>
    public List<UserShopCardInfo> GetShopCardList()
    {
        return userData.shopCardList;
    }
    /// <summary>
    /// Only the first card with that number is updated, and Save runs only when a card matches.
    /// </summary>
    public void SetShopCardState(int cardNo, int state)
    {
        for (int i = 0; i < userData.shopCardList.Count; i++)
        {
            if (userData.shopCardList[i].cardNo == cardNo)
            {
                userData.shopCardList[i].state = state;
                Save();
                break;
            }
        }
    }

    /// <summary>
    /// An unknown card returns 0, the same value a new card holds.
    /// </summary>
    public int GetShopCardState(int cardNo)
    {
        for (int i = 0; i < userData.shopCardList.Count; i++)
        {
            if (userData.shopCardList[i].cardNo == cardNo)
            {
                return userData.shopCardList[i].state;
            }
        }
        return 0;
    }

    /// <summary>
    /// Lists unowned dayLogin characters whose Price, read as a count of login days, is reached:
    /// Price 7 qualifies when loginDay is 7 or more.
    /// </summary>
    public List<int> GetDayLoginUnlockCharacter()
    {
        List<int> ret=new List<int>();
        foreach (KeyValuePair<int, TableCharacterInfo> ch in Singleton<TableManager>.instance.CharacterList)
        {
            if (ch.Value.PriceType == ItemPriceType.dayLogin)
            {
                UserCharacterInfo cInfo = GetCharacterInfo(ch.Key);
                if (cInfo == null)
                {
                    if (userEtcInfo.loginDay >= ch.Value.Price)
                    {
                        ret.Add(ch.Key);
                    }
                }
            }
        }

        return ret;
    }
    /// <summary>
    /// Lists unowned default characters whose UnlockLv is at or below the current grade.
    /// </summary>
    public List<int> GetLvUpUnlockCharacter()
    {
        List<int> ret = new List<int>();
        foreach (KeyValuePair<int, TableCharacterInfo> ch in Singleton<TableManager>.instance.CharacterList)
        {
            UserCharacterInfo cInfo = GetCharacterInfo(ch.Key);
            if (cInfo == null)
            {
                if (ch.Value.UnlockLv <= GetGrade() && ch.Value.isDefault == 1)
                {
                    ret.Add(ch.Key);
                }
            }
        }

        return ret;
    }
    /// <summary>
    /// True if any unowned default character unlocks above level 1, whatever the current grade is.
    /// </summary>
    public bool IsLvUpUnlockCharacter()
    {
        foreach (KeyValuePair<int, TableCharacterInfo> ch in Singleton<TableManager>.instance.CharacterList)
        {
            UserCharacterInfo cInfo = GetCharacterInfo(ch.Key);
            if (cInfo == null)
            {
                if (ch.Value.UnlockLv > 1 && ch.Value.isDefault == 1)
                {
                    return true;
                }
            }
        }

        return false;
    }
    #region
    /// <summary>
    /// Only clears the stored strings; the in-memory profile stays until the next Load, which starts a new one.
    /// </summary>
    public void ResetData()
    {
        PlayerPrefs.SetString("GemFighter", "");
        PlayerPrefs.SetString("EtcUserInfo", "");
    }
    #endregion
    #region SETTING
    /// <summary>
    /// Allows a nickname change only while the change count is still 0.
    /// </summary>
    public bool ChangeNickNameEnable()
    {
        if (userEtcInfo.changeNickNameCount == 0)
        {
            return true;
        }
        return false;
    }
    public void UpdateChangeNickName()
    {
        userEtcInfo.changeNickNameCount++;
        SaveEtcInfo();
    }
    public int GetSoundState()
    {
        return userEtcInfo.soundState;
    }
    public void SetSoundState(int state)
    {
        userEtcInfo.soundState = state;
        SaveEtcInfo();
    }
    public int GetNotificationState()
    {
        return userEtcInfo.notificationState;
    }
    public void SetNotificationState(int state)
    {
        userEtcInfo.notificationState = state;
        SaveEtcInfo();
    }
    public LanguageType GetLanguageType()
    {
        return (LanguageType)userEtcInfo.languageType;
    }
    public void SetLanguageState(LanguageType languageType)
    {
        userEtcInfo.languageType = (int)languageType;
        SaveEtcInfo();
    }
    public int GetReviewState()
    {
        return 1;
    }
    public void SetReviewState(int state)
    {
        userEtcInfo.reviewState = state;
        SaveEtcInfo();
    }
#endregion

    public void UpdateBattleCount()
    {
        userEtcInfo.battleCount++;
        SaveEtcInfo();
    }
    public int GetBattleCount()
    {
        return userEtcInfo.battleCount;
    }
    public void UpdateEnemyIndex(int enemyIndex)
    {
        userEtcInfo.enemyIndex = enemyIndex;
        SaveEtcInfo();
    }
    public int GetEnemyIndex()
    {
        return userEtcInfo.enemyIndex;
    }

    public int GetLoginDay()
    {
        return userEtcInfo.loginDay;
    }

    public void UpdateGoldCoupon()
    {
        userData.useGoldCoupon = 1;
        Save();
    }
    public int GetGoldCoupon()
    {
        return userData.useGoldCoupon;
    }


    /// <summary>
    /// Maps the device language to a LanguageType. SystemLanguage.Chinese selects traditional
    /// (ZH_cht). Any language not listed leaves languageType at its current value, which is 0 on a
    /// new UserEtcInfo.
    /// </summary>
    private void SetDefaultLanguage()
    {
        if (Application.systemLanguage == SystemLanguage.Korean)
        {
            userEtcInfo.languageType = (int)LanguageType.KOR;
            return;
        }
        if (Application.systemLanguage == SystemLanguage.English)
        {
            userEtcInfo.languageType = (int)LanguageType.ENG;
            return;
        }
        if (Application.systemLanguage == SystemLanguage.French)
        {
            userEtcInfo.languageType = (int)LanguageType.FR;
            return;
        }
        if (Application.systemLanguage == SystemLanguage.Spanish)
        {
            userEtcInfo.languageType = (int)LanguageType.ES;
            return;
        }
        if (Application.systemLanguage == SystemLanguage.German)
        {
            userEtcInfo.languageType = (int)LanguageType.DE;
            return;
        }
        if (Application.systemLanguage == SystemLanguage.Chinese)
        {
            userEtcInfo.languageType = (int)LanguageType.ZH_cht;
            return;
        }
        if (Application.systemLanguage == SystemLanguage.ChineseSimplified)
        {
            userEtcInfo.languageType = (int)LanguageType.ZH_chs;
            return;
        }
        if (Application.systemLanguage == SystemLanguage.Russian)
        {
            userEtcInfo.languageType = (int)LanguageType.RU;
            return;
        }
        if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            userEtcInfo.languageType = (int)LanguageType.JA;
            return;
        }
        if (Application.systemLanguage == SystemLanguage.Arabic)
        {
            userEtcInfo.languageType = (int)LanguageType.AR_XA;
            return;
        }
        if (Application.systemLanguage == SystemLanguage.Vietnamese)
        {
            userEtcInfo.languageType = (int)LanguageType.VI;
        }
    }
    /// <summary>
    /// Exports only the profile, not the settings, as encrypted JSON under a key that is separate
    /// from the local save's key.
    /// </summary>
    public string GetUserInfoSaveData()
    {
        string data = JsonUtility.ToJson(userData);
        string key = "<BACKUP_DATA_AES256_KEY_32CHARS>";

        return AES256Cipher.AES_encrypt(data, key);
    }

    /// <summary>
    /// Replaces the whole in-memory profile with the decrypted import, then saves it under the
    /// local save entry.
    /// </summary>
    public void SetUserInfoSaveData(string data)
    {
        string key = "<BACKUP_DATA_AES256_KEY_32CHARS>";

        string json = AES256Cipher.AES_decrypt(data, key);
        userData = JsonUtility.FromJson<UserData>(json);

        Save();
    }
}
