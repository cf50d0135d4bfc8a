/*
 * Row types for data tables: enemy character levels, chest steps and costs, chest reward weights,
 * shop products with separate Google and Apple product codes, and chest shop items.
 */
using System;
using UnityEngine;

public class TableCharacterEnemyInfo
{
    public int Lv;
    public int Index;
    public int[] CharacterLv;
}

public class TableChestInfo
{
    public int chestStep;
    public int chestNo;
    public int needGem;
    public int waitTime;
    public int selectCount;
    public int pickCount;
    public int adsPickCount;
    public string goods;
}

public class TableChestRewardInfo
{
    public int chestNo;
    public GameObjectType itemType;
    public int item;
    public int amount;
    public int prob;
    public string goods;
}

public class TableShopInfo
{
    public int ProductNo;
    public int ProductCategory;
    public string ProductCodeGoogle;
    public string ProductCodeApple;
    public float Price;
    public int ItemType;
    public int Amount;
    public int BonusAmount;
    public string Goods;
    public int Name;
    public int Desc;
}

public class TableChestShopInfo
{
    public int ProductNo;
    public int Category;
    public GameObjectType ItemType;
    public int Item;
    /// <summary>
    /// Each chest shop item carries two separate price options, each with its own currency type,
    /// price and amount.
    /// </summary>
    public ItemPriceType PriceType1;
    public int Price1;
    public int Amount1;
    public ItemPriceType PriceType2;
    public int Price2;
    public int Amount2;
    public string Goods;
    public int Name;
    public int Desc;
}
