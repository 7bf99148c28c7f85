/*
 * Holds the first RatingConfig loaded from the Config resources folder. When a
 * GenericBalancingResponse carries rating data with a mission id, it pushes that mission id, wait
 * time and retry limit into the config through OverrideData.
 */
using UnityEngine;
using aldetor.server;
using aldetor.server.response;

namespace aldetor
{
	public class RatingManager
	{
		private static RatingManager instance;
		private RatingConfig rating;
		
		private RatingManager()
		{
			var all = Resources.LoadAll<RatingConfig>("Config");
			// If no RatingConfig asset exists, rating stays null and Rating returns null.
			if(all.Length > 0)
				this.rating = all[0];
			ServerQueue.Instance.AddHandler<GenericBalancingResponse>(onGenericBalancing);
		}
		
		public static RatingManager Instance {
			get {
				if(RatingManager.instance == null) {
					RatingManager.instance = new RatingManager();
				}
				return RatingManager.instance;
			}
		}

		public RatingConfig Rating {
			get {
				return rating;
			}
		}
		
		private void onGenericBalancing(IServerResponse _serverResponse)
		{
			var response = _serverResponse as GenericBalancingResponse;
			if(response != null && response.rating != null && response.rating.missionId != null) {
				rating.OverrideData(response.rating.missionId, response.rating.waitTime, response.rating.maxRetries);
			}
		}
	}
}
