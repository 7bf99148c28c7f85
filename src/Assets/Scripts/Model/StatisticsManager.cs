/*
 * Holds the user's totals for killed enemies, collected credits and points. The server replaces
 * them through StatisticsResponse, and the Add methods increase them locally. StatisticsUpdated
 * fires only when a server response changes at least one total. The Add methods raise no event,
 * and the next server response overwrites their local increments with the server values.
 */
using System;
using UnityEngine;
using aldetor.server;
using aldetor.server.response;

namespace aldetor
{
	public class StatisticsManager
	{
		private static StatisticsManager instance;
		/// <summary>
		/// All three totals read 0 until the first StatisticsResponse arrives.
		/// </summary>
		private long killedEnemies;
		private long collectedCredits;
		private long overallPoints;
		
		// event dispatched on changed of user's statistics data
		public event Action StatisticsUpdated;
		
		private StatisticsManager()
		{
			ServerQueue.Instance.AddHandler<StatisticsResponse>(onStatisticsReceived);
		}
		
		public static StatisticsManager Instance {
			get {
				if(StatisticsManager.instance == null) {
					StatisticsManager.instance = new StatisticsManager();
				}
				return StatisticsManager.instance;
			}
		}
		
		private void NotifyUpdatedStatistics()
		{
			if(StatisticsUpdated != null) {
				StatisticsUpdated();
			}
		}
		
		private void onStatisticsReceived(IServerResponse _serverResponse)
		{
			var result = _serverResponse as StatisticsResponse;
			if(result != null) {
				bool changed = false;
				// Each total is compared and copied separately, so one event covers any number of
				// changed fields.
				if(this.killedEnemies != result.longs.killedEnemies.GetLong()) {
					this.killedEnemies = result.longs.killedEnemies.GetLong();
					changed = true;
				}
				if(this.collectedCredits != result.longs.collectedCredits.GetLong()) {
					this.collectedCredits = result.longs.collectedCredits.GetLong();
					changed = true;
				}
				if(this.overallPoints != result.longs.overallPoints.GetLong()) {
					this.overallPoints = result.longs.overallPoints.GetLong();
					changed = true;
				}
				if(changed) {
					NotifyUpdatedStatistics();
				}
			}
		}
		
		public long KilledEnemies {
			get {
				return killedEnemies;
			}
		}
		
		public void AddKilledEnemies(int _count)
		{
			// The int count is widened to long before it is added.
			this.killedEnemies += _count;
		}
		
		public long CollectedCredits {
			get {
				return collectedCredits;
			}
		}
		
		public void AddCollectedCredits(int _count)
		{
			this.collectedCredits += _count;
		}
		
		public long OverallPoints {
			get {
				return overallPoints;
			}
		}
		
		public void AddOverallPoints(int _count)
		{
			this.overallPoints += _count;
		}
	}
}
