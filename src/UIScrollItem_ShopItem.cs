/*
 * Runs one in-app purchase row of the shop. InitItem binds the table row and fills the goods
 * visual, the name, the amounts and the table price. RefreshItem shows the row only under its own
 * category and prefers the store's price string. OnBuyItem starts a purchase with the Google
 * product code and credits gold when it succeeds.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScrollItem_ShopItem : MonoBehaviour {
	[SerializeField] GameObject				Goods;
	[SerializeField] Text					ItemName;
	[SerializeField] Image					ItemIcon;
	[SerializeField] Text					ItemAmount;
	[SerializeField] Text					ItemBonusAmount;
	[SerializeField] Text					ItemPrice;
	[SerializeField] GameObject				Best;
	[SerializeField] GameObject				Popular;

	private TableShopInfo					info;

	private GameObject						Item;

	void Start () {
		
	}
	
	void Update () {
		
	}

	public int GetProductNo()
	{
		return info.ProductNo;
	}

	public void InitItem(TableShopInfo info)
	{
		this.info = info;

		// The goods visual is built by UIGoodsList from info.Goods.
		MonoBehaviourSingleton<UIGoodsList>.instance.SetGoodsItem (Goods, info.Goods);
		LanguageInfo languageInfo = Singleton<TableManager>.instance.GetLanguageWord (info.Name, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
		if (languageInfo != null) {
			ItemName.text = languageInfo.Text;
			ItemName.fontSize = languageInfo.FontSize;
		} else {
			ItemName.text = "no data";
		}

        Debug.Log("====>InitItem.text====" + info.Name + "==Price.text===" + info.Price.ToString()+ "==fontSize==" + ItemName.fontSize);

        ItemAmount.text = info.Amount.ToString();
		ItemBonusAmount.text = info.BonusAmount.ToString();
		ItemPrice.text = info.Price.ToString ();

		// Item type 12 gets the gold icon; it is also the only type that OnBuyItem credits.
		if (info.ItemType == 12) {
			ItemIcon.sprite = MonoBehaviourSingleton<UIConfig>.instance.goldIcon;
		}

		Best.SetActive (false);
		Popular.SetActive (false);
	}

	public void RefreshItem(ItemPriceType type)
	{
		// The category is compared with the enum cast to int; rows from other categories are
		// deactivated but still updated.
		if ((int)type != info.ProductCategory) {
			gameObject.SetActive (false);
		}
		else
		{
			gameObject.SetActive (true);
		}
		LanguageInfo languageInfo = Singleton<TableManager>.instance.GetLanguageWord (info.Name, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
		if (languageInfo != null) {
			ItemName.text = languageInfo.Text;
			ItemName.fontSize = languageInfo.FontSize;
		} else {
			ItemName.text = "no data";
		}

		string productCode = "";
		productCode = info.ProductCodeGoogle;

		// A price string from the store is used when available; null falls back to the table
		// price.
		string priceInfo = MonoBehaviourSingleton<UnityInApp.InAppPurchase> .instance.GetPriceInfo (productCode);

        Debug.Log("====>shopItem.RefreshItem.productCodeGoogle===" + productCode+ "===priceInfo=="+ priceInfo);
        if (priceInfo != null)
		{
			ItemPrice.text = priceInfo;
		}
		else
		{
			ItemPrice.text = info.Price.ToString ();
		}
	}

	public void OnBuyItem()
    {
        // Without a network connection, a notice popup opens and no purchase starts.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_Notice(UIPopupOKStype.OKOnly, 430, null);
            return;
        }

		string productCode = "";
		productCode = info.ProductCodeGoogle;

        MonoBehaviourSingleton<UnityInApp.InAppPurchase> .instance.BuyProductID (productCode, (System.Action<int, string>)((int result, string product) => {
			Debug.Log("Buy Item Result " + result + " " + product);
			// Gold, amount plus bonus, is credited only for result 1 on item type 12. Any other
			// result or type changes nothing here.
			if(result == 1 && info.ItemType == 12)
			{
			    Immortal<UserDataManager>.instance.AddGold(info.Amount + info.BonusAmount);
			    MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshGold (info.Amount + info.BonusAmount);
			}
		}));
	}
}
