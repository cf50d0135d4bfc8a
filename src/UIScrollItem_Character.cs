/*
 * Shows one character slot used in both the shop list (type 0) and the lobby list (type 1).
 * InitItem binds the table row and the slot index. RefreshItem reads the user's owned copy to show
 * level, card progress toward the next level and an upgrade mark, and sets the normal or greyed
 * material. SetFreeRemainTimeInfo starts StartWait, which counts a cooldown down on screen, then
 * refreshes, selects the slot and posts PlayCharacterEnable. AddCharacterAmount runs Attach, which
 * counts the card total up step by step with a sound and a scale tween; starting a new count-up
 * stops the previous one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIScrollItem_Character : MonoBehaviour {
	[SerializeField] Text			name;
	[SerializeField] GameObject		select;
	[SerializeField] GameObject		free;

	[SerializeField] Image			characterImg;

	[SerializeField] Text			remainTime;

	[SerializeField] GameObject		Lv;
	[SerializeField] GameObject		txtLvPrefix;
	[SerializeField] Text			txtLv;

	[SerializeField] GameObject		CharacterCard;
	[SerializeField] Slider			CharacterLvup;
	[SerializeField] Text			CharacterCardAmount;
	[SerializeField] GameObject		CharacterUpgradeEnable;

	[SerializeField] AudioClip		addCardClip;

	private TableCharacterInfo		info;
	private int						slotIndex;
	private bool					isMine;
	/// <summary>
	/// Set from ownership by RefreshItem, and cleared again by SetFreeRemainTimeInfo while a
	/// cooldown is running.
	/// </summary>
	private bool					isSelectable;

	void Start () {
		
	}
	
	void Update () {
		
	}

	public int GetCharacterNo()
	{
		return info.No;
	}

	public int GetSlotIndex()
	{
		return slotIndex;
	}

	public void InitItem(int slotIdx, TableCharacterInfo info)
	{
		slotIndex = slotIdx;

		this.info = info;

		name.text = info.Name.ToString();

		// The sprite is loaded from the Resources path stored in info.UI.
		characterImg.sprite = Resources.Load<Sprite> (info.UI);

		name.gameObject.SetActive (true);

		SetSelect (false);
	}

	//Type
	// 0 : Shop, 1 : Lobby
	public void RefreshItem(int type)
	{
		gameObject.transform.localScale = Vector3.one;

		select.SetActive (false);
		free.SetActive (false);

		CharacterCard.SetActive (false);

		// A null result means the character is not owned: the level text and its prefix are
		// cleared and the card panel stays hidden.
		UserCharacterInfo userCharacter = Immortal<UserDataManager> .instance.GetCharacterInfo (info.No);
		if (userCharacter == null) {
			txtLv.text = "";

			txtLvPrefix.SetActive (false);
		} else {
			isMine = true;
			txtLv.text = userCharacter.lv.ToString ();

			txtLvPrefix.SetActive (true);

			if (type == 0)
			{
				CharacterCard.SetActive (true);
			}

			// Fetches the ability row for the next level; a null result means the character is
			// already at its top level.
			TableCharacterAbilityInfo nextAbility = Singleton<TableManager>.instance.GetCharacterAbilityInfo (info.No, userCharacter.lv + 1);

			if (nextAbility != null)
			{
				// Gives a percentage capped at 100 for the slider. For example, 30 cards of 40
				// needed gives 75.
				float value = ((float)userCharacter.amount / (float)nextAbility.upgradeNeedAmount) * 100.0f;
				if (value > 100) 
				{
					value = 100;
				}

				CharacterLvup.value = value;
				CharacterCardAmount.text = userCharacter.amount.ToString() + "/" + nextAbility.upgradeNeedAmount.ToString();

				//강화 가능으로 변경
				if (nextAbility.upgradeNeedAmount <= userCharacter.amount)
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
				// Top level: the bar is full, a text marker replaces the needed count, and the
				// upgrade mark stays hidden.
				CharacterLvup.value = 100.0f;
				CharacterCardAmount.text = userCharacter.amount.ToString() + "/" + "最多";
				CharacterUpgradeEnable.SetActive(false);
			}
		}

		// Owned characters get material 0 and can be selected; all others get material 1 and
		// cannot.
		if (isMine)
		{
			characterImg.material = MonoBehaviourSingleton<UIConfig>.instance.GetUIMaterial(0);

			isSelectable = true;
		}
		else
		{
			characterImg.material = MonoBehaviourSingleton<UIConfig>.instance.GetUIMaterial(1);

			isSelectable = false;
		}

		remainTime.gameObject.SetActive (true);
		remainTime.text = "";

		// Only the lobby view shows availability text, and only for owned characters; the shop
		// leaves the text empty.
		if (type != 0)
		{
			if (isMine) {
				remainTime.text = "可用";
			}
		}
	}

	public void SetScale(bool enable)
	{
		if (enable)
		{
			// This multiplies the current scale, so calling it twice with true gives 1.96×.
			// Passing false, or calling RefreshItem, resets the scale to one.
			gameObject.transform.localScale = gameObject.transform.localScale * 1.4f;
		}
		else
		{
			gameObject.transform.localScale = Vector3.one;
		}
	}

	public void SetSelect(bool enable)
	{
		select.SetActive (enable);
	}

	public bool IsSelectable()
	{
		return isSelectable;
	}


	public void OnSelect()
	{
		UIMessage message = new UIMessage ();
		message.messageID = UIMessageDefine.SelectCharacter;
		message.param1 = slotIndex;

		// param2 is set to 1 only for characters the user does not own; otherwise it is left
		// unset.
		if (!isMine)
		{
			message.param2 = 1;
		}

		Immortal<UIMessageProcess>.instance.ProcessMessage (message);
	}

	public void Upgrade()
	{
		Lv.GetComponent<TweenCurveScale> ().Stop (false);
		Lv.GetComponent<TweenCurveScale> ().Play (true);
	}

	public void SetFreeRemainTimeInfo()
	{
		CharacterPlayUseInfo useInfo = MonoBehaviourSingleton<GamePlayManager> .instance.GetCharacterUseInfo (info.No);

		if (useInfo != null)
		{
			// The cooldown is active while lastUseTime lies after TimeManager's current time.
			// During that time the slot cannot be selected and the countdown runs.
			if ((useInfo.lastUseTime - MonoBehaviourSingleton<TimeManager>.instance.GetCurrentTime ()) > 0) {
				isSelectable = false;
				StartCoroutine (StartWait (useInfo.lastUseTime));
			} else {
				remainTime.text = "Ready";
			}				
		}
	}



	IEnumerator StartWait(int completeTime)
	{
		// Splits the remaining seconds into HH:MM:SS. For example, 3725 s gives 01:02:05.
		float waitTime = completeTime - MonoBehaviourSingleton<TimeManager>.instance.GetCurrentTime ();

		int hour = (int)(waitTime / 3600);
		int min = (int)((waitTime % 3600) / 60);
		int second = (int)(waitTime % 60);

		string text = string.Format("{0:D2}", hour) + ":" + string.Format("{0:D2}", min) + ":" + string.Format("{0:D2}", second);
		int currentTime = (int)waitTime;
		// Elapsed time comes from differences in TimeManager game time rather than from the
		// nominal frame wait. The label is rewritten only when the whole-second value changes.
		float checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime ();
		while (true)
		{
			yield return new WaitForSeconds (0.0166666f);

			float checkDelta = MonoBehaviourSingleton<TimeManager> .instance.GetGameTime () - checkTime;
			checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime ();

			waitTime -= checkDelta;

			if ((int)waitTime != currentTime) {
				hour = (int)(waitTime / 3600);
				min = (int)((waitTime % 3600) / 60);
				second = (int)(waitTime % 60);

				text = string.Format ("{0:D2}", hour) + ":" + string.Format ("{0:D2}", min) + ":" + string.Format ("{0:D2}", second);
				remainTime.text = text;
			}

			currentTime = (int)waitTime;
			// The loop ends once the truncated seconds reach 0. The slot is then refreshed in
			// lobby mode, selected, and announced with its index.
			if (currentTime <= 0)
			{
				break;
			}
		}

		RefreshItem (1);

		SetSelect (true);

		UIMessage message = new UIMessage();
		message.messageID = UIMessageDefine.PlayCharacterEnable;
		message.param1 = slotIndex;
		Immortal<UIMessageProcess>.instance.ProcessMessage(message);
	}


	/// <summary>
	/// Holds the running count-up so that a new call can stop it before starting another.
	/// </summary>
	Coroutine					addAmountCo = null;

	public void AddCharacterAmount(int prevAmount, int addAmount)
	{
		UserCharacterInfo userCharacter = Immortal<UserDataManager> .instance.GetCharacterInfo (info.No);

		// Characters the user does not own get no animation.
		if (userCharacter == null) {
			return;
		}

		TableCharacterAbilityInfo nextAbility = Singleton<TableManager>.instance.GetCharacterAbilityInfo (info.No, userCharacter.lv + 1);

		if (nextAbility != null)
		{
			if (addAmountCo != null)
			{
				StopCoroutine (addAmountCo);
			}
			addAmountCo = StartCoroutine (Attach (prevAmount, addAmount, nextAbility.upgradeNeedAmount, false, (int finish) => {
				
			}));
		} 
		else
		{
			if (addAmountCo != null)
			{
				StopCoroutine (addAmountCo);
			}
			// Top-level path: isMax is true, so the needed amount of 0 is never used to divide.
			addAmountCo = StartCoroutine (Attach (prevAmount, addAmount, 0, true, (int finish) => {

			}));
		}
	}

	private IEnumerator Attach(int prevAmount, int acquireAmount, int needAmount, bool isMax, System.Action<int> finish)
	{
		if (isMax)
		{
			CharacterLvup.value = 100.0f;
		}

		int addAmount = 0;

		// Picks the step size from the number of cards gained: above 50 the step is 10, from 11 to
		// 50 it is 5, and up to 10 it is 1.
		int add = 1;
		if (acquireAmount > 100)
		{
			add = 100;
		}
		if (acquireAmount > 50)
		{
			add = 10;
		}
		else if (acquireAmount > 10)
		{
			add = 5;
		}

		// The whole count-up aims at 3 s, with steps at most 0.1 s apart: 40 cards step by 5, so
		// 3/8 is capped to 0.1. Integer division makes the divisor 0 when acquireAmount is below
		// add.
		float term = 3.0f / (acquireAmount / add);

		if (term > 0.1f)
		{
			term = 0.1f;
		}

		TweenCurveScale scale = CharacterCardAmount.GetComponent<TweenCurveScale> ();

		float checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime ();
		float waitTime = 0.0f;
		// Each poll adds the game-time delta. When the total passes term, one step is applied and
		// term is subtracted, so each poll applies at most one step. The last step is clamped: 23
		// cards with a step of 5 show 5, 10, 15, 20, 23 added.
		while (addAmount < acquireAmount)
		{
			yield return new WaitForSeconds (0.016666f);

			float checkDelta = MonoBehaviourSingleton<TimeManager> .instance.GetGameTime () - checkTime;
			checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime ();

			waitTime += checkDelta;

			if (waitTime > term)
			{
				waitTime -= term;

				addAmount += add;

				if (addAmount > acquireAmount)
					addAmount = acquireAmount;
				
				if (!isMax) {
					float value = ((float)(prevAmount + addAmount) / (float)needAmount) * 100.0f;
					if (value > 100)
					{
						value = 100;
					}

					// The upgrade mark is turned on once progress reaches 100 and is never turned
					// off in this loop.
					if (value >= 100) {
						CharacterUpgradeEnable.SetActive (true);
					}

					CharacterLvup.value = value;
					CharacterCardAmount.text = (prevAmount + addAmount).ToString () + "/" + needAmount.ToString ();
				} else {
					CharacterCardAmount.text = (prevAmount + addAmount).ToString () + "/最高";
				}

				scale = CharacterCardAmount.GetComponent<TweenCurveScale> ();
				scale.Stop (false);
				scale.Play (true);

				MonoBehaviourSingleton<SoundManager>.instance.PlayEffectSound (addCardClip, 0);
			}
		}

		// Stops the last tween once the total is reached; the finish callback gets 0.
		scale.Stop (false);

		if (finish != null)
		{
			finish (0);
		}
	}
}
