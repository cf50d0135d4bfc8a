// Stand-in for the game's rank server: the form-POST API that RankDataManager.cs calls (checkUserKey, sendscore,
// getmyrank, getrankpage, changeNickName, getcurrentseasoninfo), answering in its '&'-separated formats.
// Users and scores live in memory and, with --data, in a JSON file. Listens on http://127.0.0.1:9999/ by default.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Web;

namespace RankServer
{
	public class User
	{
		public int ID { get; set; }
		public string Key { get; set; }           // the 12-character user key: 10 random characters + 2-letter country code
		public string NickName { get; set; }
		public Dictionary<string, int> Scores { get; set; } = new Dictionary<string, int>(); // "gameCode/boardName" -> score

		// The full user ID the game sends and lists: key + Base64(UTF-8 nickname).
		[JsonIgnore]
		public string FullID { get { return Key + Convert.ToBase64String(Encoding.UTF8.GetBytes(NickName)); } }
	}

	public class State
	{
		public int Season { get; set; } = 1;
		public int NextID { get; set; } = 1;
		public List<User> Users { get; set; } = new List<User>();
	}

	public static class Program
	{
		static State state = new State();
		static string dataFile;
		static int pageSize = 20;

		public static int Main(string[] args)
		{
			string prefix = Environment.GetEnvironmentVariable("RANK_SERVER_URL") ?? "http://127.0.0.1:9999/";
			dataFile = Environment.GetEnvironmentVariable("RANK_SERVER_DATA");
			string season = null;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
					case "--url": prefix = args[i + 1]; break;
					case "--port": prefix = "http://127.0.0.1:" + int.Parse(args[i + 1]) + "/"; break;
					case "--data": dataFile = args[i + 1]; break;
					case "--page-size": pageSize = Math.Max(1, int.Parse(args[i + 1])); break;
					case "--season": season = args[i + 1]; break;
					default:
						Console.Error.WriteLine("usage: RankServer [--url http://127.0.0.1:9999/] [--port N] [--data file.json] [--page-size N] [--season N]");
						return 2;
				}
			}
			if (!prefix.EndsWith("/"))
				prefix += "/";
			if (!string.IsNullOrEmpty(dataFile) && File.Exists(dataFile))
				state = JsonSerializer.Deserialize<State>(File.ReadAllText(dataFile));
			if (season != null)
				state.Season = int.Parse(season);

			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(prefix);
			listener.Start();
			Console.WriteLine("Rank server listening on " + prefix + (string.IsNullOrEmpty(dataFile) ? " (in memory)" : " (data: " + dataFile + ")"));

			// One request at a time: the state needs no locking.
			while (true)
			{
				HttpListenerContext context = listener.GetContext();
				string path = context.Request.Url.AbsolutePath.TrimEnd('/');
				string endpoint = path.Substring(path.LastIndexOf('/') + 1);
				string body;
				using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
					body = reader.ReadToEnd();
				NameValueCollection form = HttpUtility.ParseQueryString(body);
				string answer = Handle(endpoint, form);
				Console.WriteLine(endpoint + " " + body + " -> " + (answer ?? "404"));
				byte[] bytes = Encoding.UTF8.GetBytes(answer ?? "not found");
				context.Response.StatusCode = answer == null ? 404 : 200;
				context.Response.ContentType = "text/plain; charset=utf-8";
				context.Response.ContentLength64 = bytes.Length;
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		}

		static string Handle(string endpoint, NameValueCollection form)
		{
			string board = form["gameCode"] + "/" + form["boardName"];
			switch (endpoint)
			{
				case "checkUserKey": return CheckUserKey(form["userKey"] ?? "");
				case "sendscore": return SendScore(board, form["userID"] ?? "", form["score"]);
				case "getmyrank": return GetMyRank(board, form["userID"] ?? "");
				case "getrankpage": return GetRankPage(board, form["userID"] ?? "", form["page"]);
				case "changeNickName": return ChangeNickName(form["userIDPrev"] ?? "", form["userIDNew"] ?? "");
				case "getcurrentseasoninfo": return "1&" + state.Season;
				default: return null;
			}
		}

		// A new key gets the next user number, and the nickname "玩家" + number (the game adds the same prefix to the
		// number it is sent). A key already taken answers -1, and the game tries once more with a new key.
		static string CheckUserKey(string userKey)
		{
			if (userKey.Length != 12)
				return "0";
			if (state.Users.Any(u => u.Key == userKey))
				return "-1";
			User user = AddUser(userKey, null);
			Save();
			return "1&" + user.ID;
		}

