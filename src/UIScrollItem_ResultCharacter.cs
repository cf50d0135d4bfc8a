/*
 * Shows one player's row on the result screen. SetInfo fills the texts, shows either the gem
 * amount (type 0) or the kill count (other types), picks grade icons and highlights the local
 * player. ShowBonusInfo animates the gem amount up to its new total.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIScrollItem_ResultCharacter : MonoBehaviour {
	[SerializeField] Text			name;
	[SerializeField] Text			rank;
	[SerializeField] Image			gradeIcon;
    [SerializeField] Image gradeIconSub;
    [SerializeField] Text			grade;
	[SerializeField] Text			gemAmount;
	[SerializeField] Text			goldAmount;
	[SerializeField] Text			rankPoint;
	[SerializeField] GameObject		select;
	[SerializeField] Text			killCount;


	void Start () {
		
	}
	
	void Update () {
		
	}

	public void SetInfo(int type, GameResultCharacterInfo info)
	{
		name.text = info.name;
		rank.text = info.rank.ToString ();
		grade.text = info.grade.ToString ();
		gemAmount.text = info.gem.ToString ();
		goldAmount.text = info.gold.ToString ();
		rankPoint.text = info.rankPoint.ToString ();
		killCount.text = info.killCount.ToString ();

		if (type == 0) {
			killCount.gameObject.SetActive (false);
			gemAmount.gameObject.SetActive (true);
		} else {
			killCount.gameObject.SetActive (true);
			gemAmount.gameObject.SetActive (false);
		}

		// The grade is split into a main icon per group of five and a sub-icon within the group.
		// For example, grade 7 gives main index 1 and sub index 1. Only the main index is checked
		// against the array length.
		int iconIndex = (info.grade - 1) / 5;

		if (MonoBehaviourSingleton<UIConfig>.instance.gradeIcon.Length > iconIndex) {
			gradeIcon.sprite = MonoBehaviourSingleton<UIConfig>.instance.gradeIcon [iconIndex];
		}

        gradeIconSub.sprite = MonoBehaviourSingleton<UIConfig>.instance.gradeSubIcon[(info.grade - 1) % 5];

        if (info.isMe) {
			SetSelect (true);
		} else {
			SetSelect (false);
		}
	}

	private void SetSelect(bool enable)
	{
		select.SetActive (enable);
	}

	public void ShowBonusInfo(int amount)
	{
		StartCoroutine (ShowGemBonus (amount));
	}

	private IEnumerator ShowGemBonus(int amount)
	{
		// The starting value is parsed from the text SetInfo wrote, so SetInfo must have run
		// first.
		int currentAmount = int.Parse (gemAmount.text);

		int addAmount = currentAmount;

		float checkTime = MonoBehaviourSingleton<TimeManager> .instance.GetGameTime ();
		float waitTime = 0.0f;
		// An amount of zero or less skips the loop; the final line still sets the text.
		while (amount > 0)
		{
			yield return new WaitForSeconds (0.016666f);

			float checkDelta = MonoBehaviourSingleton<TimeManager> .instance.GetGameTime () - checkTime;
			checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime ();

			waitTime += checkDelta;

			// Each poll adds amount times the elapsed time so far, so the gain grows over time.
			// For 100 gems, a poll at about 0.017 s adds 1 and one at 0.033 s adds 3. The loop
			// exits when the target is reached or after one second, and the line after it always
			// writes the exact total.
			addAmount += (int)(amount * waitTime);

			if (addAmount >= currentAmount + amount) {
				break;
			}

			gemAmount.text = addAmount.ToString ();

			if (waitTime >= 1.0f) {
				break;
			}
		}

		gemAmount.text = (currentAmount + amount).ToString ();
	}
}
