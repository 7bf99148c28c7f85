/*
 * Keeps the account credentials held in the platform cloud save in step with the locally stored
 * ones, and flags a conflict when they name different users. A platform backend is attached only
 * on Android; elsewhere loading and saving do nothing. Loading leads to onGameLoaded: an empty
 * save receives the local credentials, a matching user clears any conflict, and a different user
 * triggers user-info requests for both ids. The responses arrive through onUserInfoResponse, and
 * once both are cached the conflict is raised. CopyCloudToLocal or CopyLocalToCloud then picks a
 * side, and only CopyLocalToCloud resets the conflict flags.
 */
using UnityEngine;
using System.Collections.Generic;
using aldetor.server;
using aldetor.server.command;
using aldetor.server.response;

namespace aldetor
{
	public class CloudSaveManager
	{
		public event System.Action CloudSaveConflictDiscovered;

		public interface ICloudSaveManager
		{
			event System.Action<CloudSaveDataJson> GameLoaded;
			void LoadGame ();
			void SaveGame (CloudSaveDataJson _data);
		}

		[System.Serializable]
		public class CloudSaveDataJson
		{
			public string userId;
			public string password;
		}

		private static CloudSaveManager instance;

		private ICloudSaveManager platformCloudManager;

		private CloudSaveDataJson lastCloudSaveData = null;

		private bool isEnabled = false;

		private Dictionary<string,UserInfoResponse> userInfoCache = new Dictionary<string, UserInfoResponse>();

		/// <summary>
		/// Set once a different cloud user has been seen. conflictingState becomes true only after
		/// both ids are present in userInfoCache.
		/// </summary>
		private bool preConflictingState = false;

		private bool conflictingState = false;

		public UserInfoResponse GetLocalUserInfo()
		{
			if (userInfoCache.ContainsKey (LocalDataManager.Instance.GetUserId())) {
				return userInfoCache [LocalDataManager.Instance.GetUserId()];
			}
			return null;
		}

		public UserInfoResponse GetCloudUserInfo()
		{
			if (lastCloudSaveData != null && userInfoCache.ContainsKey (lastCloudSaveData.userId)) {
				return userInfoCache [lastCloudSaveData.userId];
			}
			return null;
		}

		public bool IsEnabled {
			get {
				return isEnabled;
			}
		}

		public bool HasConflict
		{
			get {
				// Reports no conflict while cloud save is disabled, even if one was detected.
				if(!isEnabled)
				{
					return false;
				}

				return conflictingState;
			}
		}

		private CloudSaveManager() {
			if (Application.platform == RuntimePlatform.Android) {
				platformCloudManager = AndroidCloudSaveManager.Instance;
			}

			if (platformCloudManager != null) {
				platformCloudManager.GameLoaded += onGameLoaded;
			}

			ServerQueue.Instance.AddHandler<UserInfoResponse>(onUserInfoResponse);
			
		}

		public static CloudSaveManager Instance {
			get {
				if (instance == null) {
					instance = new CloudSaveManager ();
				}
				return instance;
			}
		}

		private void onUserInfoResponse(IServerResponse _serverResponse)
		{
			var userResponse = _serverResponse as UserInfoResponse;

			if (userResponse != null) {
				if (!userInfoCache.ContainsKey (userResponse.userId)) {
					userInfoCache.Add (userResponse.userId, userResponse);
				} else {
					userInfoCache [userResponse.userId] = userResponse;
				}

				// Checking here covers either arrival order of the two responses. Each further
				// response that arrives while both ids are cached raises the event again.
				checkConflictState(); //when cloud save is loaded after user info we need to proof conflict afterwards..
			}
		}

		private void checkConflictState()
		{
			// preConflictingState is set only when lastCloudSaveData is non-null, so the
			// short-circuit keeps the userId access from failing.
			if (preConflictingState && userInfoCache.ContainsKey (LocalDataManager.Instance.GetUserId ())
				&& userInfoCache.ContainsKey (lastCloudSaveData.userId)) {
				
				conflictingState = true;

				if(CloudSaveConflictDiscovered != null)
				{
					CloudSaveConflictDiscovered();
				}
									
			}
		}

		public void EnableCloudSave()
		{
			isEnabled = true;
			if (platformCloudManager != null) {
				platformCloudManager.LoadGame ();
			}
		}

		public void DisableCloudSave()
		{
			isEnabled = false;
		}

		public void Load()
		{
			if (isEnabled && platformCloudManager != null) {
				platformCloudManager.LoadGame ();
			}
		}

		private void onGameLoaded(CloudSaveDataJson _cloudSaveDataJson)
		{
			lastCloudSaveData = _cloudSaveDataJson;

			if (_cloudSaveDataJson != null && !_cloudSaveDataJson.userId.Equals (string.Empty))
			{
				if (LocalDataManager.Instance.GetUserId ().Equals (_cloudSaveDataJson.userId)) {
					preConflictingState = false;
					conflictingState = false;
				} else {
					preConflictingState = true;
					// The cache is cleared so that stale info for either id cannot complete the
					// check before the fresh responses arrive.
					userInfoCache.Clear ();

					var localServerCommand = new GetUserInfoCommand (LocalDataManager.Instance.GetUserId ());
					ServerQueue.Instance.QueueCommand (localServerCommand, null);

					var cloudServerCommand = new GetUserInfoCommand (lastCloudSaveData.userId);
					ServerQueue.Instance.QueueCommand (cloudServerCommand, null);

				
				}
			} else { 

				CopyLocalToCloud();
			}
		}

		public void CopyCloudToLocal()
		{
			// Requires a prior load. An empty cloud user id leaves the local credentials
			// untouched.
			if (!lastCloudSaveData.userId.Equals (string.Empty)) {
				LocalDataManager.Instance.StoreUserCredentials (lastCloudSaveData.userId, lastCloudSaveData.password);
			}
		}

		public void CopyLocalToCloud()
		{
			preConflictingState = false;
			conflictingState = false;
			var userData = new CloudSaveDataJson();
			userData.userId = LocalDataManager.Instance.GetUserId();
			userData.password = LocalDataManager.Instance.GetPassword();

			if (platformCloudManager != null) {
				platformCloudManager.SaveGame (userData);
			}
		}

	}


}
