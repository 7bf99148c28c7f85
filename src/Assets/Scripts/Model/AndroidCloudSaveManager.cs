/*
 * Loads and saves one Google Play Games saved-game slot as UTF-8 JSON. LoadGame opens the slot and
 * keeps the metadata, then reads the bytes, decodes them and raises GameLoaded. SaveGame can only
 * commit against open metadata. Without it, SaveGame stores the data as one pending save and
 * starts a load, and the pending data is saved after the next successful read. A read timeout
 * restarts the whole load.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using System; 

namespace aldetor
{
	public class AndroidCloudSaveManager : CloudSaveManager.ICloudSaveManager {
        public event Action<CloudSaveManager.CloudSaveDataJson> GameLoaded;
		private static AndroidCloudSaveManager instance;
		/// <summary>
		/// Metadata from the last successful open or commit. SaveGame writes against it, so it must
		/// be open before a commit can happen.
		/// </summary>
		private ISavedGameMetadata lastMetaData = null;
        /// <summary>
        /// Only the latest save requested while closed is kept; a second SaveGame before the load
        /// finishes overwrites the first.
        /// </summary>
        private CloudSaveManager.CloudSaveDataJson queuesSaveGameData;

		public AndroidCloudSaveManager ()
		{
		}

		public static AndroidCloudSaveManager Instance{
			get{
				if(instance == null){
					instance = new AndroidCloudSaveManager();
				}
				return instance;
			}
		}

		public bool IsUsable() {
			return Social.localUser.authenticated;
		}

		public void LoadGame() {
			ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

			savedGameClient.OpenWithAutomaticConflictResolution("hyperforce_default",
			                                                    DataSource.ReadCacheOrNetwork,
			                                                    ConflictResolutionStrategy.UseOriginal,
			                                                    onSaveGameLoaded);
		}
		/// <summary>
		/// A failed open is dropped without a retry, so any pending save stays queued until a later
		/// load succeeds.
		/// </summary>
		void onSaveGameLoaded(SavedGameRequestStatus _savedGameRequestStatus, ISavedGameMetadata _savedGameMetadata) {
			if (_savedGameRequestStatus == SavedGameRequestStatus.Success) {
				lastMetaData = _savedGameMetadata;

				PlayGamesPlatform.Instance.SavedGame.ReadBinaryData(_savedGameMetadata,
				                                                    onReadCompleted);
			}
		}

		void onReadCompleted(SavedGameRequestStatus _savedGameRequestStatus, byte[] _bytes) {
			if (_savedGameRequestStatus == SavedGameRequestStatus.Success) {
				string str = System.Text.Encoding.UTF8.GetString(_bytes);
                CloudSaveManager.CloudSaveDataJson data = JsonUtility.FromJson<CloudSaveManager.CloudSaveDataJson>(str);
                if(GameLoaded != null)
                {
					GameLoaded(data);
                }
                if (queuesSaveGameData != null)
                {
                    // The field is cleared before the call so SaveGame starts with no pending
                    // data. If the metadata is still not open, SaveGame queues the data again and
                    // reloads.
                    var queued = queuesSaveGameData;
                    queuesSaveGameData = null;
                    SaveGame(queued);
                }
			}else if(_savedGameRequestStatus == SavedGameRequestStatus.TimeoutError){
                // Only a timeout triggers a retry; any other read failure abandons the load.
                LoadGame();
            }
		}

		public void SaveGame(CloudSaveManager.CloudSaveDataJson _data) {
            //Check if we are loaded allready... and auto retry to do work if not.
            if (lastMetaData != null && lastMetaData.IsOpen)
            {
                //we are open...
                SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
                // Nothing is set on the builder, so the commit changes the saved bytes without
                // touching the description or other metadata.
                SavedGameMetadataUpdate updatedMetadata = builder.Build();

                string json = JsonUtility.ToJson(_data);
                byte[] toSave = System.Text.Encoding.UTF8.GetBytes(json);

                PlayGamesPlatform.Instance.SavedGame.CommitUpdate(lastMetaData,
                                                                  updatedMetadata,
                                                                  toSave,
                                                                  onSaveCompleted);
            }
            else
            {
                queuesSaveGameData = _data;
                LoadGame();
            }
		}

		void onSaveCompleted(SavedGameRequestStatus _savedGameRequestStatus, ISavedGameMetadata _savedGameMetadata) {
			if (_savedGameRequestStatus == SavedGameRequestStatus.Success) {
				// The commit returns fresh metadata, which the next save uses.
				lastMetaData = _savedGameMetadata;
			}
		}
	}
}
