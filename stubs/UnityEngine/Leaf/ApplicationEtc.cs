// Stand-in for Unity's Application, Screen, SleepTimeout, SystemInfo, Debug and their enums (headless; only the members the game calls).
// Hooks: the environment variable UNITY_PERSISTENT_DATA_PATH moves Application.persistentDataPath (read on every
// use, default ./persistent under the current directory); Application.isQuitRequested turns true when the game calls Quit().
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		IPhonePlayer = 8,
		Android = 11,
	}

	public enum SystemLanguage
	{
		Arabic = 1,
		Chinese = 6,
		English = 10,
		French = 14,
		German = 15,
		Japanese = 22,
		Korean = 23,
		Russian = 30,
		Spanish = 34,
		Vietnamese = 39,
		ChineseSimplified = 40,
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2,
	}

	public static class Application
	{
		// The phone the game runs on: an Android device set to simplified Chinese.
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.ChineseSimplified; } }
		public static string identifier { get { return "com.example.game"; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static int targetFrameRate { get; set; } = -1;
		public static bool isQuitRequested { get; internal set; }

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
				path = Path.GetFullPath(path);
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string dataPath
		{
			get { return Path.GetFullPath(AppContext.BaseDirectory).TrimEnd(Path.DirectorySeparatorChar); }
		}

		public static void OpenURL(string url)
		{
			Console.WriteLine("[open url] " + url);
		}

		public static void Quit()
		{
			Console.WriteLine("[quit]");
			isQuitRequested = true;
		}
	}

	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class SystemInfo
	{
		// Unity's Android form: "Android OS <version> / API-<level> (<build>)"; the game reads the API level.
		public static string operatingSystem { get { return "Android OS 10 / API-29 (headless)"; } }
	}

	// Log messages go to standard output.
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
		}
	}
}
