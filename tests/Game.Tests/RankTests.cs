using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// Needs the rank server replacement on 127.0.0.1:9999 (.ci/run starts it). Other runs share its board, so the
// checks are relative: a test that needs to see its own row first posts a score above the board's best.
public class RankTests
{
	static RankDataManager Rank { get { return MonoBehaviourSingleton<RankDataManager>.instance; } }

	// The board's best score now, asked through the game's own request.
	static int TopScore(GameRun run)
	{
		int top = 0;
		Rank.RequestGetRankList(GameRun.User.GetFullUserKey(), 0, list => {
			if (list != null && list.rankUserList.Count > 0) top = list.rankUserList[0].Score;
		});
		run.Run("wait 0.1");
		return top;
	}

	// Posts a score the way GamePlayManager does at the end of a match.
	static int SendScore(GameRun run, string userID, int score)
	{
		int result = -1;
		Rank.RequestSendScore(userID, score, r => result = r);
		run.Run("wait 0.1");
		return result;
	}

	static string[] Rows(string screen, string text)
	{
		return screen.Split('\n').Where(l => l.Contains("Pop_Rank/scrollViewRank/") && l.Contains("/" + text + ": "))
			.Select(l => l.Substring(l.IndexOf(": ") + 2).TrimEnd('\r')).ToArray();
	}

	static T FindObjectOfType<T>() where T : UnityEngine.Object
	{
		return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
	}

