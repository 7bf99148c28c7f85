/*
 * Keeps the most recent UserDataResponse so its rating data can be read later; GetRatingData
 * returns null until a response has arrived.
 */
using UnityEngine;
using aldetor;
using aldetor.server;
using aldetor.server.command;
using aldetor.server.response;

namespace aldetor
{
	public class UserDataManager
	{
		private static UserDataManager instance;
		
		private UserDataResponse lastResponse;

		private UserDataManager()
		{
			ServerQueue.Instance.AddHandler<UserDataResponse>(onUserData);
		}
		
		public static UserDataManager Instance {
			get {
				if(UserDataManager.instance == null) {
					UserDataManager.instance = new UserDataManager();
				}
				return UserDataManager.instance;
			}
		}
		
		private void onUserData(IServerResponse _serverResponse)
		{
			var response = _serverResponse as UserDataResponse;
			if(response != null) {
				// Each response replaces the previous one whole; nothing is merged.
				lastResponse = response;
			}
		}

		public UserDataResponse.RatingData GetRatingData()
		{
			if(lastResponse != null)
				return lastResponse.rating;
			return null;
		}
	}
}
