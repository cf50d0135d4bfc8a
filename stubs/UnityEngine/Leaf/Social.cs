// Stand-in for Unity's UnityEngine.Social and UnityEngine.SocialPlatforms (sign-in, leaderboards, achievements):
// Authenticate signs in a local user and answers true at once; scores and achievements are accepted and
// dropped; the platform's own screens are printed as "[social] ...".
// Hook: Social.SignOutLocalUser() signs the local user out again (the Play Games stand-in's SignOut calls it).
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
		Texture2D image { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		void Authenticate(Action<bool, string> callback);
	}

	public interface IAchievement
	{
	}
}

namespace UnityEngine
{
	public static class Social
	{
		sealed class LocalUser : ILocalUser
		{
			Texture2D picture;

			public bool authenticated { get; set; }
			public string userName { get { return "Player"; } }
			public string id { get { return "local-player"; } }

			public Texture2D image
			{
				get
				{
					if (picture == null)
						picture = new Texture2D(1, 1) { name = "avatar" };
					return picture;
				}
			}

			public void Authenticate(Action<bool, string> callback)
			{
				authenticated = true;
				if (callback != null)
					callback(true, "");
			}
		}

		static readonly LocalUser user = new LocalUser();

		public static ILocalUser localUser { get { return user; } }

		public static void SignOutLocalUser()
		{
			user.authenticated = false;
		}

		public static void LoadAchievements(Action<IAchievement[]> callback)
		{
			if (callback != null)
				callback(new IAchievement[0]);
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (callback != null)
				callback(true);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (callback != null)
				callback(true);
		}

		public static void ShowLeaderboardUI()
		{
			Console.WriteLine("[social] leaderboard");
		}

		public static void ShowAchievementsUI()
		{
			Console.WriteLine("[social] achievements");
		}
	}
}
