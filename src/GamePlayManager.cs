/*
 * Runs one match from setup to results. GameInit fills the overlapping character lists, either
 * from active child objects in development builds or from the enemies in the game info, plus the
 * stage NPCs. SelectCharacter in the ready state builds the player's character and calls
 * PlayReady, which places everyone and starts the WaitAndStart intro; that intro switches to the
 * play state and starts the ProgressGame countdown. During play, Update redraws the edge
 * indicators and rank rows, and Die handles deaths, respawns and the player's reselect lock. When
 * time runs out, GameEnd freezes characters, CalculateGameResult ranks by gems and kills and
 * grants rewards, and ShowGameResult opens the result popup; ExitPlay tears the match down.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GamePlayManager : MonoBehaviourSingleton<GamePlayManager> {
	[SerializeField] GameObject CharacterRed;
	[SerializeField] PlayCharacter CharacterMy;
	[SerializeField] public GameObject DropItem;
	[SerializeField] public Material CharacterImmortal;
	[SerializeField] public AudioClip StartGameCountClip;
	[SerializeField] public AudioClip StartGameClip;
	[SerializeField] public AudioClip EndGameCountClip;
	[SerializeField] public AudioClip EndGameClip;
	[SerializeField] public AudioClip CharacterEnterClip;

	GamePlayInfo gameInfo;
	bool Respawn;
	/// <summary>
	/// Rivals only, in the order they were created; their positions in this list set their starting
	/// rank rows and spawn draws.
	/// </summary>
	List<PlayCharacter> characterListRed = new List<PlayCharacter>();
	/// <summary>
	/// Characters that other characters can currently target: Die removes an entry and Respawned
	/// adds it back, so the nearest-target queries skip dead characters.
	/// </summary>
	List<PlayCharacter> characterListLive = new List<PlayCharacter>();  
	/// <summary>
	/// Everyone in the match, NPCs included; used to call Ready on all of them and to look
	/// characters up by player index.
	/// </summary>
	List<PlayCharacter> characterListAll = new List<PlayCharacter>();     
	/// <summary>
	/// The player and the rivals, without NPCs; this is the set that gets ranked, rewarded and
	/// shown with indicators.
	/// </summary>
	List<PlayCharacter> characterListPlayer = new List<PlayCharacter>();  
	/// <summary>
	/// Scratch list refilled every frame by UpdateRankUI so that sorting for display leaves
	/// characterListPlayer's order alone.
	/// </summary>
	List<PlayCharacter> characterListRank = new List<PlayCharacter>();  

	/// <summary>
	/// Dropped items on the ground; nearest-gem searches scan it, and ClearGameData returns every
	/// entry to the object pool.
	/// </summary>
	List<GameObject> dropItemList = new List<GameObject>();
	GamePlayState currentState;
	int currentWave;
	StageInfo stageInfo;
	List<PlayCharacter> characterListNPC;
	/// <summary>
	/// Per-character reselect locks added when the player's character dies; expired entries are
	/// pruned before the select popup reopens.
	/// </summary>
	List<CharacterPlayUseInfo> characterUseTimeInfo = new List<CharacterPlayUseInfo>();

	bool playTestMode;
	/// <summary>
	/// Turned on only at the end of the intro; until then the nearest-target and nearest-gem
	/// queries return null.
	/// </summary>
	bool gameStart;
	bool showIndicator;
	GameResultInfo gameResultInfo;
	/// <summary>
	/// True while a character choice is pending, from GameInit and after each player death;
	/// ProgressGame closes the select popup at time-up if it is still set.
	/// </summary>
	bool selectCharacterStart;
	bool startRecording;
	/// <summary>
	/// Set once fewer than 30 whole seconds remain; gameEndAlmost is set below 4.
	/// </summary>
	bool gameEndReady;
	bool gameEndAlmost;
	bool isNavMesh;

	List<PlayCharacter> characterListEnemyForTest = new List<PlayCharacter>();

	public PlayCharacter GetMyCharacter { get { return CharacterMy; } }
	public GamePlayState GetCurrentState { get { return currentState; } } 
	public List<PlayCharacter> GetCharacterListLive { get { return characterListLive; } } 
	public bool IsGameEndReady { get { return gameEndReady; } } 
	public bool IsGameEndAlmost { get { return gameEndAlmost; } }

	public bool IsNavMesh { get { return isNavMesh; } } 

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		// Indicators and rank rows are redrawn only during play, not during the intro or after the
		// match ends.
		if (currentState == GamePlayState.play){
			ShowCharacterIndicator();
			UpdateRankUI();
		}
	}

	/// <summary>
	/// Must run before SelectCharacter: it resets the state to ready and rebuilds every list that
	/// the later steps read.
	/// </summary>
	public void GameInit(GamePlayInfo info){
		gameInfo = info;
		currentState = GamePlayState.ready;
		gameStart = false;

		if (gameInfo.gameMode == GameMode.menu){
			// Respawn is set in menu mode only and is never read; Die acts in Collectors mode.
			Respawn = true;
		}

		characterListRed.Clear();
		characterListLive.Clear();
		characterListAll.Clear();
		characterListPlayer.Clear();

		// The player's object stays hidden until PlayReady activates it after a character is
		// chosen.
		CharacterMy.gameObject.SetActive(false);
		characterListLive.Add(CharacterMy);
		characterListAll.Add(CharacterMy);
		characterListPlayer.Add(CharacterMy);

		int index;

		// Development path: every active child under CharacterRed becomes a rival, with player
		// indices counting up from 1.
		if (MonoBehaviourSingleton<GameManager>.instance.Development){
			int playerIndex = 1;
			for (int i = 0; i < CharacterRed.transform.childCount; i++){
				GameObject child = CharacterRed.transform.GetChild(i).gameObject;
				if (child.activeSelf){
					child.gameObject.SetActive(false);

					child.GetComponent<TestPlayCharacter>().SetPlayerCharacterInfo(playerIndex++);

					characterListRed.Add(child.GetComponent<PlayCharacter>());
					characterListLive.Add(child.GetComponent<PlayCharacter>());
					characterListAll.Add(child.GetComponent<PlayCharacter>());
					characterListPlayer.Add(child.GetComponent<PlayCharacter>());
				}
			}
		}else{
			CharacterMy.SetCharacterInfo(gameInfo.characterMy);
			for (int i = 0; i < CharacterRed.transform.childCount; i++) {
				// Unity defers Destroy to the end of the frame, so childCount does not shrink
				// while this loop indexes by i.
				Destroy (CharacterRed.transform.GetChild (i).gameObject);
			}
			for (int i = 0; i < gameInfo.characterListEnemy.Count; i++) {
				// One new object per enemy, parented under CharacterRed and built with that
				// enemy's first listed character.
				GameObject rivalObject = new GameObject (){ transform = { parent = CharacterRed.transform} };
				PlayCharacter character = rivalObject.AddComponent<PlayCharacter> ();
				character.SetCharacterInfo (gameInfo.characterListEnemy [i]);
				character.CreateCharacter (gameInfo.characterListEnemy [i].characterList [0],true);
				rivalObject.SetActive (false);

				characterListRed.Add (character);
				characterListLive.Add (character);
				characterListAll.Add (character);
				characterListPlayer.Add (character);
			}
		}

		characterListNPC = MonoBehaviourSingleton<StageList>.instance.GetCurrentStage().GetNPCList;
		// NPC indices continue after the rivals: with 3 rivals the NPCs get 4, 5, 6 and so on.
		index = characterListRed.Count + 1;
		for (int i = 0; i < characterListNPC.Count; i++) {
			characterListNPC[i].GetComponent<NPCCharacter>().SetNPCCharacterInfo(index++);
			characterListNPC[i].gameObject.SetActive(false);
			characterListLive.Add (characterListNPC[i]);
			characterListAll.Add (characterListNPC[i]);
		}

		selectCharacterStart = true;
		startRecording = false;
		gameEndReady = false;
		gameEndAlmost = false;

        MonoBehaviourSingleton<UIManager>.instance.GamePlayStart();

        MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("GamePlayStart_" + MonoBehaviourSingleton<StageList>.instance.GetCurrentStage().stageName);
	}

	/// <summary>
	/// Has two roles. In the ready state it is the first pick and starts the match; in play it
	/// respawns the player after a death.
	/// </summary>
	public void SelectCharacter(int selectNo){
		selectCharacterStart = false;
		if (currentState == GamePlayState.ready){
			CharacterInfo characterInfo = new CharacterInfo();

			characterInfo.characterNo = selectNo;
			// The level defaults to 1 when the user data has no record for this character.
			characterInfo.lv = 1;
			UserCharacterInfo userCharacterInfo = Immortal<UserDataManager>.instance.GetCharacterInfo(selectNo);
			if (userCharacterInfo != null) {
				characterInfo.lv = userCharacterInfo.lv;
			}
			CharacterMy.CreateCharacter(characterInfo,true);

			PlayReady();

			MonoBehaviourSingleton<SoundManager>.instance.PlayBGPlay();

		}else if (currentState == GamePlayState.play){
			CharacterInfo characterInfo = new CharacterInfo();

			characterInfo.characterNo = selectNo;
			characterInfo.lv = 1;
			UserCharacterInfo userCharacterInfo = Immortal<UserDataManager>.instance.GetCharacterInfo(selectNo);
			if (userCharacterInfo != null) {
				characterInfo.lv = userCharacterInfo.lv;
			}
			CharacterMy.gameObject.transform.position = MonoBehaviourSingleton<StageList>.instance.GetCurrentStage().GetPlayerSpawnPosition();
			CharacterMy.CreateCharacter(characterInfo,false);
			CharacterMy.Reset();
			CharacterMy.Ready();
			MonoBehaviourSingleton<PlayController>.instance.SetCharacter(CharacterMy);

			Respawned(CharacterMy);

		}
	}


	/// <summary>
	/// Spawn slots are drawn at random and removed once used, so no two characters share one. With
	/// 3 rivals, 4 player slots are requested: one for the player and one per rival.
	/// </summary>
	private void PlayReady(){
		List<Vector3> playerPlayPos = MonoBehaviourSingleton<StageList>.instance.GetCurrentStage().GetPlayerSpawnZoneList(characterListRed.Count + 1);

		CharacterMy.gameObject.SetActive(true);
		int select = UnityEngine.Random.Range(0, playerPlayPos.Count);
		CharacterMy.transform.position = playerPlayPos[select];
		playerPlayPos.RemoveAt(select);

		for (int i = 0; i < characterListRed.Count; i++) {
			GameObject red = characterListRed[i].gameObject;
			red.SetActive(true);

			select = UnityEngine.Random.Range(0, playerPlayPos.Count);
			red.transform.position = playerPlayPos[select];
			playerPlayPos.RemoveAt(select);
		}

		// NPCs draw from their own slot list, requested for exactly the NPC count.
		playerPlayPos = MonoBehaviourSingleton<StageList>.instance.GetCurrentStage().GetNPCSpawnZoneList(characterListNPC.Count);

		for (int i = 0; i < characterListNPC.Count; i++) {
			GameObject npc = characterListNPC[i].gameObject;
			npc.SetActive(true);
			select = UnityEngine.Random.Range(0, playerPlayPos.Count);
			npc.transform.position = playerPlayPos[select];
			playerPlayPos.RemoveAt(select);
		}

		CharacterMy.SetCamera();
		StartCoroutine (WaitAndStart (3.0f));
	}


	/// <summary>
	/// Timed intro. It waits 1 to 2.5 s, then 0.4 to 0.7 s per rival for their arrival, then 0.2 +
	/// 1 + 1.5 s of ready and start prompts. With 3 rivals that is at least 4.9 s before play
	/// begins.
	/// </summary>
	IEnumerator WaitAndStart(float waitTime)
	{
		MonoBehaviourSingleton<UIManager>.instance.ResetPlayUI ();
		MonoBehaviourSingleton<UIManager>.instance.SetAlarm ("等待玩家进入..");
		yield return new WaitForSeconds (UnityEngine.Random.Range (1.0f, 2.5f));

		CharacterMy.Stop();
		CharacterMy.Show ();
		for (int i = 0; i < characterListNPC.Count; i++) {
			characterListNPC [i].Show ();
		}


		// The player takes rank row 1 at first; rivals get rows i+2 as they arrive.
		MonoBehaviourSingleton<UIManager>.instance.SetRank(CharacterMy.GetPlayerIndex,1,CharacterMy.GetCharacterInfo.nickName,CharacterMy.GetCurrentGemItemCount,CharacterMy.GetKillCount);


		for (int i = 0; i < characterListRed.Count; i++) {
			yield return new WaitForSeconds (UnityEngine.Random.Range (0.2f, 0.5f));
			MonoBehaviourSingleton<UIManager>.instance.SetAlarm (characterListRed[i].GetCharacterInfo.nickName + " 到达");
			MonoBehaviourSingleton<UIManager>.instance.SetRank(characterListRed[i].GetPlayerIndex,i+2,characterListRed[i].GetCharacterInfo.nickName,characterListRed[i].GetCurrentGemItemCount,characterListRed[i].GetKillCount);
			MonoBehaviourSingleton<SoundManager>.instance.PlayEffectSound(CharacterEnterClip);
			yield return new WaitForSeconds (0.2f);
			characterListRed [i].Show ();//RED CHARACTER
		}

		yield return new WaitForSeconds (0.2f);
		string readyPlay = "准备";
		// The localized text replaces the built-in text only when the language table has an entry
		// for it.
		LanguageInfo languageInfo = Singleton<TableManager>.instance.GetLanguageWord(2612, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
		if (languageInfo != null) {
			readyPlay = languageInfo.Text;
		}
		MonoBehaviourSingleton<UIManager>.instance.SetAlarm(readyPlay);

		yield return new WaitForSeconds (1.0f);

		string startPlay = "抓住宝石!!";
		languageInfo = Singleton<TableManager>.instance.GetLanguageWord(2611, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
		if (languageInfo != null) {
			startPlay = languageInfo.Text;
		}

		MonoBehaviourSingleton<UIManager>.instance.SetAlarm(startPlay);


		MonoBehaviourSingleton<SoundManager>.instance.PlayEffectSound(StartGameClip);
		yield return new WaitForSeconds (1.5f);

		MonoBehaviourSingleton<UIManager>.instance.SetAlarm ("");
		MonoBehaviourSingleton<UIManager>.instance.ShowGameTime (true);

		// From here Update starts redrawing the play UI, and after gameStart is set below, the AI
		// queries return targets.
		currentState = GamePlayState.play;

		MonoBehaviourSingleton<PlayController>.instance.SetCharacter(CharacterMy);

		// Covers NPCs too, since characterListAll holds everyone.
		for (int i = 0; i < characterListAll.Count; i++) {
			characterListAll[i].Ready ();
		}
		gameStart = true;
		showIndicator = false;
		StartCoroutine (ProgressGame ());
	}



	/// <summary>
	/// Counts down in scaled game time, measuring the elapsed time each tick instead of trusting
	/// the wait length. It starts at playTime + 0.99 so the first shown second lasts almost a full
	/// second: with playTime 60 it starts at 60.99 and shows 60 until the value drops below 60.
	/// </summary>
	IEnumerator ProgressGame()
	{
		int playTime = MonoBehaviourSingleton<StageList>.instance.GetCurrentStage().GetPlayTime;
		float remainTime = playTime + 0.99f;
		int time = playTime;
		MonoBehaviourSingleton<UIManager>.instance.SetGameTime ((int)(remainTime));
		float checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetScaledGameTime();
		do{
			yield return new WaitForSeconds (0.016666f);	
			float delta = MonoBehaviourSingleton<TimeManager>.instance.GetScaledGameTime() - checkTime;
			checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetScaledGameTime();
			remainTime -= delta;

			// The UI and the thresholds are touched only when the whole-second value changes, not
			// on every tick.
			if ((int)remainTime != time) {
				int shownRemainTime = (int)(remainTime);
				// Keeps the shown value from going above the stage's play time.
				if (shownRemainTime > playTime) {
					shownRemainTime = playTime;
				}
				MonoBehaviourSingleton<UIManager>.instance.SetGameTime (shownRemainTime);

				if ((int)remainTime < 30) {
					gameEndReady = true;
				}
				if ((int)remainTime < 4) {
					gameEndAlmost = true;
				}
				// At the 30 to 29 step the value is about 29.99, so the indicators turn on
				// together with gameEndReady.
				if (remainTime <= 30) {
					showIndicator = true;
				}
				// Normally plays on the changes to 5, 4, 3, 2, 1 and 0. A small negative value
				// still truncates to 0, which is no change, so it does not play again.
				if ((int)remainTime <= 5) {
					MonoBehaviourSingleton<SoundManager>.instance.PlayEffectSound (EndGameCountClip);
				}
			}
			time = (int)remainTime;
		}while(remainTime > 0);

		// If the player is still on the select screen at time-up, it closes that popup so it
		// cannot stay open over the result.
		if (selectCharacterStart){
			MonoBehaviourSingleton<UIManager>.instance.GetPopup.ClosePopup(false);
		}

		MonoBehaviourSingleton<UIManager>.instance.SetAlarm ("游戏结束");
		MonoBehaviourSingleton<SoundManager>.instance.PlayEffectSound(EndGameClip);

		if (startRecording){
			MonoBehaviourSingleton<MegacoolHighscore>.instance.StopRecording();
		}

        // The alarm is cleared after 1s without blocking, so GameEnd runs right away.
        StartCoroutine(ShowWait(1.0f, () =>
        {
            MonoBehaviourSingleton<UIManager>.instance.SetAlarm("");
        }));
        

		MonoBehaviourSingleton<UIManager>.instance.ShowGameTime (false);
		MonoBehaviourSingleton<PlayController>.instance.SetEnable(false);
		// Called directly, so results are computed in the same step as the time-up.
		GameEnd();
	}

	public void RemoveGameTime(){
	}

	/// <summary>
	/// Only Collectors mode reacts. enemy is the killer's player index; 0 stands for CharacterMy,
	/// and other values are searched only among rivals, so NPC killers resolve to null and produce
	/// no kill message.
	/// </summary>
	public void Die(PlayCharacter character, int enemy){
		if (gameInfo.gameMode == GameMode.Collectors){
			characterListLive.Remove(character);

			//킬카운트
			PlayCharacter enemycharacter = null;
			if (enemy == 0) enemycharacter = CharacterMy;
			else for (int i = 0; i < characterListRed.Count; i++) {
					if (characterListRed [i].GetPlayerIndex == enemy) {
						enemycharacter = characterListRed [i];
						break;
					}
				}
			if (enemycharacter != null) {
				// Deaths of NPCs are left out of the kill feed.
				if (character.GetTeamSide != PlayerID.npc){
					MonoBehaviourSingleton<UIManager>.instance.SetKillInfo (enemycharacter.GetCharacterInfo.nickName, character.GetCharacterInfo.nickName);
				}
			}

			// The player's death locks the used character and leads to the reselect flow; rivals
			// respawn themselves, and NPCs are destroyed and dropped from the NPC list.
			if (character == CharacterMy){
				StartCoroutine(WaitContinue(enemy));
				AddCharacterUseInfo(character.GetCharacterNo);
			}else{
				if (character.GetTeamSide != PlayerID.npc) {
					character.Respawn();
				}else {
					Destroy(character.gameObject);
					characterListNPC.Remove(character);
				}
				// An extra notice is shown when the player killed a non-NPC.
				if (enemy == 0 && character.GetTeamSide != PlayerID.npc){
					MonoBehaviourSingleton<UIManager>.instance.SetKillUserInfo(CharacterMy.GetCharacterInfo.nickName, character.GetCharacterInfo.nickName);
				}
			}
		}
	}

	/// <summary>
	/// Removes control at once, shows the killer's details if it was a rival, then after 3 s
	/// reopens character select, but only if the match is still in play.
	/// </summary>
	IEnumerator WaitContinue(int enemyPlayerIndex) {
		MonoBehaviourSingleton<PlayController>.instance.SetCharacter(null);
		for (int i = 0; i < characterListRed.Count; i++) {
			if (characterListRed [i].GetPlayerIndex == enemyPlayerIndex) {
				MonoBehaviourSingleton<UIManager>.instance.SetKilledUserInfo(characterListRed[i].GetCharacterInfo.nickName,characterListRed[i].GetCharacterNo,characterListRed[i].GetCurrentCharacterInfo.lv);
				break;
			}
		}

		yield return new WaitForSeconds(3.0f);
		if (currentState == GamePlayState.play){
            MonoBehaviourSingleton<UIManager>.instance.SetAlarm("");
			UpdateCharacterUseInfo();
			selectCharacterStart = true;
			MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_CharacterSelect(2, -1);
		}
	}

    public void Respawned(PlayCharacter character)
    {
        characterListLive.Add(character);
    }

    /// <summary>
    /// Runs the callback after a delay without blocking the caller.
    /// </summary>
    IEnumerator ShowWait(float time,System.Action callback)
	{
        yield return new WaitForSeconds(time);
        callback();

    }

    /// <summary>
    /// The state check makes repeat calls do nothing, so the results are computed and shown only
    /// once.
    /// </summary>
    public void GameEnd(){
		if (currentState == GamePlayState.gameend){
			return;
		}
    	currentState = GamePlayState.gameend;
		CalculateGameResult();
		MonoBehaviourSingleton<UIManager>.instance.ResetPlayUI();
		for (int i = 0; i < characterListLive.Count; i++){
			characterListLive[i].Stop();
		}

		StartCoroutine(ShowGameResult());
	}

	/// <summary>
	/// Sorts characterListPlayer in place, which also changes its order for the indicators. The
	/// result arrays hold rivals + 1 entries, matching the player plus the rivals. The player earns
	/// rank rewards from both the gem ranking and the kill ranking.
	/// </summary>
	void CalculateGameResult(){
		characterListPlayer.Sort(CompareScoreByGem);
		gameResultInfo.myCharacterNo = CharacterMy.GetCharacterNo;
		gameResultInfo.gold = 0;
		gameResultInfo.gem = 0;
		gameResultInfo.restoreGem = 0;
		gameResultInfo.gemMultiply = 0;
		gameResultInfo.gemBonus = 0;
		gameResultInfo.prevGem = Immortal<UserDataManager>.instance.GetGem();
		gameResultInfo.prevGrade = Immortal<UserDataManager>.instance.GetGrade();
		gameResultInfo.prevExp = Immortal<UserDataManager>.instance.GetExp();
		gameResultInfo.addExp = 0;
		gameResultInfo.rankData = false;
		gameResultInfo.rankScore = 0;
		gameResultInfo.recording = startRecording;
		gameResultInfo.characterRankGem = new GameResultCharacterInfo[characterListRed.Count + 1];
		gameResultInfo.characterRankKill = new GameResultCharacterInfo[characterListRed.Count + 1];


		int myRank = 0;
		int myKillRank = 0;
		int myGold = 0;
		int myExp = 0;
		int myRealGem = 0;
		int myRankPoint = 0;
		int gemMultiply = MonoBehaviourSingleton<GamePlayConfig>.instance.GetGemMultiply(Immortal<UserDataManager>.instance.GetBattleCount());
		int gemBonus = 0;

		int rank = 1;
		for (int i = 0; i < characterListPlayer.Count; i++) {
			GamePlayConfig.GameRewardInfo reward = MonoBehaviourSingleton<GamePlayConfig>.instance.GetRankPoint(rank);
			gameResultInfo.characterRankGem[i].name = characterListPlayer[i].GetCharacterInfo.nickName;
			gameResultInfo.characterRankGem[i].grade = characterListPlayer[i].GetCharacterInfo.grade;
			gameResultInfo.characterRankGem[i].rank = rank++;
			gameResultInfo.characterRankGem[i].exp = reward.rewardExp;
			gameResultInfo.characterRankGem[i].gem = characterListPlayer[i].GetCurrentGemItemCount;
			gameResultInfo.characterRankGem[i].gold = reward.rewardGold;
			gameResultInfo.characterRankGem[i].rankPoint = reward.rewardRankPoint;
			gameResultInfo.characterRankGem[i].killCount = characterListPlayer[i].GetKillCount;
			gameResultInfo.characterRankGem[i].isMe = false;
			if (characterListPlayer[i] == CharacterMy){
				gameResultInfo.characterRankGem[i].isMe = true;
				myGold += reward.rewardGold;

				// Gems are scaled by the battle-count multiplier: 7 gems at multiplier 2 give 14,
				// and the bonus recorded is 14 − 7 = 7.
				myRealGem = characterListPlayer[i].GetCurrentGemItemCount * gemMultiply;
				myExp += reward.rewardExp;
				myRankPoint += reward.rewardRankPoint;

				// rank was already post-incremented for the next entry, so subtracting 1 gives
				// this entry's place.
				myRank = rank - 1;
				gemBonus  = myRealGem - characterListPlayer[i].GetCurrentGemItemCount;
			}
		}


		characterListPlayer.Sort(CompareScoreByKill);
		rank = 1;
		for (int i = 0; i < characterListPlayer.Count; i++) {
			GamePlayConfig.GameRewardInfo reward = MonoBehaviourSingleton<GamePlayConfig>.instance.GetRankPoint(rank);
			gameResultInfo.characterRankKill[i].name = characterListPlayer[i].GetCharacterInfo.nickName;
			gameResultInfo.characterRankKill[i].grade = characterListPlayer[i].GetCharacterInfo.grade;
			gameResultInfo.characterRankKill[i].rank = rank++;
			gameResultInfo.characterRankKill[i].exp = reward.rewardExp;
			gameResultInfo.characterRankKill[i].gem = characterListPlayer[i].GetCurrentGemItemCount;
			gameResultInfo.characterRankKill[i].gold = reward.rewardGold;
			gameResultInfo.characterRankKill[i].rankPoint = reward.rewardRankPoint;
			gameResultInfo.characterRankKill[i].killCount = characterListPlayer[i].GetKillCount;
			gameResultInfo.characterRankKill[i].isMe = false;
			if (characterListPlayer[i] == CharacterMy) {
				gameResultInfo.characterRankKill[i].isMe = true;
				myGold += reward.rewardGold;
				myExp += reward.rewardExp;
				myRankPoint += reward.rewardRankPoint;

				myKillRank = rank - 1;
			}
		}

		gameResultInfo.gold = myGold;
		gameResultInfo.addExp = myExp;

		if(myGold > 0){
			Immortal<UserDataManager>.instance.AddGold(myGold);
		}

        // Gems are granted only when the chest's wait has ended and the user still lacks enough
        // gems to open it, and they are capped at the chest's need. With needGem 50, 40 held and
        // 14 earned, only 10 are added. If no chest info is found or the wait is still running,
        // the gem result stays 0.
        TableChestInfo chestInfo = Singleton<TableManager>.instance.GetChestInfo(Immortal<UserDataManager>.instance.GetChestStep());
		if (chestInfo != null) {
			if (Immortal<UserDataManager>.instance.GetChestOpenTime() + chestInfo.waitTime - MonoBehaviourSingleton<TimeManager>.instance.GetCurrentTime() <= 0.0f){//대기 시간이 끝나서
				if (chestInfo.needGem > Immortal<UserDataManager>.instance.GetGem()) {//아직 못열때만 주기
					if (myRealGem > 0) {
						if (chestInfo.needGem < Immortal<UserDataManager>.instance.GetGem() + myRealGem) {
							myRealGem = chestInfo.needGem - Immortal<UserDataManager>.instance.GetGem();
						}
						gameResultInfo.gem = myRealGem;
						Immortal<UserDataManager>.instance.AddGem (myRealGem);
						gameResultInfo.gemMultiply = gemMultiply;
						gameResultInfo.gemBonus = gemBonus;
					}else{
						// When no gems were earned, restoreGem records the player's previous gem
						// count, capped the same way; it is only recorded here, not added.
						int prevgem = CharacterMy.GetPrevGemItemCount;
						if (chestInfo.needGem < Immortal<UserDataManager>.instance.GetGem() + prevgem){
							prevgem = chestInfo.needGem - Immortal<UserDataManager>.instance.GetGem();
						}
						gameResultInfo.restoreGem = prevgem;
					}
				}
			}
		}

		// Experience is added before the grade is re-evaluated; the grade user property is logged
		// only when the grade actually changed.
		if(myExp > 0){
			int preGrade = Immortal<UserDataManager>.instance.GetGrade ();
			Immortal<UserDataManager>.instance.AddExp (myExp);
			Immortal<UserDataManager>.instance.UpgradeGrade();
			if (preGrade != Immortal<UserDataManager>.instance.GetGrade()){
				MonoBehaviourSingleton<FireBaseHighscore>.instance.SetUserProperty("Grade",Immortal<UserDataManager>.instance.GetGrade().ToString());
			}
		}

		// Victory counts only first place in the gem ranking.
		if(myRank == 1){
			MonoBehaviourSingleton<GameManager>.instance.SetVictory ();
		}


		SendRankingScore (myRankPoint);

        MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("GameResultRankGem_" + MonoBehaviourSingleton<StageList>.instance.GetCurrentStage().stageName + "_" + myRank);
        MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("GameResultRankKill_" + MonoBehaviourSingleton<StageList>.instance.GetCurrentStage().stageName + "_" + myKillRank);
	}

    /// <summary>
    /// Lets ShowGameResult know whether the score-submit reply has arrived.
    /// </summary>
    bool sendRank = true;
    bool recvRank = true;

	/// <summary>
	/// Waits 2 s, plus 2 more if a submit is still unanswered. The popup opens after at most 4 s
	/// whether or not rankData was filled in.
	/// </summary>
	IEnumerator ShowGameResult(){
		yield return new WaitForSeconds(2.0f);
        if (sendRank && !recvRank)
        {
            Debug.Log("Wait More===================================================");
            yield return new WaitForSeconds(2.0f);
        }
		Immortal<UserDataManager>.instance.UpdateBattleCount();
		MonoBehaviourSingleton<SoundManager>.instance.StopBG();
		MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_GameResult(gameResultInfo);
	}

	/// <summary>
	/// Sorts from high to low: it returns 1 when a has fewer gems, so a moves after b.
	/// </summary>
	int CompareScoreByGem(PlayCharacter a, PlayCharacter b){
		if (a.GetCurrentGemItemCount < b.GetCurrentGemItemCount){
			return 1;
		}
		return -1;
	}

	int CompareScoreByKill(PlayCharacter a, PlayCharacter b){
		if (a.GetKillCount < b.GetKillCount){
			return 1;
		}
		return -1;
	}

    /// <summary>
    /// Submits only a positive score. recvRank is cleared either way, so a score of 0 leaves it
    /// false and ShowGameResult takes the extra 2 s.
    /// </summary>
    private void SendRankingScore(int score)
    {
        sendRank = true;
        recvRank = false;
        if (score > 0)
        {
            MonoBehaviourSingleton<RankDataManager>.instance.RequestSendScore(Immortal<UserDataManager>.instance.GetFullUserKey(), score, (int sendResult) =>
            {
                recvRank = true;
                if (sendResult == 1){
                    gameResultInfo.rankData = true;
                    gameResultInfo.rankScore = score;
                }
            });
        }
    }

	/// <summary>
	/// The ad callback is empty, so the teardown and the return to GameManager run right away, not
	/// after the ad.
	/// </summary>
	public void ExitPlay(){
		MonoBehaviourSingleton<AdManager>.instance.ShowInterstitial((int adsResult) =>
		{
		});
		ClearGameData();
		MonoBehaviourSingleton<GameManager>.instance.GameEnd();
	}

	/// <summary>
	/// Calls Clear on each live character and destroys every one except the player's, then empties
	/// the lists, clears the stage and returns the pooled drop items.
	/// </summary>
	void ClearGameData()
	{
		MonoBehaviourSingleton<UIManager>.instance.ResetPlayUI();
		for (int i = 0; i < GetCharacterListLive.Count; i++){
			GetCharacterListLive[i].Clear();
			if (GetCharacterListLive[i] != CharacterMy){
				Destroy(GetCharacterListLive[i].gameObject);
			}
		}

        characterUseTimeInfo.Clear();
		MonoBehaviourSingleton<StageList>.instance.ClearStage();
        characterListRed.Clear();
		GetCharacterListLive.Clear();
		for (int i = 0; i < dropItemList.Count; i++){
			MonoBehaviourSingleton<GameObjectPool>.instance.ReturnItem(dropItemList[i]);
		}
		dropItemList.Clear();
		MonoBehaviourSingleton<PlayController>.instance.Stop();
	}

	/// <summary>
	/// Records the character number with an expiry time, for the select screen and for
	/// UpdateCharacterUseInfo.
	/// </summary>
	void AddCharacterUseInfo(int characterNo) {
		CharacterPlayUseInfo characterPlayUseInfo = new CharacterPlayUseInfo();
		characterPlayUseInfo.characterNo = characterNo;
		// The character is locked for 30s from its death. GetCharacterUseInfo(int) lets the
		// select screen look up that lock.
		characterPlayUseInfo.lastUseTime = MonoBehaviourSingleton<TimeManager>.instance.GetCurrentTime() + 30;
		characterUseTimeInfo.Add(characterPlayUseInfo);
	}

	void UpdateCharacterUseInfo() {
		for (int i = 0; i < characterUseTimeInfo.Count; i++) {
			if (characterUseTimeInfo [i].lastUseTime < MonoBehaviourSingleton<TimeManager>.instance.GetCurrentTime()) {
				// Steps i back so that the entry shifted into this slot is checked too.
				characterUseTimeInfo.RemoveAt (i);
				i--;
			}
		}
	}

	/// <summary>
	/// Returns the first lock for this character, or null when it is free to pick.
	/// </summary>
	public CharacterPlayUseInfo GetCharacterUseInfo(int characterNo) {
		for (int i = 0; i < characterUseTimeInfo.Count; i++) {
			if (characterUseTimeInfo [i].characterNo == characterNo) {
				return characterUseTimeInfo [i];
			}
		}
		return null;
	}

	/// <summary>
	/// Searches every character, NPCs included, by player index; returns null if none matches.
	/// </summary>
	public PlayCharacter GetPlayCharacter(int index){
		for (int i = 0; i < characterListAll.Count; i++){
			if (characterListAll[i].GetPlayerIndex == index){
				return characterListAll[i];
			}
		}
		return null;
	}

	/// <summary>
	/// The running best starts at 1000, so targets 1000 or more away are never returned even with a
	/// larger maxDistance.
	/// </summary>
	public PlayCharacter GetNearestCharacter(PlayCharacter me, float maxDistance){
		if (!gameStart) return null;
		float nearestDistance = 1000f;
		PlayCharacter nearest = null;
		for (int i = 0; i < GetCharacterListLive.Count; i++){
			if (GetCharacterListLive[i] != me && GetCharacterListLive[i].IsDetectable()){
				float dist = (GetCharacterListLive[i].transform.position - me.transform.position).magnitude;
				if (dist <= maxDistance){
					if (dist < nearestDistance){
						nearestDistance = dist;
						nearest = GetCharacterListLive[i];
					}
				}
			}
		}
		return nearest;
	}

	/// <summary>
	/// Same as GetNearestCharacter but skips NPCs, so only the player and rivals are returned.
	/// </summary>
	public PlayCharacter GetNearestCharacterOnly(PlayCharacter me, float maxDistance){
		if (!gameStart) return null;
		float nearestDistance = 1000f;
		PlayCharacter nearest = null;
		for (int i = 0; i < GetCharacterListLive.Count; i++){
			if (GetCharacterListLive[i] != me && GetCharacterListLive[i].GetTeamSide != PlayerID.npc && GetCharacterListLive[i].IsDetectable()){
				float dist = (GetCharacterListLive[i].transform.position - me.transform.position).magnitude;
				if (dist <= maxDistance){
					if (dist < nearestDistance){
						nearestDistance = dist;
						nearest = GetCharacterListLive[i];
					}
				}
			}
		}
		return nearest;
	}

	/// <summary>
	/// Returns the nearest detectable other player or rival holding at least 5 gems. It has no
	/// range limit apart from the 1000 starting distance.
	/// </summary>
	public PlayCharacter GetMaxGemCharacter(PlayCharacter me){
		List<PlayCharacter> gemHolders = new List<PlayCharacter>();
		for (int i = 0; i < characterListPlayer.Count; i++){
			if (characterListPlayer[i] != me && characterListPlayer[i].GetCurrentGemItemCount >= 5){
				gemHolders.Add(characterListPlayer[i]);
			}
		}

		PlayCharacter nearest = null;
		float nearestDistance = 1000f;
		for (int i = 0; i < gemHolders.Count; i++){
			if (gemHolders[i].IsDetectable()){
				float dist = (gemHolders[i].transform.position - me.transform.position).magnitude;
				if (dist < nearestDistance){
					nearestDistance = dist;
					nearest = gemHolders[i];
				}
			}
		}
		gemHolders.Clear();
		return nearest;
	}


	public void AddDropItem(GameObject item){
		dropItemList.Add(item);
	}

	public void RemoveDropItem(GameObject item){
		dropItemList.Remove(item);
	}

	/// <summary>
	/// Items at or beyond maxDistance are skipped; the 1000 starting distance still caps the result
	/// when the default is used.
	/// </summary>
	public GameObject GetNearestGem(Vector3 pos, float maxDistance = 100000){
		if (!gameStart) return null;

		float nearestDistance = 1000f;
		GameObject nearest = null;
		for (int i = 0; i < dropItemList.Count; i++){
			float dist = (dropItemList[i].transform.position - pos).magnitude;
			if (maxDistance <= dist) continue;
			if (dist < nearestDistance){
				nearestDistance = dist;
				nearest = dropItemList[i];
			}
		}
		return nearest;
	}


	/// <summary>
	/// Viewport coordinates run from 0 to 1. A position outside that range is pulled back inside by
	/// a small margin and marked off-screen, and only off-screen characters holding gems get an
	/// indicator. Indicator slots are numbered in order after all are hidden each frame.
	/// </summary>
	void ShowCharacterIndicator(){
		if (showIndicator){
			MonoBehaviourSingleton<UIManager>.instance.HideIndicator();

			int index = 0;
			for (int i = 0; i < characterListPlayer.Count; i++){
				bool offScreen = false;
				Vector3 screenPos = MonoBehaviourSingleton<PlayCameraController>.instance.GetCamera.WorldToViewportPoint(characterListPlayer[i].transform.position);
				if (screenPos.x <= 0){
					screenPos.x = 0 + (0.05f);
					offScreen = true;
				}
				if (screenPos.x >= 1){
					screenPos.x = 1 - (0.06f);
					offScreen = true;
				}
				if (screenPos.y <= 0){
					screenPos.y = 0 + (0.06f);
					offScreen = true;
				}
				if (screenPos.y >= 1){
					screenPos.y = 1 - (0.07f);
					offScreen = true;
				}
				if (offScreen == true && characterListPlayer[i].GetCurrentGemItemCount > 0){
					MonoBehaviourSingleton<UIManager>.instance.SetIndicator(index++, characterListPlayer[i].GetCurrentGemItemCount,screenPos);
					continue;
				}
			}
		}
	}

	/// <summary>
	/// Ranks by gems for display each frame, using the scratch list so characterListPlayer's order
	/// is left alone.
	/// </summary>
	void UpdateRankUI(){
		characterListRank.Clear();
		characterListRank.AddRange(characterListPlayer);
		characterListRank.Sort(CompareScoreByGem);

		int rank = 1;
		for (int i = 0; i < characterListRank.Count; i++) {
			MonoBehaviourSingleton<UIManager>.instance.SetRank (characterListRank[i].GetPlayerIndex,rank++,
				characterListRank[i].GetCharacterInfo.nickName, 
				characterListRank[i].GetCurrentGemItemCount, 
				characterListRank[i].GetKillCount);
		}
	}
				
}
