/*
 * Serializable plain data classes for the player's saved state, read and written as JSON by
 * UserDataManager. UserData holds the profile that is stored encrypted, and UserEtcInfo holds
 * settings and counters stored as plain JSON.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class UserBasicInfo
{
    public int gem;
    public int gold;
}

[Serializable]
public class UserCharacterInfo
{
    public int characterNo;
    public int lv;
    public int amount;
}

[Serializable]
public class UserFreeCharacterInfo
{
    public int characterNo;
}

[Serializable]
public class UserCharacterShowAdsInfo
{
    public int characterNo;
    public int count;
}

[Serializable]
public class UserShopCardInfo
{
    public int cardNo;
    public int state;       // ShopCardState
}

/// <summary>
/// An amount kept as two parts. UserDataManager reads the balance as value + randValue, so
/// randValue 2500 with value -2500 means a balance of 0.
/// </summary>
[Serializable]
public class UserDataInt
{
    public int value;
    public int randValue;
}

[Serializable]
public class UserData
{
    public string UserKey;
    public string nickName;
    public int grade;
    public int exp;

    public List<UserDataInt> goldList;
    public List<UserDataInt> gemList;
    public List<UserCharacterInfo> characterList;

    public List<UserShopCardInfo> shopCardList;
    public int shopChestRefreshTime;
    public int shopCardRefreshTime;

    public int openFreeChestState;      // 보상이 아니라 상태여야함

    public List<UserCharacterShowAdsInfo> characterShowAdsList;

    public int chestOpenStep;
    public int chestOpenRemainTime;

    public int useGoldCoupon;

    /// <summary>
    /// Starts every list empty rather than null, and starts grade and chestOpenStep at 1.
    /// </summary>
    public UserData()
    {
        UserKey = "";
        nickName = "您";
        grade = 1;
        goldList = new List<UserDataInt>();
        gemList = new List<UserDataInt>();
        characterList = new List<UserCharacterInfo>();
        shopCardList = new List<UserShopCardInfo>();
        characterShowAdsList = new List<UserCharacterShowAdsInfo>();
        chestOpenStep = 1;
    }
}

[Serializable]
public class UserEtcInfo
{
    public int soundState;              // 0 : 0n, 1 : soundOff
    public int notificationState;             // 0 : On, 1 : off
    public int languageType;
    public int reviewState;             // 0 : ready, 1 : success
    public int battleCount;             // Battle Count;
    public int changeNickNameCount;
    public int enemyIndex;

    /// <summary>
    /// Day numbers from TimeManager.GetCurrentDay. loginDay starts at 1 and grows by the number of
    /// days between logins.
    /// </summary>
    public int lastLoginDay;
    public int loginDay;
}
