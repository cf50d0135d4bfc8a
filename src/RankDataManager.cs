/*
 * Talks to a ranking server over HTTP POST to check user keys, submit scores, and fetch the
 * player's own rank, rank pages, nickname changes and season data. Each public Request method
 * starts a coroutine that posts a form carrying GameCode, and usually a board name. The coroutine
 * waits for the reply and parses a body of '&'-separated fields whose first field is a result
 * code. Results reach the caller only through the optional callback, with 0 or null standing for
 * failure. Successful score and rank replies also update the cached own-rank fields and set
 * refreshRankListFlag, while rank pages are parsed into one shared HighscoreRankInfo. Most
 * coroutines retry once after a network error.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;


public class RankDataManager : MonoBehaviourSingleton<RankDataManager>
{
	/// <summary>
	/// Selects which server Awake points ServerAddress at; chosen in the inspector.
	/// </summary>
	private enum RankServerType
	{
		Server_Test = 0,
		Server_Main,
	}

	[SerializeField]
	private string GameCode;
	[SerializeField]
	private string BoardNamePrev;
	[SerializeField]
	private string BoardName;
	[SerializeField]
	public float rankRefreshMinTime = 30.0f;
	[SerializeField]
	RankServerType serverType;

	[SerializeField]
	public int RankingMaxPage = 10;

	/// <summary>
	/// Base URL that each endpoint name is appended to; it stays empty unless Awake matches
	/// serverType.
	/// </summary>
	private string ServerAddress = "";
	/// <summary>
	/// Holds the rank from before the last successful rank update, so callers can compare old and
	/// new positions.
	/// </summary>
	private int myRankPrev = 0;
	private int myRank = 0;
	private int myScore = 0;
	/// <summary>
	/// Cached rank page, reused across requests and handed to callbacks; it is set to null after a
	/// failed page request.
	/// </summary>
	private HighscoreRankInfo rankList = null;
	private float refreshRankListTime = 0.0f;
	/// <summary>
	/// Set after successful rank, score or season replies; cleared, with refreshRankListTime reset,
	/// when a rank page request starts.
	/// </summary>
	private bool refreshRankListFlag = true;

	public int GetMyRankPrev { get { return myRankPrev; } }
	public int GetMyRank { get { return myRank; } }
	public int GetMyScore { get { return myScore; } }

	private void Awake()
	{
		// Set in Awake so ServerAddress is ready before any request made from Start or later.
		if (serverType == RankServerType.Server_Test)
		{
			ServerAddress = "http://127.0.0.1:9999/";
		}
		else if (serverType == RankServerType.Server_Main)
		{
			ServerAddress = "http://203.0.113.10:9999/";
		}
	}

	void Update()
    {

    }

	/// <summary>
	/// The callback gets (1, user ID) on success, the server's code with a null ID for other codes,
	/// and (0, null) on any failure.
	/// </summary>
	public void RequestCheckUserKey(string userKey, System.Action<int, string> sendResult = null)
	{
		// The coroutine runs on this MonoBehaviour, so it stops if its GameObject is deactivated
		// or destroyed.
		StartCoroutine(RequestCheckUserKeyWWW(userKey, sendResult));
	}

	IEnumerator RequestCheckUserKeyWWW(string userKey, System.Action<int, string> sendResult)
	{
		WWWForm form = new WWWForm();
		form.AddField("gameCode", GameCode);
		form.AddField("userKey", userKey);

		using (UnityWebRequest www = UnityWebRequest.Post(ServerAddress + "checkUserKey", form))
		{
			yield return www.SendWebRequest();

			// Only connection-level failures land here; HTTP error status codes fall through to
			// parsing the body. Unlike most requests, this one is not retried.
			if (www.isNetworkError)
			{
				Debug.Log("Rank Error " + www.error);
				if (sendResult != null) sendResult(0, null);
			}
			else
			{
				try
				{
					if (www.downloadHandler.text.Length > 0)
					{
						string[] strsplit = www.downloadHandler.text.Split('&');
						if (strsplit.Length > 0)
						{
							int index = 0;
							var resultCode = int.Parse(strsplit[index++]);
							// Expected reply is '1&<userID>'; for example, '1&abc' passes (1,
							// "abc") to the callback.
							if (resultCode == 1)
							{
								var strUserID = strsplit[index++];
								if (sendResult != null) sendResult(1, strUserID);
							}
							else
							{
								if (sendResult != null) sendResult(resultCode, null);
							}
						}
						else
						{
							if (sendResult != null) sendResult(0, null);
						}
					}
					else
					{
						if (sendResult != null) sendResult(0, null);
					}
				}
				catch (System.Exception e)
				{
					Debug.LogError("RequestCheckUserKeyWWW Error");
					if (sendResult != null) sendResult(0, null);
				}
			}
		}
	}

	public void RequestSendScore(string userID, int score, System.Action<int> sendResult = null)
	{
		// IDs shorter than 14 characters are dropped without sending a request and without
		// invoking the callback.
		if (userID.Length < 14) return;

		StartCoroutine(RequestSendScoreWWW(userID, score, sendResult));
	}

	IEnumerator RequestSendScoreWWW(string userID, int score, System.Action<int> sendResult, bool firstTry = true)
	{
		WWWForm form = new WWWForm();
		form.AddField("gameCode", GameCode);
		form.AddField("boardName", BoardName);
		form.AddField("userID", userID);
		form.AddField("score", score.ToString());

		using (UnityWebRequest www = UnityWebRequest.Post(ServerAddress + "sendscore", form))
		{
			yield return www.SendWebRequest();

			if (www.isNetworkError)
			{
				Debug.Log("Rank Error " + www.error);
				// One retry: the nested call runs as a separate coroutine with firstTry false, and
				// this one ends, so only the retry's outcome reaches the callback.
				if (firstTry)
				{
					StartCoroutine(RequestSendScoreWWW(userID, score, sendResult, false));
				}
				else
				{
					if (sendResult != null) sendResult(0);
				}
			}
			else
			{
				try
				{
					if (www.downloadHandler.text.Length > 0)
					{
						string[] strsplit = www.downloadHandler.text.Split('&');
						if (strsplit.Length > 0)
						{
							int index = 0;
							// Expected reply is '1&rank&score'; a missing or non-numeric field
							// throws and is reported as 0.
							var resultCode = int.Parse(strsplit[index++]);
							if (resultCode == 0)
							{
								if (sendResult != null) sendResult(0);
							}
							else if (resultCode == 1)
							{
								int srank = int.Parse(strsplit[index++]);

								int sscore = int.Parse(strsplit[index++]);

								// Shifts the old rank into myRankPrev; for example, with myRank 5,
								// the reply '1&3&1200' gives myRankPrev 5, myRank 3 and myScore
								// 1200.
								myRankPrev = myRank;
								myRank = srank;
								myScore = sscore;

								// The callback gets 1 for success, not the rank; read GetMyRank
								// for the value.
								if (sendResult != null) sendResult(1);

								refreshRankListFlag = true;
							}
						}
						else
						{
							if (sendResult != null) sendResult(0);
						}
					}
					else
					{
						if (sendResult != null) sendResult(0);
					}
				}
				catch (System.Exception e)
				{
					Debug.LogError("RequestSendScoreWWW Error");
					if (sendResult != null) sendResult(0);
				}
			}
		}
	}

	// 자신의 랭킹을 받는다
	public void RequestGetMyRank(string userID, System.Action<int> sendResult = null)
	{
		StartCoroutine(RequestGetMyRankWWW(userID, sendResult));
	}

	IEnumerator RequestGetMyRankWWW(string userID, System.Action<int> sendResult, bool firstTry = true)
	{
		WWWForm form = new WWWForm();
		form.AddField("gameCode", GameCode);
		form.AddField("boardName", BoardName);
		form.AddField("userID", userID);

		using (UnityWebRequest www = UnityWebRequest.Post(ServerAddress + "getmyrank", form))
		{
			yield return www.SendWebRequest();

			if (www.isNetworkError)
			{
				Debug.Log("Rank Error " + www.error);

				if (firstTry)
				{
					StartCoroutine(RequestGetMyRankWWW(userID, sendResult, false));
				}
				else
				{
					if (sendResult != null) sendResult(0);
				}
			}
			else
			{
				try
				{
					if (www.downloadHandler.text.Length > 0)
					{
						string[] strsplit = www.downloadHandler.text.Split('&');
						if (strsplit.Length > 0)
						{
							int index = 0;
							// Expected reply has the same '1&rank&score' shape as the score
							// submission reply.
							var resultCode = int.Parse(strsplit[index++]);
							if (resultCode == 0)
							{
								if (sendResult != null) sendResult(0);
							}
							else if (resultCode == 1)
							{
								int srank = int.Parse(strsplit[index++]);
								int sscore = int.Parse(strsplit[index++]);

								myRankPrev = myRank;
								myRank = srank;
								myScore = sscore;

								// Unlike RequestSendScore, this passes the new rank itself rather
								// than 1.
								if (sendResult != null) sendResult(srank);

								refreshRankListFlag = true;
							}
						}
						else
						{
							if (sendResult != null) sendResult(0);
						}
					}
					else
					{
						if (sendResult != null) sendResult(0);
					}
				}
				catch (System.Exception e)
				{
					Debug.LogError("RequestGetMyRankWWW Error");
					if (sendResult != null) sendResult(0);
				}
			}
		}
	}

	// 랭킹 리스트를 받는다
	public void RequestGetRankList(string userID, int page = -1, System.Action<HighscoreRankInfo> sendResult = null)
	{
		// The coroutine takes page before userID, the reverse of this method's parameter order.
		StartCoroutine(RequestGetRankListWWW(page, userID, sendResult));
	}

	IEnumerator RequestGetRankListWWW(int page, string userID, System.Action<HighscoreRankInfo> sendResult, bool firstTry = true)
	{
		// Cleared before the request is sent, so a rank or season update that finishes while this
		// request is pending sets the flag again.
		refreshRankListFlag = false;
		refreshRankListTime = 0.0f;

		WWWForm form = new WWWForm();
		form.AddField("gameCode", GameCode);
		form.AddField("boardName", BoardName);
		form.AddField("userID", userID);
		// The default page of -1 is sent as the text "-1".
		form.AddField("page", page.ToString());

		using (UnityWebRequest www = UnityWebRequest.Post(ServerAddress + "getrankpage", form))
		{
			yield return www.SendWebRequest();

			if (www.isNetworkError)
			{
				Debug.Log("Rank Error " + www.error);

				if (firstTry)
				{
					StartCoroutine(RequestGetRankListWWW(page, userID, sendResult, false));
				}
				else
				{
					// The cached list is emptied before the reference is dropped, so a caller
					// still holding the earlier HighscoreRankInfo sees an empty rankUserList.
					if (rankList != null)
					{
						rankList.rankUserList.Clear();
						rankList = null;
					}
					if (sendResult != null) sendResult(null);
				}
			}
			else
			{
				try
				{
					if (www.downloadHandler.text.Length > 0)
					{
						string[] strsplit = www.downloadHandler.text.Split('&');
						if (strsplit.Length > 0)
						{
							int index = 0;
							var resultCode = int.Parse(strsplit[index++]);
							if (resultCode == 0)
							{
								if (rankList != null)
								{
									rankList.rankUserList.Clear();
									rankList = null;
								}
								if (sendResult != null) sendResult(null);
							}
							else if (resultCode == 1)
							{
								// Expected reply is '1&pageCurrent&pageMax&count', followed by
								// count triples of key, rank and score; for example, a count of 2
								// means 9 fields after the code.
								int pageCurrent = int.Parse(strsplit[index++]);
								int pageMax = int.Parse(strsplit[index++]);

								int listCount = int.Parse(strsplit[index++]);
								// The same instance is refilled each time, so a reference kept
								// from an earlier callback changes along with it.
								if (rankList == null) rankList = new HighscoreRankInfo();
								rankList.pageCurrent = pageCurrent;
								rankList.pageMax = pageMax;
								rankList.rankUserList.Clear();

								for (int i = 0; i < listCount; ++i)
								{
									HighscoreRankUserInfo info = new HighscoreRankUserInfo();

									string key = strsplit[index++];
									// Characters 10 and 11 of the key hold the country code, and
									// everything from 12 on is the Base64 of the UTF-8 nickname. A
									// 20-character key, for example, yields 2 country characters
									// and 8 Base64 characters. A key shorter than 12 characters,
									// or bad Base64, throws and clears the cache.
									string userName = key.Substring(12);
									string countryCode = key.Substring(10, 2);
									info.UserKey = key;
									info.UserName = Encoding.UTF8.GetString(System.Convert.FromBase64String(userName));
									info.CountryCode = countryCode;
									info.Rank = int.Parse(strsplit[index++]);
									info.Score = int.Parse(strsplit[index++]);

									rankList.rankUserList.Add(info);
								}

								if (sendResult != null) sendResult(rankList);
							}
						}
						else
						{
							if (rankList != null)
							{
								rankList.rankUserList.Clear();
								rankList = null;
							}
							if (sendResult != null) sendResult(null);
						}
					}
					else
					{
						// An empty body reports null but keeps the cached page as it was.
						if (sendResult != null) sendResult(null);
					}
				}
				catch (System.Exception e)
				{
					Debug.LogError("RequestGetRankListWWW Error");
					if (rankList != null)
					{
						rankList.rankUserList.Clear();
						rankList = null;
					}
					if (sendResult != null) sendResult(null);
				}
			}
		}
	}

	// 닉네임 변경
	public void RequestChangeNickName(string userIDPrev, string userIDNew, System.Action<int> sendResult = null)
	{
		StartCoroutine(RequestChangeNickNameWWW(userIDPrev, userIDNew, sendResult));
	}

	IEnumerator RequestChangeNickNameWWW(string userIDPrev, string userIDNew, System.Action<int> sendResult, bool firstTry = true)
	{
		WWWForm form = new WWWForm();
		form.AddField("gameCode", GameCode);
		form.AddField("boardName", BoardName);
		form.AddField("userIDPrev", userIDPrev);
		form.AddField("userIDNew", userIDNew);

		using (UnityWebRequest www = UnityWebRequest.Post(ServerAddress + "changeNickName", form))
		{
			yield return www.SendWebRequest();

			if (www.isNetworkError)
			{
				Debug.Log("Rank Error " + www.error);

				if (firstTry)
				{
					StartCoroutine(RequestChangeNickNameWWW(userIDPrev, userIDNew, sendResult, false));
				}
				else
				{
					if (sendResult != null) sendResult(0);
				}
			}
			else
			{
				try
				{
					if (www.downloadHandler.text.Length > 0)
					{
						string[] strsplit = www.downloadHandler.text.Split('&');
						if (strsplit.Length > 0)
						{
							int index = 0;
							var resultCode = int.Parse(strsplit[index++]);
							// The server's result code goes to the callback unchanged, whatever
							// its value.
							if (sendResult != null) sendResult(resultCode);
						}
						else
						{
							if (sendResult != null) sendResult(0);
						}
					}
					else
					{
						if (sendResult != null) sendResult(0);
					}
				}
				catch (System.Exception e)
				{
					Debug.LogError("RequestChangeNickNameWWW Error");
					if (sendResult != null) sendResult(0);
				}
			}
		}
	}

	// 지난시즌 정보 요청
	public void RequestGetPrevSeason(string userID, System.Action<int, int> sendResult = null)
	{
		StartCoroutine(RequestGetPrevSeasonWWW(userID, sendResult));
	}

	IEnumerator RequestGetPrevSeasonWWW(string userID, System.Action<int, int> sendResult, bool firstTry = true)
	{
		WWWForm form = new WWWForm();
		form.AddField("gameCode", GameCode);
		// Queries the previous season's board through the same getmyrank endpoint that
		// RequestGetMyRank uses.
		form.AddField("boardName", BoardNamePrev);
		form.AddField("userID", userID);

		using (UnityWebRequest www = UnityWebRequest.Post(ServerAddress + "getmyrank", form))
		{
			yield return www.SendWebRequest();

			if (www.isNetworkError)
			{
				Debug.Log("Rank Error " + www.error);

				if (firstTry)
				{
					StartCoroutine(RequestGetPrevSeasonWWW(userID, sendResult, false));
				}
				else
				{
					if (sendResult != null) sendResult(0, 0);
				}
			}
			else
			{
				try
				{
					if (www.downloadHandler.text.Length > 0)
					{
						string[] strsplit = www.downloadHandler.text.Split('&');
						if (strsplit.Length > 0)
						{
							int index = 0;
							var resultCode = int.Parse(strsplit[index++]);

							if (resultCode == 0)
							{
								if (sendResult != null) sendResult(0, 0);
							}
							else if (resultCode == 1)
							{
								// These values go straight to the callback; the cached myRank,
								// myRankPrev and myScore are not touched.
								int srank = int.Parse(strsplit[index++]);
								int sscore = int.Parse(strsplit[index++]);

								if (sendResult != null) sendResult(srank, sscore);

								refreshRankListFlag = true;
							}
						}
						else
						{
							if (sendResult != null) sendResult(0, 0);
						}
					}
					else
					{
						if (sendResult != null) sendResult(0, 0);
					}
				}
				catch (System.Exception e)
				{
					Debug.LogError("RequestGetPrevSeasonWWW Error");
					if (sendResult != null) sendResult(0, 0);
				}
			}
		}
	}

	// 현재 시즌 정보를 받는다
	public void RequestGetSeasonInfo(System.Action<int> sendResult = null)
	{
		StartCoroutine(RequestGetSeasonInfoWWW(sendResult));
	}

	/// <summary>
	/// firstTry is accepted, but a network error reports 0 at once with no retry.
	/// </summary>
	IEnumerator RequestGetSeasonInfoWWW(System.Action<int> sendResult, bool firstTry = true)
	{
		WWWForm form = new WWWForm();
		form.AddField("gameCode", GameCode);

		using (UnityWebRequest www = UnityWebRequest.Post(ServerAddress + "getcurrentseasoninfo", form))
		{
			yield return www.SendWebRequest();

			if (www.isNetworkError)
			{
				Debug.Log("Rank Error " + www.error);
				if (sendResult != null) sendResult(0);
			}
			else
			{
				try
				{
					if (www.downloadHandler.text.Length > 0)
					{
						string[] strsplit = www.downloadHandler.text.Split('&');
						if (strsplit.Length > 0)
						{
							int index = 0;
							var resultCode = int.Parse(strsplit[index++]);
							if (resultCode == 0)
							{
								if (sendResult != null) sendResult(0);
							}
							else if (resultCode == 1)
							{
								// Expected reply is '1&season'; the season number is passed on,
								// and failures pass 0.
								int season = int.Parse(strsplit[index++]);
								if (sendResult != null) sendResult(season);

								refreshRankListFlag = true;
							}
						}
						else
						{
							if (sendResult != null) sendResult(0);
						}
					}
					else
					{
						if (sendResult != null) sendResult(0);
					}
				}
				catch (System.Exception e)
				{
					Debug.LogError("RequestGetSeasonInfoWWW Error");
					if (sendResult != null) sendResult(0);
				}
			}
		}
	}
}
