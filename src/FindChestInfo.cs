/*
 * Data for a chest: candidate items with amounts and weights, plus how many picks are allowed
 * normally and with ads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FindChestInfo
{    
    public GameObjectType ItemType;
    public int Item;    
    public int Amount;
    public int prob;
    public int probSum;
    public string goods;
}

public class FindChestList
{
    public List<FindChestInfo> list;
    public int pickCount;
    public int adsPickCount;
    public string goods;
}
