/*
 * Pools goods item objects by name, loading one from Resources at goodsPath plus the name when no
 * pooled copy is free. SetGoodsItem keeps a container's first child if its name matches, otherwise
 * pools that child and parents a pooled or new item there.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIGoodsList : MonoBehaviourSingleton<UIGoodsList>
{
    public GameObject SetGoodsItem(GameObject Goods, string goodsName)
    {
        GameObject go = null;
        bool isNew = true;
        if (Goods.transform.childCount > 0)
        {
            go = Goods.transform.GetChild(0).gameObject;
            // Only the first child is compared by name; a match is reused as is.
            if (Goods.transform.GetChild(0).gameObject.name != goodsName)
            {
                ReturnGoodsItem(Goods.transform.GetChild(0).gameObject);
            }
            else
            {
                isNew = false;
            }
        }

        if (isNew)
        {
            go = GetGoodsItem(goodsName);
            go.SetActive(true);
            go.transform.SetParent(Goods.transform);
            // Reset so the item sits at the container's origin at unit scale.
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
        }
        return go;
    }

    private GameObject GetGoodsItem(string goods)
    {
        if (goodsList.ContainsKey(goods))
        {
            if (goodsList[goods].Count == 0)
            {
                GameObject goodsItem = Instantiate(Resources.Load<GameObject>(goodsPath + goods));
                // Renamed to the key since Instantiate appends (Clone), and ReturnGoodsItem pools
                // by name.
                goodsItem.name = goods;
                return goodsItem;
            }
            GameObject go = goodsList[goods][0];
            go.SetActive(true);
            // Removed from the pool so it is not handed out twice.
            goodsList[goods].RemoveAt(0);
            return go;
        }

        GameObject newItem = Instantiate(Resources.Load<GameObject>(goodsPath + goods));
        newItem.name = goods;
        return newItem;
    }

    public void ReturnGoodsItem(GameObject goods)
    {
        goods.SetActive(false);
        // Parented under the pool object, leaving the container's children.
        goods.transform.SetParent(gameObject.transform);
        string goodsName = goods.name;
        if (goodsList.ContainsKey(goodsName))
        {
            goodsList[goodsName].Add(goods);
            return;
        }
        List<GameObject> goodsObjectList = new List<GameObject>();
        goodsObjectList.Add(goods);
        goodsList.Add(goodsName, goodsObjectList);
    }
    [HideInInspector]
    public string goodsPath = "Prefab/UI/Goods/";

    private Dictionary<string, List<GameObject>> goodsList = new Dictionary<string, List<GameObject>>();

}
