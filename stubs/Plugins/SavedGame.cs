// Stand-in for Google Play Games saved games (GooglePlayGames.BasicApi.SavedGame): each snapshot is a file under Application.persistentDataPath/SavedGames, no network.
using System;
using System.IO;
using UnityEngine;

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum ConflictResolutionStrategy { UseOriginal = 1 }
	public enum SavedGameRequestStatus { TimeoutError = -1, Success = 1 }

	public interface ISavedGameMetadata { bool IsOpen { get; } }

	public struct SavedGameMetadataUpdate
	{
		public struct Builder { public SavedGameMetadataUpdate Build() => new SavedGameMetadataUpdate(); }
	}

	public interface ISavedGameClient
	{
		void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
	}

	class Snapshot : ISavedGameMetadata
	{
		public string path;
		public bool IsOpen { get; set; }
	}

	/// <summary>One device, so no conflicts: open always succeeds; a commit writes the file and closes the snapshot, as Play Games does.</summary>
	class SavedGameClient : ISavedGameClient
	{
		/// <summary>
		/// The data source and conflict strategy are ignored and the callback runs at once; Play
		/// Games opens the snapshot asynchronously and can report failures.
		/// </summary>
		public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
			=> callback(SavedGameRequestStatus.Success, new Snapshot { path = Path.Combine(Application.persistentDataPath, "SavedGames", filename), IsOpen = true });

		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
		{
			// Unlike Play Games, reading does not check that the snapshot is still open.
			var path = ((Snapshot)metadata).path;
			completedCallback(SavedGameRequestStatus.Success, File.Exists(path) ? File.ReadAllBytes(path) : Array.Empty<byte>());
		}

		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			var snapshot = (Snapshot)metadata;
			Directory.CreateDirectory(Path.GetDirectoryName(snapshot.path));
			File.WriteAllBytes(snapshot.path, updatedBinaryData);
			snapshot.IsOpen = false;
			callback(SavedGameRequestStatus.Success, snapshot);
		}
	}
}