	// Points the game's rank requests, from the next start on, at a port on this machine that nothing listens on.
	static int PointAtFreePort()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		Scenes.Built = () => typeof(RankDataManager).GetField("ServerAddress", BindingFlags.Instance | BindingFlags.NonPublic)
			.SetValue(Rank, "http://127.0.0.1:" + port + "/");
		return port;
	}

	[Fact]
	public void FirstStartGetsAKeyWithTheCountryAndANicknameFromTheServer()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("ko-KR");
		CultureInfo.CurrentCulture.ClearCachedData(); // RegionInfo.CurrentRegion follows the culture
		GameRun run;
		try
		{
			run = new GameRun();
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
			CultureInfo.CurrentCulture.ClearCachedData();
		}
		using (run)
		{
			string key = GameRun.User.GetUserKey();
			Assert.Equal(12, key.Length);
			Assert.EndsWith("KR", key);
			string nickName = GameRun.User.GetNickName();
			Assert.Matches("^玩家[0-9]+$", nickName);
			Assert.Contains("UI_Main/NickName/NickNameText: " + nickName, run.Screen);
		}
	}

	[Fact]
	public void LeaderboardShowsMyRankAndThePagesFromTheServer()
	{
		using (GameRun run = new GameRun())
		{
			// More players than one page holds (the same 21 each run), and my score above them all.
			for (int i = 0; i < 21; i++)
				SendScore(run, "SEEDUSER" + i.ToString("D2") + "US" + Convert.ToBase64String(Encoding.UTF8.GetBytes("Seed" + i)), 1);
			SendScore(run, GameRun.User.GetFullUserKey(), TopScore(run) + 1);

			run.Run("UIManager.OnShowRank", "wait 1");
			string screen = run.Screen;
			Assert.Contains("Pop_Rank/myRankInfo/RankText: 1", screen);
			Assert.Contains("Pop_Rank/myRankInfo/UserNameText: " + GameRun.User.GetNickName(), screen);
			Assert.Equal("1", Rows(screen, "RankText")[0]);
			Assert.Equal(GameRun.User.GetNickName(), Rows(screen, "UserNameText")[0]);

			// Scrolling past the last row asks for the next page, whose rows follow the first page's.
			int firstPage = Rows(screen, "RankText").Length;
			run.Run("UIScrollView_Rank.ScrollToEnd", "wait 1");
			string[] ranks = Rows(run.Screen, "RankText");
			Assert.True(ranks.Length > firstPage);
			Assert.True(int.Parse(ranks[firstPage]) >= int.Parse(ranks[firstPage - 1]));
		}
	}

	[Fact]
	public void NicknameChangeRenamesMyEntryOnce()
	{
		using (GameRun run = new GameRun())
		{
			SendScore(run, GameRun.User.GetFullUserKey(), TopScore(run) + 1);
			string name = "Neo" + System.Random.Shared.Next(100000, 1000000);
			run.Run("UIManager.OpenChangeNickName", "UIPopup_ChangeNickName.inputNickName = " + name, "UIPopup_ChangeNickName.OnOK", "wait 1");
			Assert.Contains("UI_Main/NickName/NickNameText: " + name, run.Screen);

			run.Run("UIManager.OnShowRank", "wait 1");
			Assert.Equal(name, Rows(run.Screen, "UserNameText")[0]);

			run.Run("UIManager.OpenChangeNickName");
			Assert.DoesNotContain("Pop_ChangeNickName", run.Screen);
		}
	}

	[Fact]
	public void InvalidNicknamesAreRejectedWithoutARequest()
	{
		using (GameRun run = new GameRun())
		{
			string nickName = GameRun.User.GetNickName();
			run.Run("UIManager.OpenChangeNickName");
			// Empty and longer than 14 characters: OK keeps the popup open and sends nothing.
			foreach (string typed in new[] { "", "ABCDEFGHIJKLMNO" })
			{
				run.Run("UIPopup_ChangeNickName.inputNickName = " + typed, "UIPopup_ChangeNickName.OnOK", "wait 1");
				Assert.Contains("Pop_ChangeNickName", run.Screen);
				Assert.Equal(nickName, GameRun.User.GetNickName());
				Assert.True(GameRun.User.ChangeNickNameEnable());
			}
			// A blocked character never reaches the field.
			run.Run("UIPopup_ChangeNickName.inputNickName = a<b>c");
			UIPopup_ChangeNickName popup = FindObjectOfType<UIPopup_ChangeNickName>();
			Assert.Equal("abc", ((UnityEngine.UI.InputField)typeof(UIPopup_ChangeNickName)
				.GetField("inputNickName", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(popup)).text);
		}
	}

	[Fact]
	public void PostedScoreMovesMyRank()
	{
		using (GameRun run = new GameRun())
		{
			Assert.Equal(0, Rank.GetMyRank);
			Assert.Equal(1, SendScore(run, GameRun.User.GetFullUserKey(), TopScore(run) + 1));
			Assert.Equal(1, Rank.GetMyRank);
			Assert.Equal(0, Rank.GetMyRankPrev);
			Assert.Equal(1, SendScore(run, GameRun.User.GetFullUserKey(), 1));
			Assert.Equal(1, Rank.GetMyRank);
			Assert.Equal(1, Rank.GetMyRankPrev);
		}
	}

	[Fact]
	public void WithTheServerStoppedTheGameStartsAndTheLeaderboardShowsItsError()
	{
		PointAtFreePort();
		try
		{
			using (GameRun run = new GameRun())
			{
				// The key is made, but no nickname comes back: the lobby keeps the save's default one.
				Assert.Equal(12, GameRun.User.GetUserKey().Length);
				Assert.Contains("UI_Main/NickName/NickNameText: 您", run.Screen);
				Assert.Contains("popups: Popup_GetCharacter", run.Screen);

				run.Run("UIManager.OnShowRank", "wait 1");
				UIPopup_Ranking ranking = FindObjectOfType<UIPopup_Ranking>();
				Assert.True(ranking.transform.Find("error").gameObject.activeSelf);
				Assert.False(ranking.transform.Find("loading").gameObject.activeSelf);
				Assert.Empty(Rows(run.Screen, "RankText"));
			}
		}
		finally
		{
			Scenes.Built = null;
		}
	}

	[Fact]
	public void AnErrorPageAnswersEveryRequestWithItsFailure()
	{
		// A server on this machine that answers every request with an error page.
		int port = PointAtFreePort();
		HttpListener server = new HttpListener();
		server.Prefixes.Add("http://127.0.0.1:" + port + "/");
		server.Start();
		Task.Run(() => {
			while (server.IsListening)
			{
				HttpListenerContext context;
				try { context = server.GetContext(); } catch (HttpListenerException) { return; }
				context.Response.StatusCode = 500;
				byte[] page = Encoding.UTF8.GetBytes("Internal Server Error");
				context.Response.OutputStream.Write(page, 0, page.Length);
				context.Response.Close();
			}
		});
		try
		{
			using (GameRun run = new GameRun())
			{
				string userID = GameRun.User.GetFullUserKey();
				List<string> answers = new List<string>();
				Rank.RequestCheckUserKey(userID, (result, key) => answers.Add("key " + result + " " + key));
				Rank.RequestSendScore(userID, 10, result => answers.Add("score " + result));
				Rank.RequestGetMyRank(userID, result => answers.Add("my rank " + result));
				Rank.RequestGetRankList(userID, 0, list => answers.Add("page " + (list == null ? "none" : "some")));
				Rank.RequestChangeNickName(userID, userID, result => answers.Add("rename " + result));
				Rank.RequestGetPrevSeason(userID, (rank, score) => answers.Add("last season " + rank + " " + score));
				Rank.RequestGetSeasonInfo(season => answers.Add("season " + season));
				run.Run("wait 0.5");
				Assert.Equal(new[] { "key 0 ", "last season 0 0", "my rank 0", "page none", "rename 0", "score 0", "season 0" },
					answers.OrderBy(a => a).ToArray());
			}
		}
		finally
		{
			Scenes.Built = null;
			server.Close();
		}
	}
}
