/*
 * Builds the shop list once from TableManager's shop product table and refreshes every entry each
 * time the popup opens. InitList must run before Open, or Open has nothing to refresh. The init
 * flag keeps later InitList calls from adding duplicate entries.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

///<summary>
/// 상점 팝업 
/// </summary>
public class UIPopup_Shop : UIPopup
{
    [SerializeField] GameObject contentsParent;
    [SerializeField] GameObject item;

    private List<UIScrollItem_ShopItem> itemList = new List<UIScrollItem_ShopItem>();

    bool init = false;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// 팝업 컨텐츠 리스트 초기화
    /// </summary>
    public void InitList()
    {
        if (init == false)
        {
            init = true;

            foreach (KeyValuePair<int, TableShopInfo> shopItem in Singleton<TableManager>.instance.ShopProductList)
            {
                GameObject clone = Instantiate(item);

                // SetParent keeps the clone's world position, so its local position and scale are
                // reset afterwards to sit cleanly in the layout.
                clone.transform.SetParent(contentsParent.transform);
                clone.transform.localPosition = Vector3.zero;
                clone.transform.localScale = Vector3.one;
                
                clone.GetComponent<UIScrollItem_ShopItem>().InitItem(shopItem.Value);
                clone.SetActive(true);

                itemList.Add(clone.GetComponent<UIScrollItem_ShopItem>());
            }
        }
    }

    /// <summary>
    /// 상점 팝업 열기
    /// </summary>
    public void Open()
    {
         for (int i = 0; i < itemList.Count; i++)
        {
            // Every entry is refreshed with the gold price type.
            itemList[i].RefreshItem(ItemPriceType.gold);
        }
    }

    public override void OnClosePopup()
    {
        // Adds the click sound, then keeps the base close behaviour.
        MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick();

        base.OnClosePopup();
    }
}
