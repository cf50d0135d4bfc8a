/*
 * Runs one row of the card shop. InitItem binds a chest-shop table row and sets up the embedded
 * character card. RefreshItem picks which of the four buttons to show from the user's stored
 * shop-card state for the product. OnBuyCard and OnOpenAdsCard both end in GetCard, which grants
 * character cards, stores state 1 for the product, hides the buy buttons and runs RefreshItem
 * again half a second later. UpdateCardAmount passes a count-up animation to the child character
 * card. InitItem must run before any other public member, since they all read info.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIScrollItem_CardShopItem : MonoBehaviour {
	[SerializeField] GameObject 			character;
	[SerializeField] Text					ItemName;
	[SerializeField] Text					itemAmount;

	[SerializeField] GameObject				buttonEnable;
	[SerializeField] GameObject				buttonEnableAds;
	[SerializeField] GameObject				buttonDisable;
	[SerializeField] GameObject				buttonBuy;

	[SerializeField] Text					buyPrice;
	[SerializeField] Image					buyPriceIcon;

	/// <summary>
	/// Table row set by InitItem; every other public member reads it, so calling them first fails
	/// on a null row.
	/// </summary>
	private TableChestShopInfo				info;

	private GameObject						Item;

	private bool							enableOpenChest;
	private bool							setForceFreeItem;

	private bool							startTimer;

	private float							waitTimesecond;
	private double							pauseTime;
	private double							pausedTime;

	private GameObject						createGoods;
	private Coroutine						waitCoroutine;

	/// <summary>
	/// Chooses between the ad-button path and the gold-button path in RefreshItem.
	/// </summary>
	private bool							isAdsCard;
	private bool							showAdsFlag;

	void Start () {
	}
	
	void Update () {
	}

	public int GetProductNo()
	{
		return info.ProductNo;
	}

	public int GetItemNo()
	{
		return info.Item;
	}

	public void InitItem(TableChestShopInfo info, bool adsCard = false)
	{
		this.info = info;

		showAdsFlag = false;

		this.isAdsCard = adsCard;

		// When the language table has no entry for the current language, the row shows a literal
		// placeholder instead.
		LanguageInfo languageInfo = Singleton<TableManager>.instance.GetLanguageWord (info.Name, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
		if (languageInfo != null) {
			ItemName.text = languageInfo.Text;
			ItemName.fontSize = languageInfo.FontSize;
		} else {
			ItemName.text = "no data";
		}

		// The character table is indexed by info.Item. The child card is given slot 0 and
		// refreshed with type 0 (shop mode), which shows its card-progress panel.
		TableCharacterInfo characterInfo = Singleton<TableManager>.instance.CharacterList [info.Item];
		if (characterInfo != null) {
			character.GetComponent<UIScrollItem_Character> ().InitItem (0, characterInfo);
			character.GetComponent<UIScrollItem_Character> ().RefreshItem (0);
		}
	}

	public void RefreshItem()
	{
		showAdsFlag = false;
		gameObject.transform.localScale = Vector3.one;

		LanguageInfo languageInfo = Singleton<TableManager>.instance.GetLanguageWord(info.Name, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
		if (languageInfo != null) {
			ItemName.text = languageInfo.Text;
			ItemName.fontSize = languageInfo.FontSize;
		} else {
			ItemName.text = "no data";
		}

		// All four buttons are hidden first so that just one of them is turned back on below,
		// chosen by the stored state and isAdsCard.
		buttonEnable.SetActive (false);
		buttonEnableAds.SetActive (false);
		buttonDisable.SetActive(false);
		buttonBuy.SetActive (false);

		itemAmount.text = "x" + info.Amount1.ToString();
		if (isAdsCard)
		{
			itemAmount.text = "x" + info.Amount1.ToString();
			// State 1 is the value GetCard stores, so once a card is claimed the row shows only
			// the disabled button.
			if (Immortal<UserDataManager>.instance.GetShopCardState(info.ProductNo) == 1)
			{
				buttonDisable.SetActive(true);
			}
			else
			{
				buttonEnableAds.SetActive (true);
			}
		}
		else
		{
			if (Immortal<UserDataManager>.instance.GetShopCardState(info.ProductNo) == 1)
			{
				buttonDisable.SetActive (true);
			}
			else
			{
				buttonBuy.SetActive(true);
				// The price is shown with the gold icon, which matches OnBuyCard, where only the
				// gold price type is handled.
				buyPrice.text = System.Convert.ToString(info.Price1);
				buyPriceIcon.sprite = MonoBehaviourSingleton<UIConfig>.instance.goldIcon;
			}
		}

	}

	public void OnOpenAdsCard()
	{
		Debug.Log("====>UIScrollItem_CardShopItem.OnOpenAdsCard");

		// Calls a static Java method through JNI. A result of 0 shows a toast and grants nothing.
		// If the call throws, for example when no Java runtime is present, the exception is
		// swallowed and the card is still granted.
		try{
			AndroidJavaClass jc = new AndroidJavaClass("com.xss.qmyd.vivo.a");
			int result = jc.CallStatic<int>("b");
			if(result == 0){
				AndroidJavaClass jc2 = new AndroidJavaClass("edu.Ka");
				jc2.CallStatic("toast","暂无广告");
				return;
			}
		}
		catch{}

		GetCard ();
	}


	public void OnBuyCard()
	{
		// Other price types do nothing. With too little gold the shop popup opens and nothing is
		// charged.
		if (info.PriceType1 == ItemPriceType.gold)
		{
			if(Immortal<UserDataManager>.instance.GetGold() < info.Price1){
				MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_Shop ();
				return;
			}

			// Gold is taken and the HUD is updated by a negative delta before the card is granted.
			Immortal<UserDataManager>.instance.UseGold(info.Price1);
			MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshGold (-info.Price1);

			GetCard();

			MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent ("BuyCard_" + info.Item.ToString());
		}
	}

	void GetCard()
	{
		// The count is read before adding, so the message carries the old total and the added
		// amount. For example, 7 owned plus 5 bought sends 7 as param2 and 5 as param3.
		int currentAmount = 0;
		if (info.ItemType == GameObjectType.character) {
			currentAmount = Immortal<UserDataManager>.instance.GetCharacterInfo (info.Item).amount;

			Immortal<UserDataManager> .instance.AddCharacterCardAmount (info.Item, info.Amount1);
			UIMessage message = new UIMessage ();
			message.messageID = UIMessageDefine.AccuieCardCharacter;
			message.param1 = info.Item;
			message.param2 = currentAmount;
			message.param3 = info.Amount1;
			Immortal<UIMessageProcess>.instance.ProcessMessage (message);

			UIMessage upgradeMessage = new UIMessage( );
			upgradeMessage.messageID = UIMessageDefine.UpgradeCharacterState;
			Immortal<UIMessageProcess>.instance.ProcessMessage (upgradeMessage);
		}

		// This runs for any item type, not only characters, so the product is marked as taken
		// either way.
		Immortal<UserDataManager>.instance.SetShopCardState(info.ProductNo, 1);
		buttonBuy.SetActive (false);
		buttonEnableAds.SetActive (false);

		// The buy buttons hide at once; the refresh that shows the disabled one waits 0.5 s so it
		// comes after the grant feedback.
		StartCoroutine (ShowWait (0.5f, () => {
			RefreshItem();
		}));
	}

	public void UpdateCardAmount(int currentAmount, int addAmount)
	{
		character.GetComponent<UIScrollItem_Character> ().AddCharacterAmount (currentAmount, addAmount);
	}

	/// <summary>
	/// Runs the callback once after a wait in scaled time. If the object is deactivated first, the
	/// coroutine stops and the callback never runs.
	/// </summary>
	IEnumerator ShowWait(float time, System.Action callback)
	{
		yield return new WaitForSeconds( time);
		callback();
	}
}
