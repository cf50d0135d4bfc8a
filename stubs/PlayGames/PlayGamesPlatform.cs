// Stand-in for the Google Play Games plugin for Unity (GooglePlayGames): sign-out and the saved-games service.
// Sign-in is Social.localUser (the engine stand-in's local user); SignOut signs that user out again. The signed-in
// player's saved games are files under Application.persistentDataPath/savedgames, one per saved-game name.
// Callbacks answer at once, on the caller's (main) thread.
using System;
using System.IO;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static readonly PlayGamesPlatform instance = new PlayGamesPlatform();

		public static PlayGamesPlatform Instance { get { return instance; } }

		public ISavedGameClient SavedGame { get; } = new FileSavedGameClient();

		public void SignOut()
		{
			Social.SignOutLocalUser();
		}
	}

	sealed class FileSavedGameClient : ISavedGameClient
	{
		sealed class Metadata : ISavedGameMetadata
		{
			public string path;
		}

		/// <summary>
		/// The data source and conflict strategy are ignored in this stub, while the real client
		/// uses them when it opens the cloud snapshot.
		/// </summary>
		public void OpenWithAutomaticConflictResolution(string filename, DataSource source,
			ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
		{
			if (!Social.localUser.authenticated)
			{
				completedCallback(SavedGameRequestStatus.AuthenticationError, null);
				return;
			}
			string folder = Path.Combine(Application.persistentDataPath, "savedgames");
			Directory.CreateDirectory(folder);
			completedCallback(SavedGameRequestStatus.Success, new Metadata { path = Path.Combine(folder, filename) });
		}

		/// <summary>
		/// The metadata update is ignored here, while the real client applies its description,
		/// played time and cover image to the saved game.
		/// </summary>
		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			try
			{
				File.WriteAllBytes(((Metadata)metadata).path, updatedBinaryData);
			}
			catch (IOException)
			{
				callback(SavedGameRequestStatus.InternalError, metadata);
				return;
			}
			callback(SavedGameRequestStatus.Success, metadata);
		}

		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
		{
			string path = ((Metadata)metadata).path;
			completedCallback(SavedGameRequestStatus.Success, File.Exists(path) ? File.ReadAllBytes(path) : new byte[0]);
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public enum DataSource
	{
		ReadCacheOrNetwork
	}
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum SavedGameRequestStatus
	{
		Success = 1,
		InternalError = -2,
		AuthenticationError = -3
	}

	public enum ConflictResolutionStrategy
	{
		UseLongestPlaytime
	}

	public interface ISavedGameMetadata
	{
	}

	public struct SavedGameMetadataUpdate
	{
		public class Builder
		{
			public SavedGameMetadataUpdate Build()
			{
				return new SavedGameMetadataUpdate();
			}
		}
	}

	public interface ISavedGameClient
	{
		void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
			Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);

		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
	}
}
