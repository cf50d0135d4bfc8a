/*
 * Wraps Google Play Games for this game: sign-in, player profile data, leaderboard and achievement
 * screens, score and achievement reports, and cloud save of one string. Sign-in starts one second
 * after InitializeGPGS, and the result reaches the caller through a stored callback. Save and load
 * each open the same named snapshot, resolving conflicts by longest playtime. They then write or
 * read UTF-8 bytes and report through their stored callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;


public class GooglePlayGame : MonoBehaviourSingleton<GooglePlayGame>
{
	/// <summary>
	/// Set from the authentication callback; InitializeGPGS resets it to false.
	/// </summary>
	public bool bLogin { get; set; }
	/// <summary>
	/// When false, the leaderboard screen, the achievements screen and score reports are skipped.
	/// </summary>
	public bool useGooglePlayGame = true;

	/// <summary>
	/// Holds the caller's callback from the last LoginGPGS call, so a later login call replaces it.
	/// </summary>
	System.Action<bool> login_Result;

	bool initialize;

	// 파일입출력 관련
	private const string saveFileName = "jumpingninabattle_save";
	/// <summary>
	/// Set by ShowSelectUI to 1 for load and 2 for save.
	/// </summary>
	private int saveLoadType;
	System.Action<int> saveDataCallback;
	System.Action<string> loadDataCallback;
	/// <summary>
	/// The last string read by LoadGameData, or null if the read failed or returned no bytes.
	/// </summary>
	public string loadedData { get; private set; }

	IAchievement[] achievementData;

	void Start()
	{
	}

	/// <summary>
	/// The callback reports the sign-in result asynchronously after the one-second delay.
	/// </summary>
	public void InitializeGPGS(System.Action<bool> callback)
	{
		bLogin = false;

		StartCoroutine(Login(callback));
	}

	IEnumerator Login(Action<bool> result)
	{
		yield return new WaitForSeconds(1f);
		LoginGPGS(result);
	}

	/// <summary>
	/// If the user is already authenticated, reports true at once without calling Authenticate
	/// again; otherwise LoginCallBackGPGS delivers the result.
	/// </summary>
	public void LoginGPGS(System.Action<bool> result)
	{
		login_Result = result;
		// 로그인.
		if (!Social.localUser.authenticated)
		{
			Social.localUser.Authenticate(LoginCallBackGPGS);			
		}
		else 
		{
			if (login_Result != null)
			{
				login_Result(true);
			}
		}
	}

	/// <summary>
	/// Records the result in bLogin before forwarding it, so bLogin is already current when the
	/// caller's callback runs.
	/// </summary>
	public void LoginCallBackGPGS(bool result, string str)
	{
		bLogin = result;
		Debug.Log("LoginCallBackGPGS " + result.ToString() + " " + str);

		if (login_Result != null)
		{
			login_Result(result);
		}
	}

	public void LogoutGPGS()
	{
		PlayGamesPlatform.Instance.SignOut();
	}

	/// <summary>
	/// This getter, like the user name and id getters below, returns null while the user is not
	/// authenticated.
	/// </summary>
	public Texture2D GetImageGPGS()
	{
		if (Social.localUser.authenticated)
		{
			return Social.localUser.image;
		}
		return null;
	}

	public string GetUserName()
	{
		if (Social.localUser.authenticated)
		{
			return Social.localUser.userName;
		}
		return null;
	}

	public string GetUserID()
	{
		if (Social.localUser.authenticated)
		{
			return Social.localUser.id;
		}
		return null;
	}

	public bool IsLogin()
	{
		return Social.localUser.authenticated;
	}

	public void ShowLeaderBoard()
	{
		if ( useGooglePlayGame == false)
			return;
		
		Social.ShowLeaderboardUI();
	}

	public void ShowAchievementUI()
	{
		if ( useGooglePlayGame == false)
			return;

		// 실적 보기 
		Social.ShowAchievementsUI();
	}

	/// <summary>
	/// Waits two seconds, then loads achievements and keeps the array only when at least one is
	/// returned.
	/// </summary>
	IEnumerator LoadAchievements()
	{
		yield return new WaitForSeconds(2f);
		Social.LoadAchievements(achievements =>
		{
			if (achievements.Length > 0)
			{
				achievementData = achievements;
			}
			else
			{
				Debug.Log("No achievements returned");
			}
		});
	}

	public void SpecialShowLeaderBoard()
	{
	}

	/// <summary>
	/// The score goes to the board whose identifier is the literal "ID"; the success flag is
	/// ignored.
	/// </summary>
	public void SendBoardScore(int score)
	{
		if ( useGooglePlayGame == false)
			return;
		
		Social.ReportScore(score, "ID", (bool success) => {
		});
	}

	/// <summary>
	/// Marks the achievement as fully complete (100 percent). The useGooglePlayGame check is not
	/// applied, and the success result is ignored.
	/// </summary>
	public void SetAchievementGame(string key)
	{
		Social.ReportProgress(key, 100.0f,  (bool success) => {
		});
	}


	private byte[] StringToBytes(string stringToConvert)
	{
		return System.Text.Encoding.UTF8.GetBytes (stringToConvert);
	}
	private string BytesToString(byte[] bytes)
	{
		 return System.Text.Encoding.UTF8.GetString(bytes);
	}

#region 저장 파일 관련

	public void ShowSelectUI(bool load)
	{
		if (load)
		{
			saveLoadType = 1;
		}
		else
		{
			saveLoadType = 2;
		}
	}

	/// <summary>
	/// The result is 0 if the snapshot fails to open or the commit fails, and 1 if the commit
	/// succeeds. The metadata update is empty, so only the data bytes change.
	/// </summary>
	public void SaveGameData(string gameData, Action<int> result)
	{
		saveDataCallback = result;
		ISavedGameClient savedGame = PlayGamesPlatform.Instance.SavedGame;
		savedGame.OpenWithAutomaticConflictResolution(saveFileName, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, delegate (SavedGameRequestStatus status, ISavedGameMetadata game)
		{
			if (status != SavedGameRequestStatus.Success)
			{
				saveDataCallback(0);
				return;
			}
			savedGame.CommitUpdate(game, new SavedGameMetadataUpdate.Builder().Build(), StringToBytes(gameData), delegate (SavedGameRequestStatus written, ISavedGameMetadata saved)
			{
				saveDataCallback(written == SavedGameRequestStatus.Success ? 1 : 0);
			});
		});
	}

	/// <summary>
	/// Passes null if the open fails, the read fails or the data is empty; otherwise passes the
	/// UTF-8 decoded text, which is also kept in loadedData.
	/// </summary>
	public void LoadGameData(Action<string> result)
	{
		loadDataCallback = result;
		ISavedGameClient savedGame = PlayGamesPlatform.Instance.SavedGame;
		savedGame.OpenWithAutomaticConflictResolution(saveFileName, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, delegate (SavedGameRequestStatus status, ISavedGameMetadata game)
		{
			if (status != SavedGameRequestStatus.Success)
			{
				loadDataCallback(null);
				return;
			}
			savedGame.ReadBinaryData(game, delegate (SavedGameRequestStatus read, byte[] data)
			{
				loadedData = (read == SavedGameRequestStatus.Success && data.Length > 0) ? BytesToString(data) : null;
				loadDataCallback(loadedData);
			});
		});
	}

	#endregion
}
