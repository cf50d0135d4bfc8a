/*
 * Loads the game's CSV data tables through CSVReader.ReadNew into public dictionaries and lists,
 * and answers lookups on them. LoadGameTable queues ten loader methods and starts them all. Each
 * loader's callback parses its rows and then decrements the shared loadCount; whichever callback
 * brings the count to zero runs the finish action, so callers must wait for that action before
 * reading any table. Lookups return null or -1 for unknown keys instead of throwing. OpenChest
 * combines the chest reward table with the player's owned characters from UserDataManager and
 * draws weighted rewards without replacement.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

// Character Info
public class TableCharacterInfo
{
    public int No;                          // 캐릭터 번호
    public string Name = "";                // 캐릭터 이름
    public int WeaponNo;                    // 무기 번호
    public int UnlockLv;                    // 해금레벨
    public string UI = "";                  // UI 정보
    public string Sound = "";               // Sound 정보
    public string Desc = "";                // 설명
    public ItemPriceType PriceType;         // 가격 타입
    /// <summary>
    /// When PriceType is ItemPriceType.dayLogin, UserDataManager.GetDayLoginUnlockCharacter reads
    /// Price as the number of login days needed to unlock the character.
    /// </summary>
    public int Price;                       // 가격
    public int PriceDesc;                   // 가격 서술
    public string AimUI = "";               // 조준장치 UI
    public float AimUIScale;                // 조준장치 UI 스케일
    /// <summary>
    /// Set to 1 on rows that UserDataManager grants by level: in Init when UnlockLv is 1, and
    /// through GetLvUpUnlockCharacter once the player's grade reaches UnlockLv.
    /// </summary>
    public int isDefault;                   // 기본보유 여부
}

// Character Ability Info
public class TableCharacterAbilityInfo
{
    public int No;                          // 캐릭터 번호
    public int Lv;                          // 레벨
    public ItemPriceType PriceType;         // 가격 타입
    public int Price;                       // 가격
    public int upgradeNeedAmount;           // 안내UI용
    public int PlayRespawnTime;             // 부활 시간
    public float hp;                        // 체력
    public float damage;                    // 물리공격력
    public float moveSpeed;                 // 이동속도
    public float dieHPBonus;                // 죽었을때 회복 체력
    public float dieDamageBonus;            // 죽었을때 공격력 증가
}

/// <summary>
/// Holds every parsed table for the whole game. The collections are public and are also read
/// directly by UserDataManager.
/// </summary>
public class TableManager : Singleton<TableManager>
{
    /// <summary>
    /// Keyed by character No. When two rows share a No, the first row is kept and the later ones
    /// are dropped.
    /// </summary>
    public Dictionary<int, TableCharacterInfo> CharacterList = new Dictionary<int, TableCharacterInfo>();       
    /// <summary>
    /// Character No mapped to that character's ability rows in file order; list position 0 is level
    /// 1.
    /// </summary>
    public Dictionary<int, List<TableCharacterAbilityInfo>> CharacterAbilityList = new Dictionary<int, List<TableCharacterAbilityInfo>>();
    /// <summary>
    /// Enemy level rows in file order, addressed by list position rather than by their Index
    /// column.
    /// </summary>
    public List<TableCharacterEnemyInfo> EnemyAllocList = new List<TableCharacterEnemyInfo>();
    
    public Dictionary<int, TableChestInfo> ChestList = new Dictionary<int, TableChestInfo>();
    /// <summary>
    /// Chest number mapped to every reward row for that chest. Duplicate rows are all kept, and
    /// each one adds its own weight in OpenChest.
    /// </summary>
    public Dictionary<int, List<TableChestRewardInfo>> ChestRewardList = new Dictionary<int, List<TableChestRewardInfo>>();

    public Dictionary<int, TableShopInfo> ShopProductList = new Dictionary<int, TableShopInfo>();
    public Dictionary<int, TableChestShopInfo> ChestShopProductList = new Dictionary<int, TableChestShopInfo>();

    /// <summary>
    /// Level mapped to its experience threshold. UserDataManager.UpgradeGrade walks this dictionary
    /// to derive the player's grade.
    /// </summary>
    public Dictionary<int, int> LvExpList = new Dictionary<int, int>();
    public List<string> UserNickNameList = new List<string> ();

    public Dictionary<int, LanguageData> LanguageList = new Dictionary<int, LanguageData>();

    /// <summary>
    /// Number of loader callbacks that have not yet finished. LoadFinish runs when it reaches zero.
    /// </summary>
    private int loadCount;
    private Action LoadFinish;
    private List<Action> loadList = new List<Action>();
    /// <summary>
    /// Starts all table loads and calls finish once, after the last callback has run. Tables are
    /// filled only inside the ReadNew callbacks, so lookups made before finish runs can see empty
    /// collections.
    /// </summary>
    public void LoadGameTable(Action finish)
    {
        LoadFinish = finish;

        loadList.Add(LoadCharacterListTable);
        loadList.Add(LoadCharacterAbilityListTable);
        loadList.Add(LoadLvExpTable);
        loadList.Add(LoadUserNickNameTable);
        loadList.Add(LoadEnemyLvListTable);

        loadList.Add(LoadChestTable);
        loadList.Add(LoadChestRewardTable);

        loadList.Add(LoadShopProductList);
        loadList.Add(LoadChestShopProductList);

        loadList.Add(LoadLanguageTable);

        // The count is set before any loader starts. This keeps it from reaching zero early
        // whether ReadNew calls back at once or later.
        loadCount = loadList.Count;

        for (int i = 0; i < loadList.Count; i++)
            loadList[i]();
    }

    // Character Info Table
    void LoadCharacterListTable()
    {
        // A null data list skips parsing, but the callback still counts down, so an unreadable
        // table cannot stall LoadFinish.
        Immortal<CSVReader>.instance.ReadNew("Table/Table_CharacterList", (List<Dictionary<string, object>> data) => {
            if (data != null)
            {
                for (int i = 0; i < data.Count; i++)
                {
                    TableCharacterInfo info = new TableCharacterInfo();

                    // int.Parse and float.Parse throw on a blank or non-numeric cell. The callback
                    // then stops before its countdown, and LoadFinish never runs.
                    info.No = int.Parse(data[i]["No"].ToString());
                    info.Name = data[i]["Name"].ToString();
                    info.WeaponNo = int.Parse(data[i]["WeaponNo"].ToString());
                    info.UnlockLv = int.Parse(data[i]["UnlockLv"].ToString());
                    info.UI = data[i]["UI"].ToString();
                    info.Sound = data[i]["Sound"].ToString();
                    info.Desc = data[i]["Desc"].ToString();

                    info.PriceType = (ItemPriceType)int.Parse(data[i]["PriceType"].ToString());
                    info.Price = int.Parse(data[i]["Price"].ToString());
                    info.PriceDesc = int.Parse(data[i]["PriceDesc"].ToString());

                    info.AimUI = data[i]["AimUI"].ToString();
                    info.AimUIScale = float.Parse(data[i]["AimUIScale"].ToString());

                    info.isDefault = int.Parse(data[i]["IsDefault"].ToString());											

                    if (CharacterList.ContainsKey(info.No) == false)
                        CharacterList.Add(info.No, info);
                }
            }

            // The countdown shared by all ten loaders. Only the callback that reaches zero calls
            // LoadFinish.
            --loadCount;
            if (loadCount == 0)
                LoadFinish();
        });
    }

    /// <summary>
    /// Returns null for a No that is not in the table.
    /// </summary>
    public TableCharacterInfo GetCharacterInfo(int characterNo)
    {
        if (CharacterList.ContainsKey(characterNo))
            return CharacterList[characterNo];

        return null;
    }

    // Character Ability Info Table
    void LoadCharacterAbilityListTable()
    {
        Immortal<CSVReader>.instance.ReadNew("Table/Table_CharacterAbility", (List<Dictionary<string, object>> data) => {
            if (data != null)
            {
                for (int i = 0; i < data.Count; i++)
                {
                    TableCharacterAbilityInfo info = new TableCharacterAbilityInfo();
                    info.No = int.Parse(data[i]["No"].ToString());
                    info.Lv = int.Parse(data[i]["Lv"].ToString());
                    info.PriceType = (ItemPriceType)int.Parse(data[i]["PriceType"].ToString());
                    info.Price = int.Parse(data[i]["Price"].ToString());
                    info.upgradeNeedAmount = int.Parse(data[i]["UpgradeNeedAmount"].ToString());
                    info.PlayRespawnTime = int.Parse(data[i]["PlayRespawnTime"].ToString());
                    info.hp = float.Parse(data[i]["HP"].ToString());
                    info.damage = float.Parse(data[i]["Damage"].ToString());
                    info.moveSpeed = float.Parse(data[i]["MoveSpeed"].ToString());
                    info.dieHPBonus = float.Parse(data[i]["DieHPBonus"].ToString());
                    info.dieDamageBonus = float.Parse(data[i]["DieDamageBonus"].ToString());

                    // Groups rows by character No. The first row for a No creates the list, and
                    // later rows are appended in file order.
                    if (CharacterAbilityList.ContainsKey(info.No) == false)
                    {
                        List<TableCharacterAbilityInfo> newInfo = new List<TableCharacterAbilityInfo>();
                        newInfo.Add(info);
                        CharacterAbilityList.Add(info.No, newInfo);
                    }
                    else CharacterAbilityList[info.No].Add(info);
                }
            }

            --loadCount;
            if (loadCount == 0)
                LoadFinish();
        });
    }

    /// <summary>
    /// lv is 1-based. With 5 rows for a character, lv 5 reads index 4, while lv 0 or lv 6 returns
    /// null.
    /// </summary>
    public TableCharacterAbilityInfo GetCharacterAbilityInfo(int characterNo, int lv)
    {
        // A character with no ability rows returns null too.
        if (CharacterAbilityList.ContainsKey(characterNo) && lv > 0 && lv <= CharacterAbilityList[characterNo].Count)
            return CharacterAbilityList[characterNo][lv - 1];

        return null;
    }

    void LoadEnemyLvListTable()
    {
        Immortal<CSVReader>.instance.ReadNew("Table/Table_EnemyLv", (List<Dictionary<string, object>> data) => {
            if (data != null)
            {
                for (int i = 0; i < data.Count; i++)
                {
                    TableCharacterEnemyInfo info = new TableCharacterEnemyInfo();
                    info.Index = int.Parse(data[i]["Index"].ToString());

                    // Reads seven level columns named Character01 through Character07; j = 0
                    // builds the name "Character01".
                    info.CharacterLv = new int[7];
                    for (int j = 0; j < info.CharacterLv.Length; j++)
                        info.CharacterLv[j] = int.Parse(data[i]["Character0" + (j + 1).ToString()].ToString());

                    EnemyAllocList.Add(info);
                }
            }

            --loadCount;
            if (loadCount == 0)
                LoadFinish();
        });
    }

    /// <summary>
    /// Used with GetEnemyAllocInfo to walk the list by position.
    /// </summary>
    public int GetEnemyAllocInfoCount()
    {
        return EnemyAllocList.Count;
    }
    
    /// <summary>
    /// Returns null for any index outside 0 to Count - 1.
    /// </summary>
    public TableCharacterEnemyInfo GetEnemyAllocInfo(int index)
    {
        if (index >= 0 && index < EnemyAllocList.Count)
            return EnemyAllocList[index];

        return null;
    }

    void LoadLvExpTable()
    {
        // This loader has no null check on data. A second row with the same Lv makes
        // Dictionary.Add throw, so no countdown follows.
        Immortal<CSVReader>.instance.ReadNew("Table/Table_LvExp", (List<Dictionary<string, object>> data) => {
            for (int i = 0; i < data.Count; i++)
            {
                int lv = int.Parse(data[i]["Lv"].ToString());
                int exp = int.Parse(data[i]["Exp"].ToString());
                LvExpList.Add(lv, exp);
            }

            --loadCount;
            if (loadCount == 0)
                LoadFinish();
        });
    }

    /// <summary>
    /// Returns -1 when the grade has no row, e.g. a grade above the table's highest level.
    /// </summary>
    public int GetGradeExp(int grade)
    {
        if (LvExpList.ContainsKey(grade))
            return LvExpList[grade];

        return -1;
    }

    void LoadUserNickNameTable()
    {
        Immortal<CSVReader>.instance.ReadNew("Table/Table_UserName", (List<Dictionary<string, object>> data) => {
            for (int i = 0; i < data.Count; i++)
            {
                string nickName = data[i]["NickName"].ToString();
                UserNickNameList.Add(nickName);
            }

            --loadCount;
            if (loadCount == 0)
                LoadFinish();
        });
    }

    /// <summary>
    /// Returns a generated name with probability 3 in 10, because Random.Range(0, 10) yields 0 to
    /// 9. The generated name is a fixed prefix plus a zero-padded seven-digit number from 100 to
    /// 4999, so 342 becomes "0000342". Otherwise it picks a name from UserNickNameList and
    /// lowercases it with probability 7 in 10. That branch needs a non-empty list, because
    /// Random.Range(0, 0) returns 0 and indexing an empty list throws.
    /// </summary>
    public string GetNickName()
    {
        if (UnityEngine.Random.Range(0, 10) < 3)
            return "玩家" + string.Format("{0:D7}", UnityEngine.Random.Range(100, 5000));
        else
        {
            string nick = UserNickNameList[UnityEngine.Random.Range(0, UserNickNameList.Count)];

            if (UnityEngine.Random.Range(0, 10) < 7)
                nick = nick.ToLower();

            return nick;
        }
    }

    void LoadChestTable()
    {
        // Chest rows are keyed by chestStep, not chestNo, so GetChestInfo expects a step number. A
        // repeated step keeps its first row.
        Immortal<CSVReader>.instance.ReadNew("Table/Table_ChestList", (List<Dictionary<string, object>> data) => {
            for (int i = 0; i < data.Count; i++)
            {
                TableChestInfo info = new TableChestInfo();

                info.chestStep = int.Parse(data[i]["ChestStep"].ToString());
                info.chestNo = int.Parse(data[i]["ChestNo"].ToString());
                info.needGem = int.Parse(data[i]["NeedGem"].ToString());
                info.waitTime = int.Parse(data[i]["WaitTime"].ToString());
                info.selectCount = int.Parse(data[i]["SelectCount"].ToString());
                info.pickCount = int.Parse(data[i]["PickCount"].ToString());
                info.adsPickCount = int.Parse(data[i]["AdsPickCount"].ToString());
                info.goods = data[i]["Goods"].ToString();

                if (ChestList.ContainsKey(info.chestStep) == false)
                    ChestList.Add(info.chestStep, info);
            }

            --loadCount;
            if (loadCount == 0)
                LoadFinish();
        });
    }

    public TableChestInfo GetChestInfo(int no)
    {
        if (ChestList.ContainsKey(no))
            return ChestList[no];

        return null;
    }

    void LoadChestRewardTable()
    {
        // Rows with the same chestNo are collected into one list in file order.
        Immortal<CSVReader>.instance.ReadNew("Table/Table_ChestRewardList", (List<Dictionary<string, object>> data) => {
            for (int i = 0; i < data.Count; i++)
            {
                TableChestRewardInfo info = new TableChestRewardInfo();

                info.chestNo = int.Parse(data[i]["ChestNo"].ToString());
                info.itemType = (GameObjectType)int.Parse(data[i]["ItemType"].ToString());
                info.item = int.Parse(data[i]["Item"].ToString());
                info.amount = int.Parse(data[i]["Amount"].ToString());
                info.prob = int.Parse(data[i]["Prob"].ToString());
                info.goods = data[i]["Goods"].ToString();

                if (ChestRewardList.ContainsKey(info.chestNo))
                    ChestRewardList[info.chestNo].Add(info);
                else
                {
                    List<TableChestRewardInfo> newInfo = new List<TableChestRewardInfo>();
                    newInfo.Add(info);
                    ChestRewardList.Add(info.chestNo, newInfo);
                }
            }

            --loadCount;
            if (loadCount == 0)
                LoadFinish();
        });
    }

    /// <summary>
    /// Builds a list of weighted entries for the chest and draws up to selectCount of them. The
    /// chest number must exist in ChestRewardList, otherwise the indexer throws
    /// KeyNotFoundException. Only character and gold rows become entries; rows of any other
    /// itemType are ignored.
    /// </summary>
    public List<FindChestInfo> OpenChest(int chestNo, int selectCount)
    {
        List<FindChestInfo> rewardList = new List<FindChestInfo>();     // 전체 보상
        List<FindChestInfo> selectRewardList = new List<FindChestInfo>();   // 보여집니다

        // 보상파일 불러옴
        List<TableChestRewardInfo> tableRewardList = new List<TableChestRewardInfo>();
        // The rows are copied into a new list, so the shared table list is not changed by this
        // method.
        tableRewardList.AddRange(ChestRewardList[chestNo]);

        List<FindChestInfo> probList = new List<FindChestInfo>();
        int probSum = 0;
        // Each entry records its own weight (prob) and the running total up to and including
        // itself (probSum). Together they form cumulative ranges that a random number falls into.
        for (int i = 0; i < tableRewardList.Count; i++)
        {
            // A character row becomes one entry per owned character. Its weight is split evenly
            // and floored: weight 100 with 3 owned characters gives 33 each, for a total of 99. If
            // the player owns no characters, the row adds nothing.
            if (tableRewardList[i].itemType == GameObjectType.character)
            {        
                // 캐릭터만 유저의 보유한 캐릭터에 따른 확률보정이 필요함
                List<int> list = Immortal<UserDataManager>.instance.GetUserCharacterNoList();

                if (list.Count > 0)
                {
                    int prob = (int)Mathf.Floor((float)tableRewardList[i].prob / (float)list.Count);

                    for (int j = 0; j < list.Count; j++)
                    {
                        probSum += prob;
                        probList.Add(new FindChestInfo { 
                            ItemType = tableRewardList[i].itemType, 
                            Item = list[j], 
                            Amount = tableRewardList[i].amount, 
                            prob = prob, 
                            probSum = probSum,
                            goods = tableRewardList[i].goods
                        });
                    }
                }
                list.Clear();
            }
            else if (tableRewardList[i].itemType == GameObjectType.gold)
            {
                probSum += tableRewardList[i].prob;
                probList.Add(new FindChestInfo { 
                    ItemType = tableRewardList[i].itemType,
                    Item = tableRewardList[i].item,
                    Amount = tableRewardList[i].amount,
                    prob = tableRewardList[i].prob,
                    probSum = probSum,
                    goods = tableRewardList[i].goods
                });
            }
        }

        // Each draw picks an entry, removes it, and shrinks the ranges, so no entry is drawn
        // twice. Example: gold weight 50 has cumulative 50, character B weight 33 has 83, and
        // character C weight 33 has 116. A roll of 60 picks B, because 60 < 83 and 60 is not < 50.
        // C's cumulative then drops to 83, and the next roll is taken from 0 to 82.
        for (int x = 0; x < selectCount; x++)
        {
            // The roll runs from 0 to probSum - 1. Once probSum is 0, Random.Range(0, 0) returns
            // 0, which matches no range, so the result can hold fewer than selectCount items.
            int findProb = UnityEngine.Random.Range(0, probSum);

            bool find = false;
			int prob = 0;

            Debug.Log("Find Prob " + findProb + "/" + probSum);

            for (int i = 0; i < probList.Count; i++)
            {
                // Every entry after the picked one moves down by the picked weight, so its range
                // stays aligned with the reduced probSum.
                if (find)
                {
                    probList[i].probSum -= prob;
                }
                else if (findProb < probList[i].probSum)
                {
                    rewardList.Add(probList[i]);
                    probSum -= probList[i].prob;
					prob = probList[i].prob;
                    probList.RemoveAt(i);
                    // RemoveAt shifts the next entry into slot i. Stepping i back makes the loop
                    // visit that entry and adjust it.
                    i--;
                    find = true;
                }
            }
        }

        // 최종 결과의 순서를 랜덤으로 출력
        while(rewardList.Count > 0)
        {
            // Moves the picked rewards into selectRewardList in random order. The order of the
            // returned list therefore says nothing about draw order.
            int findIndex = UnityEngine.Random.Range(0, rewardList.Count);
            selectRewardList.Add(rewardList[findIndex]);
            rewardList.RemoveAt(findIndex);
        }

        return selectRewardList;
    }

    void LoadShopProductList()
    {
        // Shop products are keyed by ProductNo, and a repeated ProductNo keeps its first row. Name
        // and Desc are parsed as integers, not text.
        Immortal<CSVReader>.instance.ReadNew("Table/Table_ShopProductList", (List<Dictionary<string, object>> data) => {
            if (data != null)
            {
                for (int i = 0; i < data.Count; i++)
                {
                    TableShopInfo info = new TableShopInfo();

                    info.ProductNo = int.Parse(data[i]["ProductNo"].ToString());
                    info.ProductCategory = int.Parse(data[i]["ProductCategory"].ToString());
					info.ProductCodeGoogle = data[i]["ProductCodeGoogle"].ToString();
                    Debug.Log("====>TableManager.LoadShopProductList==productCodeGoogle==" + data[i]["ProductCodeGoogle"].ToString());
                    info.ProductCodeApple = data[i]["ProductCodeApple"].ToString();
					info.Price = float.Parse(data[i]["Price"].ToString());
                    info.ItemType = int.Parse(data[i]["ItemType"].ToString());
                    info.Amount = int.Parse(data[i]["Amount"].ToString());
                    info.BonusAmount = int.Parse(data[i]["BonusAmount"].ToString());
                    info.Goods = data[i]["Goods"].ToString();                    
                    info.Name = int.Parse(data[i]["Name"].ToString());                    
                    info.Desc = int.Parse(data[i]["Desc"].ToString());

                    if (ShopProductList.ContainsKey(info.ProductNo) == false)
                        ShopProductList.Add(info.ProductNo, info);
                }
            }

            --loadCount;
            if (loadCount == 0)
                LoadFinish();
        });
    }

    void LoadChestShopProductList()
    {
        // Reads Table_CardShopProductList into ChestShopProductList.
        // UserDataManager.SetShopCardList picks its card slots from the rows with Category 2.
        Immortal<CSVReader>.instance.ReadNew("Table/Table_CardShopProductList", (List<Dictionary<string, object>> data) => {
            if (data != null)
            {
                for (int i = 0; i < data.Count; i++)
                {
                    TableChestShopInfo info = new TableChestShopInfo();

                    info.ProductNo = int.Parse(data[i]["ProductNo"].ToString());
                    info.Category = int.Parse(data[i]["Category"].ToString());
                    info.ItemType = (GameObjectType)int.Parse(data[i]["ItemType"].ToString());
                    info.Item = int.Parse(data[i]["Item"].ToString());

                    info.PriceType1 = (ItemPriceType)int.Parse(data[i]["PriceType1"].ToString());
                    info.Price1 = int.Parse(data[i]["Price1"].ToString());
                    info.Amount1 = int.Parse(data[i]["Amount1"].ToString());
                    info.PriceType2 = (ItemPriceType)int.Parse(data[i]["PriceType2"].ToString());
                    info.Price2 = int.Parse(data[i]["Price2"].ToString());
                    info.Amount2 = int.Parse(data[i]["Amount2"].ToString());
                    info.Goods = data[i]["Goods"].ToString();
                    info.Name = int.Parse(data[i]["Name"].ToString());
                    info.Desc = int.Parse(data[i]["Desc"].ToString());
                    
                    if (ChestShopProductList.ContainsKey(info.ProductNo) == false)
                        ChestShopProductList.Add(info.ProductNo, info);
                }
            }

            --loadCount;
            if (loadCount == 0)
                LoadFinish();
        });
    }

    /// <summary>
    /// Every language row gets eleven LanguageInfo slots in a fixed order: 0 KOR, 1 ENG, 2 FR, 3
    /// ES, 4 DE, 5 ZH-chs, 6 RU, 7 JA, 8 AR-XA, 9 VI, 10 ZH-cht. GetLanguageWord indexes by the
    /// numeric LanguageType, so the enum values must match these slots.
    /// </summary>
    void LoadLanguageTable()
    {
        Immortal<CSVReader>.instance.ReadNew("Table/Table_Language", (List<Dictionary<string, object>> data) => {
            for (int i = 0; i < data.Count; i++)
            {
                LanguageData info = new LanguageData();

                info.ID = int.Parse(data[i]["ID"].ToString());

                info.Data = new LanguageInfo[11];
                for (int j = 0; j < info.Data.Length; j++)
                    info.Data[j] = new LanguageInfo();

                info.Data[0].Text = data[i]["KOR"].ToString();
                // fontSize is reused for every column. A FontSize is assigned only when TryParse
                // succeeds, so a blank font cell leaves that slot at its default and does not
                // reuse the previous column's size.
                int fontSize = 0;
                if (int.TryParse(data[i]["KOR_Font"].ToString(), out fontSize))
                {
                    info.Data[0].FontSize = fontSize;
                }

                info.Data[1].Text = data[i]["ENG"].ToString();
                if (int.TryParse(data[i]["ENG_Font"].ToString(), out fontSize))
                {
                    info.Data[1].FontSize = fontSize;
                }

                info.Data[2].Text = data[i]["FR"].ToString();
                if (int.TryParse(data[i]["FR_Font"].ToString(), out fontSize))
                {
                    info.Data[2].FontSize = fontSize;
                }

                info.Data[3].Text = data[i]["ES"].ToString();
                if (int.TryParse(data[i]["ES_Font"].ToString(), out fontSize))
                {
                    info.Data[3].FontSize = fontSize;
                }

                info.Data[4].Text = data[i]["DE"].ToString();
                if (int.TryParse(data[i]["DE_Font"].ToString(), out fontSize))
                {
                    info.Data[4].FontSize = fontSize;
                }

                info.Data[5].Text = data[i]["ZH-chs"].ToString();
                if (int.TryParse(data[i]["ZH-chs_Font"].ToString(), out fontSize))
                {
                    info.Data[5].FontSize = fontSize;
                }

                info.Data[6].Text = data[i]["RU"].ToString();
                if (int.TryParse(data[i]["RU_Font"].ToString(), out fontSize))
                {
                    info.Data[6].FontSize = fontSize;
                }

                info.Data[7].Text = data[i]["JA"].ToString();
                if (int.TryParse(data[i]["JA_Font"].ToString(), out fontSize))
                {
                    info.Data[7].FontSize = fontSize;
                }
				
				info.Data[8].Text = data[i]["AR-XA"].ToString();
                if (int.TryParse(data[i]["AR-XA_Font"].ToString(), out fontSize))
                {
                    info.Data[8].FontSize = fontSize;
                }

                info.Data[9].Text = data[i]["VI"].ToString();
                if (int.TryParse(data[i]["VI_Font"].ToString(), out fontSize))
                {
                    info.Data[9].FontSize = fontSize;
                }

                info.Data[10].Text = data[i]["ZH-cht"].ToString();
                if (int.TryParse(data[i]["ZH-cht_Font"].ToString(), out fontSize))
                {
                    info.Data[10].FontSize = fontSize;
                }

                // A repeated ID keeps its first row.
                if (LanguageList.ContainsKey(info.ID) == false)
                    LanguageList.Add(info.ID, info);
            }

            --loadCount;
            if (loadCount == 0)
                LoadFinish();
        });
    }

    /// <summary>
    /// Returns null for an unknown ID. A type value outside 0 to 10 throws
    /// IndexOutOfRangeException.
    /// </summary>
    public LanguageInfo GetLanguageWord(int ID, LanguageType type)
    {
        if (LanguageList.ContainsKey(ID))
            return LanguageList[ID].Data[(int)type];

        return null;
    }                                           
}
