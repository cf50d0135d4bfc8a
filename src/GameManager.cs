using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.SimpleAndroidNotifications;
public class GameManager : MonoBehaviourSingleton<GameManager>
{
	// 테스트용 쉽게 게임 실행
	public bool Development = true;
	bool isVictory;
	bool isDayNewLogin;
	public void SetVictory()
	{
		isVictory = true;
	}

	public LanguageType GetLanguageType { get { return LanguageType.ZH_chs; } }

	public void SetDayNewLogin()
	{
		isDayNewLogin = true;
	}

	void Start()
	{
		Debug.Log("====>GameManager.Start");

		StartCoroutine(ShowWait(0.1f
			, () =>
			{
				GameLoad();
			}));

	}

	void Update()
	{
	}

	void GameLoad()
	{
		Application.targetFrameRate = 60;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		MonoBehaviourSingleton<TimeManager>.instance.GetCurrentTime();
		Immortal<UserDataManager>.instance.Load();

		MonoBehaviourSingleton<PlayController>.instance.OnSelectPadMode();

		MonoBehaviourSingleton<UnityAds>.instance.InitAds();
		MonoBehaviourSingleton<AdManager>.instance.Init();
		MonoBehaviourSingleton<FireBaseHighscore>.instance.Init();

		MonoBehaviourSingleton<RankDataManager>.instance.RequestGetMyRank(Immortal<UserDataManager>.instance.GetFullUserKey(), (result) =>
		{
			UIMessage message = new UIMessage();
			message.messageID = UIMessageDefine.MyRankLoad;
			Immortal<UIMessageProcess>.instance.ProcessMessage(message);
		});

		// 소리 꺼줌
		if (Immortal<UserDataManager>.instance.GetSoundState() == 1)
			AudioListener.pause = true;

		Singleton<TableManager>.instance.LoadGameTable(() =>
		{
			MonoBehaviourSingleton<UnityInApp.InAppPurchase>.instance.Init();
			MonoBehaviourSingleton<LocalizeManager>.instance.ChangeLanguage(GetLanguageType);
			Immortal<UserDataManager>.instance.Init();
			MonoBehaviourSingleton<UIManager>.instance.InitUI();
			if (MonoBehaviourSingleton<BannerManager>.IsInstance())
			{
				MonoBehaviourSingleton<BannerManager>.instance.ShowLogo(false);
				MonoBehaviourSingleton<BannerManager>.instance.ShowLoadingBar(false);
			}

			if (String.Compare(Immortal<UserDataManager>.instance.GetUserKey(), "") == 0)
			{
				CreateUserKey();
			}

			CheckUnlockCharacter();

			MonoBehaviourSingleton<SoundManager>.instance.PlayBGLobby();

			MonoBehaviourSingleton<FireBaseHighscore>.instance.SetUserProperty("Grade", Immortal<UserDataManager>.instance.GetGrade().ToString());
		});
	}

	void CheckUnlockCharacter()
	{
		List<int> unlockCharacterList = Immortal<UserDataManager>.instance.GetDayLoginUnlockCharacter();
		if(unlockCharacterList.Count > 0)
		{
			for (int i = 0; i < unlockCharacterList.Count; i++)
			{
				Immortal<UserDataManager>.instance.AddNewCharacter(unlockCharacterList[i]);
				MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("GetCharacter_" + unlockCharacterList[i].ToString());
			}

			ShowUnlockCharacter(unlockCharacterList);			
		}
		else
		{
			if (isDayNewLogin && Immortal<UserDataManager>.instance.IsLvUpUnlockCharacter())
			{
				MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_CharacterLvUpInfo();
			}
		}
	}
	
	void ShowUnlockCharacter(List<int> unlockCharacterList)
	{
		if(unlockCharacterList.Count == 0)
		{
			UIMessage messageSucc = new UIMessage();						
			messageSucc.messageID = UIMessageDefine.RefreshLobbyCharacter;
			Immortal<UIMessageProcess>.instance.ProcessMessage (messageSucc);

			if(isDayNewLogin && Immortal<UserDataManager>.instance.IsLvUpUnlockCharacter())
			{
				MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_CharacterLvUpInfo();
			}
			
			return;
		}
		
		int unlockCharacterIndex = unlockCharacterList[0];
		unlockCharacterList.RemoveAt(0);
		
		MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_GetCharacter( unlockCharacterIndex, ( result ) =>
		{
			ShowUnlockCharacter(unlockCharacterList);
		});
	}