		// Adds the game's score to the user's total on the board; answers the new rank and total.
		static string SendScore(string board, string userID, string scoreText)
		{
			int score;
			User user = FindUser(userID, true);
			if (user == null || !int.TryParse(scoreText, out score) || score <= 0)
				return "0";
			user.Scores[board] = ScoreOf(user, board) + score;
			Save();
			return "1&" + RankOf(user, board) + "&" + ScoreOf(user, board);
		}

		// An unknown user answers 0; a known one without a score on the board ranks 0 (unranked) with score 0.
		static string GetMyRank(string board, string userID)
		{
			User user = FindUser(userID, false);
			if (user == null)
				return "0";
			return "1&" + RankOf(user, board) + "&" + ScoreOf(user, board);
		}

		// Page p (0-based) of the users with a score on the board, best first:
		// 1&page&lastPage&count then count times &fullUserID&rank&score. A negative page is the page holding the user.
		static string GetRankPage(string board, string userID, string pageText)
		{
			int page;
			if (!int.TryParse(pageText, out page))
				return "0";
			List<User> ranked = state.Users.Where(u => ScoreOf(u, board) > 0)
				.OrderByDescending(u => ScoreOf(u, board)).ThenBy(u => u.ID).ToList();
			int lastPage = Math.Max(0, (ranked.Count - 1) / pageSize);
			if (page < 0)
			{
				User me = FindUser(userID, false);
				int index = me == null ? -1 : ranked.IndexOf(me);
				page = index < 0 ? 0 : index / pageSize;
			}
			List<User> rows = ranked.Skip(page * pageSize).Take(pageSize).ToList();
			StringBuilder answer = new StringBuilder("1&" + page + "&" + lastPage + "&" + rows.Count);
			foreach (User u in rows)
				answer.Append("&" + u.FullID + "&" + RankOf(u, board) + "&" + ScoreOf(u, board));
			return answer.ToString();
		}

		// Renames the entry of userIDPrev's key to the nickname in userIDNew (same key). Answers 1 when done.
		static string ChangeNickName(string userIDPrev, string userIDNew)
		{
			string nickName = NickNameOf(userIDNew);
			if (userIDPrev.Length < 12 || userIDNew.Length < 12 || userIDPrev.Substring(0, 12) != userIDNew.Substring(0, 12)
				|| string.IsNullOrEmpty(nickName))
				return "0";
			User user = FindUser(userIDPrev, true);
			if (user == null)
				return "0";
			user.NickName = nickName;
			Save();
			return "1";
		}

		// The user whose key starts the full user ID. With create, a key the server has not seen yet is added
		// (a key the game made while the server could not be reached), named by the ID's nickname part.
		static User FindUser(string userID, bool create)
		{
			if (userID.Length < 12)
				return null;
			string key = userID.Substring(0, 12);
			User user = state.Users.FirstOrDefault(u => u.Key == key);
			if (user == null && create)
			{
				string nickName = NickNameOf(userID);
				if (nickName != null)
					user = AddUser(key, nickName);
			}
			return user;
		}

		static User AddUser(string key, string nickName)
		{
			User user = new User { ID = state.NextID++, Key = key };
			user.NickName = nickName ?? "玩家" + user.ID;
			state.Users.Add(user);
			return user;
		}

		// The nickname part of a full user ID (Base64 of UTF-8 after the 12-character key), or null if malformed.
		static string NickNameOf(string userID)
		{
			if (userID.Length < 12)
				return null;
			try
			{
				return Encoding.UTF8.GetString(Convert.FromBase64String(userID.Substring(12)));
			}
			catch (FormatException)
			{
				return null;
			}
		}

		static int ScoreOf(User user, string board)
		{
			int score;
			return user.Scores.TryGetValue(board, out score) ? score : 0;
		}

		// 1 + the number of users with a higher score (equal scores share a rank); 0 when the user has no score.
		static int RankOf(User user, string board)
		{
			int score = ScoreOf(user, board);
			return score <= 0 ? 0 : 1 + state.Users.Count(u => ScoreOf(u, board) > score);
		}

		static void Save()
		{
			if (string.IsNullOrEmpty(dataFile))
				return;
			string temp = dataFile + ".tmp";
			File.WriteAllText(temp, JsonSerializer.Serialize(state, new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
			File.Move(temp, dataFile, true);
		}
	}
}
