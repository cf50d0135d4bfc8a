// Starts the game the way the start program does (host's Scenes and Commands), in a fresh save folder,
// as a new process would: the engine and the game's plain singleton start empty.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class GameRun : IDisposable
{
	public readonly string DataDir;
	public readonly Commands Commands = new Commands(Console.Out);

	public GameRun(string dataDir = null)
	{
		DataDir = dataDir ?? Directory.CreateTempSubdirectory("game-test").FullName;
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataDir);
		PlayerPrefs.Reload();
		EngineHost.Reset();
		typeof(Singleton<TableManager>).GetField("m_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Scenes.Start();
	}

	public static UserDataManager User { get { return Immortal<UserDataManager>.instance; } }

	public string Screen { get { return Commands.Screen(); } }

	public void Run(params string[] lines)
	{
		foreach (string line in lines)
			Commands.Run(line);
	}

	public void Dispose()
	{
		Assert.Equal(0, EngineHost.ExceptionCount);
		EngineHost.Reset();
	}
}