	public void GamePlayStart()
	{
		StageInfo stageData = MonoBehaviourSingleton<StageList>.instance.LoadStage();
		GamePlayInfo gameInfo = new GamePlayInfo();
		gameInfo.playerCount = stageData.GetPlayerCount;
		gameInfo.gameMode = GameMode.Collectors;
		gameInfo.characterMy = new GamePlayCharacterInfo();
		gameInfo.characterMy.grade = Immortal<UserDataManager>.instance.GetGrade();
		gameInfo.characterMy.nickName = Immortal<UserDataManager>.instance.GetNickName();
		gameInfo.characterMy.team = PlayerID.blue;
		gameInfo.characterMy.playerIndex = 0;
		
		int CharacterLvAvg = Immortal<UserDataManager>.instance.GetCharacterLvAvg();
		int enemyIndex = Immortal<UserDataManager>.instance.GetEnemyIndex();
		int allocCount = Singleton<TableManager>.instance.GetEnemyAllocInfoCount();
		if(enemyIndex >= allocCount)
			{
				enemyIndex = 0;
			}
			TableCharacterEnemyInfo AllocInfo = Singleton<TableManager>.instance.GetEnemyAllocInfo(enemyIndex);
		enemyIndex++;
				
				Immortal<UserDataManager>.instance.UpdateEnemyIndex(enemyIndex);

	 
		// 캐릭터 생성
		List<int> setCharacterList = new List<int>();		
		for (int i = 0; i < stageData.GetPlayerCount - 1; i++)
		{
			GamePlayCharacterInfo characterEnemy = new GamePlayCharacterInfo();
			setCharacterList.Clear();
			for (int j = 0; j < MonoBehaviourSingleton<CharacterList>.instance.GetList.Count; ++j)
			{
				setCharacterList.Add(j + 1);
			}
			characterEnemy.characterList = new List<CharacterInfo>();
			int countMax = UnityEngine.Random.Range(3, 6);
			for (int j = 0; j < countMax; j++)
			{
				int listIndex = UnityEngine.Random.Range(0, setCharacterList.Count);

				CharacterInfo ci = new CharacterInfo();
				ci.characterNo = setCharacterList[listIndex];
				if(AllocInfo != null)
				{
					int lv = CharacterLvAvg + AllocInfo.CharacterLv[i];
					if(lv <= 0)
					{
						lv = 1;
					}
					else if(lv > Singleton<TableManager>.instance.CharacterAbilityList[ci.characterNo].Count)
					{
						lv = Singleton<TableManager>.instance.CharacterAbilityList[ci.characterNo].Count;
					}
					ci.lv = lv;
				}
				else
				{
					ci.lv = 1;
				}
				characterEnemy.characterList.Add(ci);
				setCharacterList.RemoveAt(listIndex);
			}
			characterEnemy.grade = UnityEngine.Random.Range( Mathf.Max( 1, gameInfo.characterMy.grade - 10), Mathf.Min(gameInfo.characterMy.grade + 10, Singleton<TableManager>.instance.LvExpList.Count));
			characterEnemy.nickName = Singleton<TableManager>.instance.GetNickName();
			characterEnemy.team = PlayerID.red;
			characterEnemy.playerIndex = (i + 1);
			characterEnemy.aiNo = 0;
			gameInfo.characterListEnemy.Add(characterEnemy);
		}

		MonoBehaviourSingleton<GamePlayManager>.instance.GameInit(gameInfo);
	}


	public virtual void GameEnd()
	{
		Debug.Log("Game End ");
		StartCoroutine(WaitNextGame());
	}

	IEnumerator WaitNextGame()
	{
		MonoBehaviourSingleton<UIManager>.instance.SetMain();
		// 별점 관련 
		if (Immortal<UserDataManager>.instance.GetReviewState() == 0 && Immortal<UserDataManager>.instance.GetBattleCount() >= 3 && isVictory)
		{
			MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_Rate();
		}
		isVictory = false;


		#region 소리파일 사용
		MonoBehaviourSingleton<SoundManager>.instance.PlayBGLobby();
		#endregion
		yield return new WaitForSeconds(1f);
	}

	public void CreateUserKey(bool retry = false)
	{
		string userKey = GenerateUserIndex.GenRandomUserKey();

		CountriesFlags.GetLocation(this, (CountriesFlags.LocationData LocationData, bool isNetworkError) => {
			if (isNetworkError)
			{
				SetUserKey(userKey + "HS", retry);
				return;
			}
			if (LocationData.countryCode.Length == 2)
			{
				userKey += LocationData.countryCode;
				SetUserKey(userKey, retry);
			}
			else
			{
				SetUserKey(userKey  + "HS", retry);
			}
		});
	}

