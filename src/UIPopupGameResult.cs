/*
 * Shows the end-of-match result and then plays its reward sequence. Open fills the gem ranking
 * rows, the player's kill stats, the rank change and the gem multiplier badge, and places a pooled
 * 3D model of the player's character. One second later AcquireItem flies gold and exp icons to the
 * HUD, with StartAttach tweening a copy of each icon. Any level-up and unlock popups come next,
 * then ShowRewardBox, which may offer a gem restore or fill the chest gauge through the Attach
 * coroutine. The exit button is hidden at Open and shown only at the end of whichever branch that
 * chain takes; ExitPlay returns the pooled objects.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// End-of-match result popup. Open fills the rows, and one second later AcquireItem flies the gold
/// and exp icons to the HUD. Level-up and character-unlock popups come next, then the chest gauge.
/// The exit button shows only once that whole chain ends.
/// </summary>
public class UIPopupGameResult : UIPopup
{
	[SerializeField] private GameObject			contentsParentGem;
	[SerializeField] private GameObject			scrollRectGem;
	/// <summary>
	/// Row template that InitList clones into contentsParentGem.
	/// </summary>
	[SerializeField] private GameObject			item;

	[SerializeField] private Text			getGold;
	[SerializeField] private Text			getExp;
	[SerializeField] private Text			mykillRank;
	[SerializeField] private Text			mykillRankPostFix;
	[SerializeField] private Text			mykillCount;
	[SerializeField] private Text			mykillRankPoint;
	[SerializeField] private Text			mykillGold;

	[SerializeField] private GameObject			characterPos;

	/// <summary>
	/// Shown only when the share service reports ready and the match was recorded.
	/// </summary>
	[SerializeField] private GameObject			ShareUI;

	/// <summary>
	/// Source icons for the fly-to-HUD effect. StartAttach clones them, so the originals stay in
	/// place.
	/// </summary>
	[SerializeField] private GameObject           iconGold;
	[SerializeField] private GameObject           iconExp;

	/// <summary>
	/// Hidden by Open and never shown again in this class.
	/// </summary>
	[SerializeField] private GameObject			buttonGetDouble;
	/// <summary>
	/// Shown only at the end of each reward branch, so the player cannot leave mid-animation.
	/// </summary>
	[SerializeField] private GameObject			buttonExit;

	//랭킹
	[SerializeField] private GameObject Ranking;
	[SerializeField] private Text RankPrev;
	[SerializeField] private Text RankNew;

	//보급상자
	[SerializeField] private GameObject	ChestBox;
	/// <summary>
	/// Chest progress gauge as a percentage of the chest's needGem, capped at 100.
	/// </summary>
	[SerializeField] private Slider		gemFill;
	[SerializeField] private GameObject gemIcon;
	[SerializeField] private Text	gemAmount;
	[SerializeField] private GameObject full;
	[SerializeField] private GameObject goods;
	[SerializeField] private AudioClip			addGemClip;
    [SerializeField] private GameObject GemBonusMultiply;
    [SerializeField] private Text GemBonusMultiplyText;

    /// <summary>
    /// Kept from Open so the delayed callbacks read this match's values. ShowRewardBox overwrites
    /// its gem after a restore.
    /// </summary>
    GameResultInfo resultInfo;

	bool recordingFlag;
	bool showAdsFlag;

	/// <summary>
	/// Pooled character model shown on characterPos. ExitPlay returns it to GameObjectPool.
	/// </summary>
	GameObject	createCharacter;
	/// <summary>
	/// Goods item from UIGoodsList for the chest preview. It is returned before a new one is
	/// created and again in ExitPlay.
	/// </summary>
	GameObject  createGoods;

	/// <summary>
	/// Makes InitList build the rows only once, even if Init runs again.
	/// </summary>
	bool init = false;
	public void InitList()
	{
		if (init == false)
		{
			init = true;
			// Builds a fixed pool of ten rows. Open reuses them, so a match can show at most ten
			// gem-ranking entries.
			for (int i = 0; i < 10; i++)
			{
				var row = Instantiate(item);
				row.transform.SetParent(contentsParentGem.transform);
				row.transform.localPosition = Vector3.zero;
				row.transform.localScale = Vector3.one;
				row.SetActive(true);
				itemListGem.Add(row.GetComponent<UIScrollItem_ResultCharacter>());
			}	
		}
	}

	/// <summary>
	/// Row of the entry marked isMe, found in Open. AcquireItem uses it to show the gem bonus.
	/// </summary>
	UIScrollItem_ResultCharacter myRankInfo;

	List<UIScrollItem_ResultCharacter> itemListGem = new List<UIScrollItem_ResultCharacter>();

	void Start()
	{

	}

	void Update()
	{

	}

	void OnEnable()
	{
	}

	public void Open(GameResultInfo info)
	{
		resultInfo = info;

		// Hides every pooled row first, so rows left from a longer earlier result do not stay
		// visible.
		for (int i = 0; i < itemListGem.Count; i++)
		{
			itemListGem[i].gameObject.SetActive(false);
		}

		for (int i = 0; i < info.characterRankGem.Length; i++)
		{
			itemListGem[i].gameObject.SetActive(true);
			itemListGem[i].SetInfo(0, info.characterRankGem[i]);
			if (info.characterRankGem[i].isMe == true)
			{
				myRankInfo = itemListGem[i];
			}
		}

		// In Unity, 1 is the top of a vertical ScrollRect, so the list opens at first place.
		scrollRectGem.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;

		getGold.text = "+" + info.gold.ToString ();
		getExp.text = "+" + info.addExp.ToString();

		// Only the player's own kill entry is shown; the loop stops at the first entry with isMe
		// set.
		for (int i = 0; i < info.characterRankKill.Length; i++)
		{
			if (info.characterRankKill[i].isMe == true)
			{
				mykillRank.text = info.characterRankKill[i].rank.ToString();
				if(info.characterRankKill[i].rank == 1)
				{
					mykillRankPostFix.text = "名";
				}
				else if(info.characterRankKill[i].rank == 2)
				{
					mykillRankPostFix.text = "名";
				}
				else if(info.characterRankKill[i].rank == 3)
				{
					mykillRankPostFix.text = "名";
				}
				else
				{
					mykillRankPostFix.text = "名";
				}
				mykillCount.text = info.characterRankKill[i].killCount.ToString();
				mykillRankPoint.text = info.characterRankKill[i].rankPoint.ToString ();
				mykillGold.text = info.characterRankKill[i].gold.ToString ();
				break;
			}
		}

		// Shows the HUD gold/gem and level/exp bars, which are the targets AcquireItem's flying
		// icons tween to.
		UIManager.instance.ShowGoldGem (true);
		UIManager.instance.ShowLvExp (true);

		SetCharacter(info.myCharacterNo);

		// Sharing is shown only when the share service is ready and this match was recorded.
		// Otherwise the share UI is hidden.
		if( MegacoolHighscore.instance.IsReady () == true && info.recording == true  )
		{
			recordingFlag = true;
			ShareUI.SetActive(true);
		}
		else
		{
			ShareUI.SetActive(false);
		}

		// The one-second delay lets the popup appear before the reward sequence starts.
		StartCoroutine (ShowWait (1f, delegate
		{
			AcquireItem();
		}));

		showAdsFlag = false;

		// Exit and double buttons start hidden. The reward chain enables exit when it finishes.
		buttonGetDouble.SetActive(false);
		buttonExit.SetActive (false);

		// ChestBox is hidden here and shown by ShowRewardBox only when a chest is ready.
		ChestBox.SetActive (false);
		Ranking.SetActive (false);
		//랭킹표시
		if (resultInfo.rankData == true)
		{
			// A lower rank number is better. For example, previous 12 and new 5 plays the up
			// animation. A previous rank of 0 means there was no earlier rank, so it also counts
			// as up.
			Ranking.SetActive(true);
			if (RankDataManager.instance.GetMyRankPrev > 0)
			{
				RankPrev.text = "#" + RankDataManager.instance.GetMyRankPrev.ToString();
			}
			else
			{
				RankPrev.text = "#-";
			}
			if (RankDataManager.instance.GetMyRank > 0)
			{
				RankNew.text = "#" + RankDataManager.instance.GetMyRank.ToString();
			}
			else
			{
				RankNew.text = "#-";
			}

			if (RankDataManager.instance.GetMyRankPrev == 0 || RankDataManager.instance.GetMyRankPrev > RankDataManager.instance.GetMyRank)
			{
				Ranking.GetComponent<Animation>().Play("UI_Result_Ranking_UP_01");
			}
			else if (RankDataManager.instance.GetMyRankPrev < RankDataManager.instance.GetMyRank)
			{
				Ranking.GetComponent<Animation>().Play("UI_Result_Ranking_Down_01");
			}
			else if (RankDataManager.instance.GetMyRankPrev == RankDataManager.instance.GetMyRank)
			{
				Ranking.GetComponent<Animation>().Play("UI_Result_Ranking_Stay_02");
				// When the rank did not change, only the new rank text is shown.
				RankPrev.text = "";
			}
		}

		// Badge appears only for multipliers above 1, shown as "x2" for a value of 2.
		if (resultInfo.gemMultiply > 1)
		{
			GemBonusMultiply.SetActive(true);
			GemBonusMultiplyText.text = "x" + resultInfo.gemMultiply.ToString();
		}
		else
		{
			GemBonusMultiply.SetActive (false);
		}
	}

	void SetCharacter(int characterNo)
	{
		// characterNo is 1-based, so character 1 uses list entry 0.
		createCharacter = GameObjectPool.instance.GetItem(CharacterList.instance.GetList[characterNo-1]);
		createCharacter.transform.parent = characterPos.transform;
		createCharacter.transform.localPosition = Vector3.zero;
		// Turns the model 180 degrees about Y and scales it up under the UI anchor.
		createCharacter.transform.localRotation = Quaternion.Euler (new Vector3 (0f, -180f, 0f));
		createCharacter.transform.localScale = new Vector3 (200f, 200f, 200f);
		createCharacter.SetActive (true);
		createCharacter.GetComponent<CharacterAnimation>().Play((int)CharacterAnimation.Anim.Idle, 1);
		Renderer[] allChildren = createCharacter.GetComponentsInChildren<Renderer>();
		foreach (Renderer item in allChildren)
		{
			// Moves every renderer to the UI layer so the model draws with the UI.
			item.gameObject.layer = LayerMask.NameToLayer("UI");
		}

	}
	public void OnSkipAds()
	{
		SoundManager.instance.PlayButtonClick ();

		ExitPlay ();
	}

	/// <summary>
	/// Releases the pooled character and goods before closing, then hands control to
	/// GamePlayManager to leave play.
	/// </summary>
	void ExitPlay()
	{
		if (createCharacter)
		{
			GameObjectPool.instance.ReturnItem (createCharacter);
			createCharacter = null;
		}
		if (createGoods != null)
		{
			UIGoodsList.instance.ReturnGoodsItem(createGoods);
			createGoods = null;
		}

		OnClosePopup ();
		GamePlayManager.instance.ExitPlay ();
	}

	public void OnGetDouble()
	{


	}

	public void OnShare()
	{
		MegacoolHighscore.instance.Share ();
	}


	IEnumerator ShowWait(float time, Action callback)
	{
		yield return new WaitForSeconds(time);
		callback();
	}

	/// <summary>
	/// Gold and exp flights start together and run independently. Only the exp branch, or the
	/// no-exp case directly, goes on to ShowRewardBox, so the gold flight never delays the chest
	/// step.
	/// </summary>
	public void AcquireItem()
	{
		if (resultInfo.gold > 0)
		{
            StartAttach(UIManager.instance.GetGoldGem.GetIconGold(), iconGold, delegate
            {
                // The HUD gold refreshes only when the flying icon lands.
                UIManager.instance.GetGoldGem.RefreshGold(resultInfo.gold);
            });
		}
        if (resultInfo.addExp > 0)
        {
            StartAttach(UIManager.instance.GetLvExp.GetGradeIcon(), iconExp, delegate
            {
                UIManager.instance.GetLvExp.ShowGetExp(resultInfo.prevGrade, resultInfo.prevExp, resultInfo.addExp, delegate
                {
                    // A level-up is detected by comparing the grade before the match with the
                    // current grade from UserDataManager.
                    if (resultInfo.prevGrade != Immortal<UserDataManager>.instance.GetGrade())
                    {
                        List<int> unlockCharacterList = Immortal<UserDataManager>.instance.GetLvUpUnlockCharacter();
                        // Each unlocked character is added to the user data and logged as an
                        // analytics event before any popup shows.
                        for (int i = 0; i < unlockCharacterList.Count; i++)
                        {
                            Immortal<UserDataManager>.instance.AddNewCharacter(unlockCharacterList[i]);
                            FireBaseHighscore.instance.LogEvent("GetCharacter_" + unlockCharacterList[i].ToString());
                        }
                        UIManager.instance.GetPopup.OpenPopup_LevelUp(
                            Immortal<UserDataManager>.instance.GetGrade(),
                            unlockCharacterList.Count > 0,
                            delegate
                        {
                            if (unlockCharacterList.Count > 0)
                            {
                                // Only the first unlocked character gets a GetCharacter popup; the
                                // character model is hidden while it is open.
                                int unlock = unlockCharacterList[0];
                                unlockCharacterList.RemoveAt(0);
                                characterPos.SetActive(false);
                                UIManager.instance.GetPopup.OpenPopup_GetCharacter(unlock,delegate(int result)
                                {
                                    characterPos.SetActive(true);
                                    ShowRewardBox();
                                });
                            }
                            else
                            {
                                ShowRewardBox();
                            }
                        });
                    }
                    else
                    {
                        ShowRewardBox();
                    }
                });
            });
        }
        else
        {
            ShowRewardBox();
        }
        // Rank points and the gem bonus update right away, without waiting for the animations.
        if (resultInfo.rankScore > 0)
        {
            UIManager.instance.GetGoldGem.RefreshRankPoint(resultInfo.rankScore);
        }
        if (resultInfo.gemBonus > 0 && myRankInfo != null)
        {
            myRankInfo.ShowBonusInfo(resultInfo.gemBonus);
        }
	}
    /// <summary>
    /// Clones the icon under the popup's parent at the same world position and scale, then tweens
    /// it to the target's world position. When the tween stops, the clone is destroyed and finish
    /// runs, so HUD updates happen on arrival.
    /// </summary>
    public void StartAttach(GameObject  target,GameObject item, Action finish)
    {
        GameObject		copy = Instantiate(item);
        copy.transform.SetParent(gameObject.transform.parent);
        copy.transform.position = item.transform.position;
        copy.transform.localScale = item.transform.localScale;

        TweenCurvePosition tween = copy.GetComponent<TweenCurvePosition>();
        tween.SetTarget(copy.transform);
        tween.From = copy.transform.position;
        tween.To = target.transform.position;
        tween.Play();
        tween.SetStopCallback(delegate()
        {
            Destroy(copy);
            finish();
        });
    }

    public void ShowRewardBox()
	{
		//상자 초연
		if (resultInfo.gem == 0)
		{
			// With no gems earned but gems to restore, the restore popup decides. A result of 1
			// grants restoreGem, copies it into resultInfo.gem and runs again into the chest
			// branch. A result of -1 shows exit. Any other result leaves the exit button hidden.
			if (resultInfo.gem == 0 && resultInfo.restoreGem > 0)
			{
				UIManager.instance.GetPopup.OpenPopup_GemRestore(resultInfo.restoreGem, delegate(int showAds)
				{
					if (showAds == -1)
					{
						buttonExit.SetActive(true);
					}
					else if (showAds == 1)
					{
						Immortal<UserDataManager>.instance.AddGem(resultInfo.restoreGem);
						resultInfo.gem = resultInfo.restoreGem;
						ShowRewardBox();
					}
				});
			}
			else
			{
				buttonExit.SetActive(true);
			}
			
		}
		else
		{
            TableChestInfo chestTableInfo = TableManager.instance.GetChestInfo(Immortal<UserDataManager>.instance.GetChestStep());
			if (chestTableInfo != null)
			{
				// Seconds left until the chest can open: last open time plus the step's wait time
				// minus now. The gauge animation plays only when this is at or below zero.
				float restTime = Immortal<UserDataManager>.instance.GetChestOpenTime() + chestTableInfo.waitTime - TimeManager.instance.GetCurrentTime();
				if (restTime <= 0)
				{
					if (createGoods != null)
					{
						UIGoodsList.instance.ReturnGoodsItem(createGoods);
						createGoods = null;
					}
                    createGoods = UIGoodsList.instance.SetGoodsItem(goods, chestTableInfo.goods);
                    createGoods.SetActive (true);
					ChestBox.SetActive (true);
					ChestBox.GetComponent<Animation>().Play("UI_Chest_Result_Appear_01");

					// For example, prevGem 40 and needGem 100 gives a 40 percent starting gauge.
					// Values over needGem cap at 100.
					float gauge = (float)resultInfo.prevGem / (float)chestTableInfo.needGem * 100;
					if (gauge > 100)
					{
						gauge = 100;
					}
					gemFill.value = gauge;
					gemAmount.text = resultInfo.prevGem.ToString () + "/" + chestTableInfo.needGem;
					// Gem counting waits for the appear animation's full length. After counting
					// ends, the chest stays for 2 seconds, then disappears and the exit shows.
					StartCoroutine(ShowWait(ChestBox.GetComponent<Animation>()["UI_Chest_Result_Appear_01"].length,delegate
						{
							StartCoroutine(Attach(chestTableInfo.needGem,delegate(int finish)
								{
									StartCoroutine(ShowWait(2,delegate
											{
												ChestBox.GetComponent<Animation>().Play("UI_Chest_Result_DisAppear_01");
												buttonExit.SetActive (true);
											}
										)
									);
								}
							));
						}
						)
					);	
				}
				else
				{
					buttonExit.SetActive (true);
				}
			}
			else
			{
				buttonExit.SetActive(true);
			}
		}




	}

	/// <summary>
	/// Counts resultInfo.gem into the chest gauge in steps of term. The step size grows with the
	/// amount, so large rewards still finish quickly, and finish(0) runs once the count is reached.
	/// </summary>
	IEnumerator Attach(int needGem,Action<int> finish)
	{
		int add = 0;
		int term = 1;
		if (resultInfo.gem > 100)
		{
			term = 10;
		}
		else if (resultInfo.gem > 50)
		{
			term = 5;
		}else if (resultInfo.gem > 10)
		{
			term = 2;
		}

		// Integer division picks the step count. For example, gem 1000 gives term 10 and 100
		// steps, so delay is 0.03 seconds and counting takes about 3 seconds. Gem 20 gives term 2
		// and 10 steps, so delay is 0.3 seconds, capped to 0.1.
		float delay = 3f/ (resultInfo.gem / term);
		if (delay > 0.1f)
		{
			delay = 0.1f;
		}
		float checkTime = TimeManager.instance.GetGameTime();
		float waitTime = 0;

		// Polls about every 1/60 second and adds up game-time deltas. Each time the total passes
		// delay, it advances one step and keeps the remainder, so at most one step happens per
		// poll.
		while(add < resultInfo.gem)
		{
			yield return new WaitForSeconds(0.016666f);
			float delta = TimeManager.instance.GetGameTime() - checkTime;
			checkTime = TimeManager.instance.GetGameTime();
			waitTime += delta;
			if (waitTime > delay)
			{
				waitTime -= delay;
				add += term;
				// The last step is clamped so the count never passes the earned amount.
				if (add > resultInfo.gem)
				{
					add = resultInfo.gem;
				}
				float gauge = (float)(resultInfo.prevGem + add) / (float)needGem * 100;
				if (gauge > 100)
				{
					gauge = 100;
				}
				gemFill.value = gauge;
				gemAmount.text = (resultInfo.prevGem + add).ToString () + "/" + needGem.ToString ();
				// Restarts the icon pulse and plays the sound on every step.
				gemIcon.GetComponent<TweenCurveScale>().Stop();
				gemIcon.GetComponent<TweenCurveScale>().Play();
				SoundManager.instance.PlayEffectSound (addGemClip);
			}
		}

		if (finish != null)
		{
			finish(0);
		}

	}
}
