/*
 * Manages one selectable reward slot in a chest-open list. SetInfo stores the slot index and
 * FindChestInfo and fills either the character panel (icon, card count, progress toward the next
 * level) or the gold panel (pooled goods item and amount). OnSelect posts a SelectChesetItem
 * message carrying the index while the slot is selectable. Select grants the reward through
 * UserDataManager and logs an event; for characters it also runs Attach to count the card display
 * upward. SetInfo must run before Select or OnSelect, because both read the stored index and chest
 * info.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIItem_ChestReward : MonoBehaviour
{
	[SerializeField]
	GameObject				selectComplete;
	[SerializeField]
	GameObject				selectEnable;
	[SerializeField]
	GameObject				Character;
	[SerializeField]
	Image					CharacterIcon;
	[SerializeField]
	Text					CharacterAmount;
	[SerializeField]
	Slider					CharacterLvup;
	[SerializeField]
	Text					CharacterCardAmount;
	[SerializeField]
	GameObject				CharacterUpgradeEnable;
	[SerializeField]
	GameObject				Gold;
	[SerializeField]
	GameObject				GoldGoods;
	[SerializeField]
	Text					GoldAmount;

	[SerializeField]
	private AudioClip				addCardClip;

	/// <summary>
	/// Slot position sent as param1 of the SelectChesetItem message.
	/// </summary>
	int			itemIndex;
	FindChestInfo		chestInfo;
	/// <summary>
	/// Goods object borrowed from UIGoodsList. It is returned to the pool before a new one is
	/// requested.
	/// </summary>
	GameObject			createGoods;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void SetInfo(int index, FindChestInfo info)
	{
		itemIndex = index;
		chestInfo = info;

		// Every SetInfo call resets the slot to the selectable state.
		selectComplete.SetActive (false);
		selectEnable.SetActive (true);

		if (info.ItemType == GameObjectType.character) {
			Character.SetActive (true);
			Gold.SetActive (false);

			TableCharacterInfo	charInfo = Singleton<TableManager>.instance.GetCharacterInfo( info.Item );
			UserCharacterInfo	userInfo = Immortal<UserDataManager>.instance.GetCharacterInfo( info.Item );

			CharacterIcon.sprite = Resources.Load<Sprite>( charInfo.UI );
			CharacterAmount.text = info.Amount.ToString();

			// Looks up ability data for the next level. A null result means no next level, so the
			// bar is forced full and the count is shown as "/MAX".
			TableCharacterAbilityInfo abilityInfo = Singleton<TableManager>.instance.GetCharacterAbilityInfo( info.Item, userInfo.lv + 1 );
			if (abilityInfo != null)
			{
				// Progress as a percentage, clamped at 100. Example: 7 owned and 10 needed gives
				// 70; 12 owned gives 120, clamped to 100.
				float fill = ((float)userInfo.amount / abilityInfo.upgradeNeedAmount) * 100;
				if (fill > 100)
				{
					fill = 100;
				}
				CharacterLvup.value = fill;
				CharacterCardAmount.text = userInfo.amount.ToString() + "/" + abilityInfo.upgradeNeedAmount.ToString();
				if (abilityInfo.upgradeNeedAmount <= userInfo.amount)
				{
					CharacterUpgradeEnable.SetActive(true);
				}
				else
				{
					CharacterUpgradeEnable.SetActive(false);
				}
			}
			else
			{
				CharacterLvup.value = 100;
				CharacterCardAmount.text = userInfo.amount.ToString() + "/MAX";
				CharacterUpgradeEnable.SetActive(false);
			}
		}
		else if (info.ItemType == GameObjectType.gold) {
			Character.SetActive (false);
			Gold.SetActive (true);

			// Returns the previous goods item to the pool so that repeated SetInfo calls on the
			// same slot don't leave extra objects.
			if (createGoods != null) {
				MonoBehaviourSingleton<UIGoodsList>.instance.ReturnGoodsItem( createGoods );
				createGoods = null;
			}
			createGoods = MonoBehaviourSingleton<UIGoodsList>.instance.SetGoodsItem( GoldGoods, info.goods );
			createGoods.SetActive( true );
			GoldAmount.text = info.Amount.ToString();
		}
	}

	public void Select()
	{
		selectEnable.SetActive (false);
		selectComplete.SetActive (true);

		if (chestInfo.ItemType == GameObjectType.character) {

			UserCharacterInfo userInfo = Immortal<UserDataManager>.instance.GetCharacterInfo( chestInfo.Item );
			// Captures the count before the cards are added, so the animation starts from the old
			// value.
			int prevAmount = userInfo.amount;

			Immortal<UserDataManager>.instance.AddCharacterCardAmount(chestInfo.Item, chestInfo.Amount);

			// Uses the same next-level lookup as SetInfo. A null result runs Attach in max mode
			// with needAmount 0, so no division by it happens. The finish callbacks do nothing.
			TableCharacterAbilityInfo abilityInfo = Singleton<TableManager>.instance.GetCharacterAbilityInfo( chestInfo.Item, userInfo.lv + 1 );
			if (abilityInfo != null)
			{
				StartCoroutine(Attach(prevAmount, chestInfo.Amount,  abilityInfo.upgradeNeedAmount, false, 
					(finish) =>
					{
					}));
			}
			else
			{
				StartCoroutine(Attach(prevAmount, chestInfo.Amount,  0, true, 
					(finish) =>
				{
				}));
			}
			MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("ChestRewardSelect_Character_" + chestInfo.Item.ToString());

			// Posts UpgradeCharacterState after the card count has changed.
			UIMessage		message = new UIMessage();
			message.messageID = UIMessageDefine.UpgradeCharacterState;
			Immortal<UIMessageProcess>.instance.ProcessMessage(message);
		}
		else if (chestInfo.ItemType == GameObjectType.gold) {
			// The gold reward is applied at once, with no count-up animation.
			Immortal<UserDataManager>.instance.AddGold( chestInfo.Amount );
			MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshGold( chestInfo.Amount );

			MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("ChestRewardSelect_Gold");
		}
	}

	public void ShowSelect(bool enable)
	{
		// Once selected, the slot ignores later calls and stays non-selectable.
		if (selectComplete.activeSelf == false) {
			selectEnable.SetActive (enable);
		}
	}

	public void OnSelect()
	{
		if (selectEnable.activeSelf == true) {
			UIMessage		message = new UIMessage();
			message.messageID = UIMessageDefine.SelectChesetItem;
			message.param1 = itemIndex;
			Immortal<UIMessageProcess>.instance.ProcessMessage(message);
		}
	}
	
	/// <summary>
	/// Animates the card count from prevAmount to prevAmount + acquireAmount in steps, playing a
	/// sound per step.
	/// </summary>
	IEnumerator Attach(int prevAmount, int acquireAmount, int needAmount, bool isMax, System.Action<int>	finish)
	{
		if (isMax) {
			CharacterLvup.value = 100;
		}

		// Step size depends on the amount acquired: above 100 gives 100, above 50 gives 10, above
		// 10 gives 5, otherwise 1.
		int addAmount = 0;
		int add = 1;
		if (acquireAmount > 100)
		{
			add = 100;
		}
		else if (acquireAmount > 50)
		{
			add = 10;
		}
		else if (acquireAmount > 10)
		{
			add = 5;
		}
		// Sets the interval per step, capped at 0.1 s. The division is integer division: 30 cards
		// with a step of 5 gives 6 steps, 3/6 = 0.5, capped to 0.1. With 0 acquired, the divisor
		// is 0 and the float result is infinity, which is capped, and the loop never runs.
		float term = 3.0f / (acquireAmount / add);
		if (term > 0.1f)
		{
			term = 0.1f;
		}
		
		// Elapsed time comes from TimeManager game time, not from the length of the wait itself.
		float checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime();
		float waitTime = 0.0f;
		while(addAmount < acquireAmount)
		{
			yield return new WaitForSeconds(0.016666f);
			float delta = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime() - checkTime;
			checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime();
			waitTime += delta;
			// Subtracting the interval keeps the leftover time, so steps average one per interval
			// but occur at most once per frame.
			if (waitTime > term)
			{
				waitTime -= term;

				addAmount += add;
				// The last step is clamped. Example: 150 acquired with a step of 100 shows 100,
				// then 150.
				if (addAmount > acquireAmount)
				{
					addAmount = acquireAmount;
				}

				if (isMax == false)
				{
					float	fill = ((float)(prevAmount+addAmount) / needAmount) * 100;
					if (fill > 100)
					{
						fill = 100;
					}
					// The upgrade marker is only switched on here, never off.
					if (fill >= 100f)
					{
						CharacterUpgradeEnable.SetActive(true);
					}

					CharacterLvup.value = fill;
					CharacterCardAmount.text = (prevAmount + addAmount).ToString() + "/" + needAmount.ToString();
				}
				else
				{
					CharacterCardAmount.text = (prevAmount + addAmount).ToString() + "/MAX";
				}

				MonoBehaviourSingleton<SoundManager>.instance.PlayEffectSound(addCardClip);
			}
		}

		// The callback, when given, is always invoked with 0 after the count completes.
		if (finish != null)
		{
			finish(0);
		}
	}

}
