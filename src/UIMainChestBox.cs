/*
 * Manages the chest box on the main screen. SetInfo runs on every enable and after each countdown
 * ends. It reads the table entry for the current chest step, shows that entry's goods, and picks
 * one of three states: still waiting (countdown running, waitNextOpen set), enough gems
 * (openEnable set), or partial gem progress. OnOpenBox reads those flags. It either shows a guide
 * text that hides after 3 seconds, or spends the gems, opens the chest popup, and advances the
 * chest step, wrapping to 1.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIMainChestBox : MonoBehaviour
{
	[SerializeField]
	GameObject			goods;

	[SerializeField]
	Slider				gemFill;
	[SerializeField]
	Text				gemAmount;
	[SerializeField]
	Text				remainTime;
	[SerializeField]
	GameObject			openText;

	[SerializeField]
	GameObject			guide;
	[SerializeField]
	Text				guideText;

	bool openEnable;
	bool waitNextOpen;
	Coroutine	timer;
	/// <summary>
	/// Seconds remaining in the countdown, decreased by game-time deltas in StartWait.
	/// </summary>
	float		waitTimesecond;
	GameObject	createGoods;	

	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	void OnEnable()
	{
		SetInfo();
	}

	public void SetInfo()
	{
		// Both flags are cleared on every refresh and set again only by the branches below.
		openEnable = false;
		waitNextOpen = false;

		if (createGoods != null) {
			MonoBehaviourSingleton<UIGoodsList>.instance.ReturnGoodsItem( createGoods );
			createGoods = null;
		}
		TableChestInfo chestInfo = Singleton<TableManager>.instance.GetChestInfo( Immortal<UserDataManager>.instance.GetChestStep() );
		if (chestInfo != null) {
			createGoods = MonoBehaviourSingleton<UIGoodsList>.instance.SetGoodsItem( goods, chestInfo.goods );
			createGoods.SetActive( true );

			// Remaining wait equals the last open time plus the chest's wait minus now. Example:
			// opened at 1000 with a wait of 600, checked at 1300, leaves 300.
			int waitTime = Immortal<UserDataManager>.instance.GetChestOpenTime() + chestInfo.waitTime - MonoBehaviourSingleton<TimeManager>.instance.GetCurrentTime();
			if (waitTime <= 0f) {
				// Example: 30 gems against a need of 50 gives 60, and values above 100 are
				// clamped.
				float fill = ((float)Immortal<UserDataManager>.instance.GetGem () / chestInfo.needGem) * 100;
				if (fill > 100f) {
					fill = 100f;
				}
				gemFill.value = fill;

				if (Immortal<UserDataManager>.instance.GetGem () >= chestInfo.needGem) {
					openEnable = true;
					gemAmount.text = "";
					remainTime.text = "";
					openText.gameObject.SetActive (true);
				} else {
					gemAmount.text = Immortal<UserDataManager>.instance.GetGem ().ToString () + "/" + chestInfo.needGem;
					remainTime.text = "";
					openText.gameObject.SetActive (false);
				}
			} else {
				gemFill.value = 0.0f;
				gemAmount.text = "";
				openText.gameObject.SetActive (false);
				// Stops any earlier countdown so that only one timer updates remainTime.
				if (timer != null) {
					StopCoroutine (timer);
				}
				timer = StartCoroutine (StartWait (waitTime));

				waitNextOpen = true;
			}
		}

		// The guide is shown only when the battle count is exactly 1 and the chest cannot be opened.
		if (Immortal<UserDataManager>.instance.GetBattleCount () == 1 && openEnable == false) {
			guide.SetActive (true);

			// Shows language entry 2618 while waiting and 2615 otherwise. Only the waiting text is
			// hidden automatically after 3 seconds.
			if (waitNextOpen == true) {
				LanguageInfo languageInfo = Singleton<TableManager>.instance.GetLanguageWord (2618, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
				if (languageInfo != null) {
					guideText.text = languageInfo.Text;
					guideText.fontSize = languageInfo.FontSize;
				} else {
					guideText.text = "no data";
				}

				StartCoroutine (ShowWait (3.0f,
					() => {
						guide.SetActive (false);
					}));
			}
			else {
				LanguageInfo languageInfo = Singleton<TableManager>.instance.GetLanguageWord (2615, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
				if (languageInfo != null) {
					guideText.text = languageInfo.Text;
					guideText.fontSize = languageInfo.FontSize;
				} else {
					guideText.text = "no data";
				}
			}
		}
		else {
			guide.SetActive(false);
		}
	}

	public void OnOpenBox()
	{
		if (waitNextOpen == true) {
			guide.SetActive (true);
			LanguageInfo languageInfo = Singleton<TableManager>.instance.GetLanguageWord (2618, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
			if (languageInfo != null) {
				guideText.text = languageInfo.Text;
				guideText.fontSize = languageInfo.FontSize;
			} else {
				guideText.text = "no data";
			}

			StartCoroutine (ShowWait (3.0f,
				() => {
					guide.SetActive (false);
				}));
		} else {
			if (openEnable == true) {
				MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("OpenChest");
				MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick();

				int chestStep = Immortal<UserDataManager>.instance.GetChestStep();
				TableChestInfo chestInfo = Singleton<TableManager>.instance.GetChestInfo(chestStep);
				if ((chestInfo != null) && (Immortal<UserDataManager>.instance.GetGem() >= chestInfo.needGem)) {
					// Spends the whole gem balance, not just needGem.
					Immortal<UserDataManager>.instance.UseGem( Immortal<UserDataManager>.instance.GetGem() );

					// The popup opens only when OpenChest returns entries, but the chest step
					// advances either way.
					List<FindChestInfo>	chestList = Singleton<TableManager>.instance.OpenChest( chestInfo.chestNo, chestInfo.selectCount );
					if (chestList.Count > 0)
					{
						FindChestList	selectList = new FindChestList();
						selectList.list = chestList;
						selectList.pickCount = chestInfo.pickCount;
						selectList.adsPickCount = chestInfo.adsPickCount;
						selectList.goods = chestInfo.goods;
						MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_ChestOpen( selectList );
					}
		
					chestStep++;
					// Wraps past the last table entry. With 5 chests, step 5 becomes 6, then 1.
					if (chestStep > Singleton<TableManager>.instance.ChestList.Count) {
						chestStep = 1;
					}
					Immortal<UserDataManager>.instance.UpdateOpenChest (chestStep);	
				}
			}
			else {
				guide.SetActive (true);
				LanguageInfo languageInfo = Singleton<TableManager>.instance.GetLanguageWord (2615, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
				if (languageInfo != null) {
					guideText.text = languageInfo.Text;
					guideText.fontSize = languageInfo.FontSize;
				} else {
					guideText.text = "no data";
				}

				StartCoroutine (ShowWait (3.0f,
					() => {
						guide.SetActive (false);
					}));
			}
		}
	}

	/// <summary>
	/// Shows the time as HH:MM:SS, for example 3725 seconds as 01:02:05. It subtracts the game-time
	/// delta each frame and redraws only when the whole-second value changes.
	/// </summary>
	IEnumerator StartWait(int waitTime)
	{
		waitTimesecond = waitTime;
		int hour = (int)waitTimesecond / (60*60);
		int min = (int)(waitTimesecond % (60*60)) / 60;
		int sec = (int)(waitTimesecond % 60);
		remainTime.text = string.Format("{0:D2}", hour) + ":" + string.Format("{0:D2}", min) + ":" + string.Format("{0:D2}", sec);

		int currentTime = waitTime;
		float time = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime();
		while(currentTime > 0) {
			yield return new WaitForSeconds (0.0166666f);
			float	delta = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime() - time;
			time = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime();
			waitTimesecond -= delta;
			if ((int)waitTimesecond != currentTime) {
				hour = (int)waitTimesecond / (60*60);
				min = (int)(waitTimesecond % (60*60)) / 60;
				sec = (int)(waitTimesecond % 60);
				remainTime.text = string.Format("{0:D2}", hour) + ":" + string.Format("{0:D2}", min) + ":" + string.Format("{0:D2}", sec);
			}
			currentTime = (int)waitTimesecond;
		}

		// After a short pause, SetInfo re-evaluates the box, now that the wait is over.
		yield return new WaitForSeconds(0.5f);

		SetInfo();
	}

	/// <summary>
	/// Runs the callback once after the given delay. Each tap starts its own timer, so an earlier
	/// timer can hide a guide shown by a later tap.
	/// </summary>
	IEnumerator ShowWait(float time, System.Action callback)
	{
		yield return new WaitForSeconds(time);
		callback();
	}

}