	void SetUserKey(string userKey, bool retry = false)
	{
		Immortal<UserDataManager>.instance.SetUserKey(userKey);

		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			// 아이디 중복체크 
			MonoBehaviourSingleton<RankDataManager>.instance.RequestCheckUserKey(userKey, (sendResult, getNickName) =>
			{
				// 통신 실패 시 다른 userkey 로다시 시도하도록. 
				if (sendResult == -1)
				{
					if (retry == false)
					{
						CreateUserKey(true);
						return;
					}
				}
				else if (sendResult == 1)
				{
					Immortal<UserDataManager>.instance.SetNickName("玩家" + getNickName);
					// 닉네임 리프레시 
					UIMessage _message = new UIMessage();
					_message.messageID = UIMessageDefine.ChangeNickName;
					Immortal<UIMessageProcess>.instance.ProcessMessage(_message);
				}
			});
		}
	}

	IEnumerator ShowWait(float time, System.Action callback)
	{
		yield return new WaitForSeconds(time);
		callback();
	}

	public void ReLoadGame()
	{
		MonoBehaviourSingleton<UIManager>.instance.InitUI();
	}

	void OnApplicationPause(bool pause)
	{
		if (!pause)
		{
			NotificationManager.CancelAll();
		}
		else
		{
			ReserveNotificationMessage();
		}
	}

	public void ApplicationExit()
	{
		MonoBehaviourSingleton<GameManager>.instance.ReserveNotificationMessage();
		StartCoroutine(ExitApplication());
	}

	IEnumerator ExitApplication()
	{
		yield return new WaitForSeconds(0.5f);
		Application.Quit();
	}

	public void ReserveNotificationMessage()
	{
		#if UNITY_ANDROID
		NotificationManager.CancelAll();
		if (Immortal<UserDataManager>.instance.GetNotificationState() == 1)
		{
			return;
		}
		string writerName = "宝石战士";
		string message = "";
		string title = "";
		LanguageInfo writerInfo = Singleton<TableManager>.instance.GetLanguageWord(1, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
		if (writerInfo != null)
		{
			writerName = writerInfo.Text;
		}
		LanguageInfo titleInfo = Singleton<TableManager>.instance.GetLanguageWord(702, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
		if (titleInfo != null)
		{
			title = titleInfo.Text;
		}
		LanguageInfo checkTimeMsgInfo = Singleton<TableManager>.instance.GetLanguageWord(2617, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
		if (checkTimeMsgInfo != null)
		{
			message = checkTimeMsgInfo.Text;
		}
		LanguageInfo chestTimeMsgInfo = Singleton<TableManager>.instance.GetLanguageWord(2616, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
		if (chestTimeMsgInfo != null)
		{
			title = chestTimeMsgInfo.Text;
		}
		LanguageInfo chestOpenMsgInfo = Singleton<TableManager>.instance.GetLanguageWord(705, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
		if (chestOpenMsgInfo != null)
		{
			message = chestOpenMsgInfo.Text;
		}
		
		TableChestInfo chestInfo = Singleton<TableManager>.instance.GetChestInfo(Immortal<UserDataManager>.instance.GetChestStep());

		int nextTime;
		if (chestInfo != null)
		{			
			nextTime = Immortal<UserDataManager>.instance.GetChestOpenTime() + chestInfo.waitTime - MonoBehaviourSingleton<TimeManager>.instance.GetCurrentTime();
			if (nextTime > 10)
			{
				NotificationManager.Send(new TimeSpan(0, 0, nextTime + 10), writerName, message, new Color(0, 0.6f, 1), Assets.SimpleAndroidNotifications.Enums.NotificationIcon.Bell, false);
			}				
		}
		
		nextTime = Immortal<UserDataManager>.instance.GetShopCardRefreshTime + MonoBehaviourSingleton<GameConfig>.instance.GetCardRefreshTime - MonoBehaviourSingleton<TimeManager>.instance.GetCurrentTime();
		if (nextTime > 10)
		{			
			NotificationManager.Send(new TimeSpan(0, 0, nextTime + 10), writerName, title, new Color(0, 0.6f, 1), Assets.SimpleAndroidNotifications.Enums.NotificationIcon.Bell, false);
		}

		MonoBehaviourSingleton<TimeManager>.instance.GetCurrentDayofWeek();
		int TodayPassTime = MonoBehaviourSingleton<TimeManager>.instance.GetCurrentTime() % (24 * 60 * 60);
		// 캐릭터 당일 획득 시 알림
		foreach (KeyValuePair<int, TableCharacterInfo> CharInfo in Singleton<TableManager>.instance.CharacterList)
		{
			if (CharInfo.Value.PriceType == ItemPriceType.dayLogin)
			{
				if (Immortal<UserDataManager>.instance.GetCharacterInfo(CharInfo.Key) == null)
				{
					int remainDay = CharInfo.Value.Price - Immortal<UserDataManager>.instance.GetLoginDay();
					remainDay -= 1;
					if (remainDay >= 0)
					{
						int remainTime = MonoBehaviourSingleton<TimeManager>.instance.GetNextDayRemainTime() + (remainDay * (24 * 60 * 60)) + TodayPassTime;
						LanguageInfo dayLoginMsgInfo = Singleton<TableManager>.instance.GetLanguageWord(2620, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
						if (dayLoginMsgInfo != null)
						{
							NotificationManager.Send(new TimeSpan(0, 0, remainTime), writerName, dayLoginMsgInfo.Text, new Color(0, 0.6f, 1), Assets.SimpleAndroidNotifications.Enums.NotificationIcon.Bell, false);
						}
					}
				}
			}
		}

		#endif
	}


}
