/*
 * Tracks the user's mission progress as sent by the server and answers unlock and progress
 * questions. The constructor loads the MissionConfig assets and builds a chain that starts at the
 * one flagged FirstMission and follows NextMission links. It then registers handlers so that
 * MissionsResponse and MissionResponse messages are merged into a store kept per mission and per
 * category. Unlock checks combine that store with the chain order and the total of succeeded
 * quests, and MissionsUpdated fires once per response when anything changed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using aldetor.balancing;
using aldetor.server;
using aldetor.server.response;
using aldetor.server.command;
using System.Linq;

namespace aldetor
{
	public class MissionManager
	{
		/// <summary>
		/// Server-side progress for one mission in one category; succeededQuests only grows, while
		/// the other fields are overwritten by each response.
		/// </summary>
		public class MissionData
		{
			public int score;
			public bool completed;
			public int winCount;
			public int failCount;
			public List<MissionQuestType> succeededQuests = new List<MissionQuestType>();
		}
		
		// singleton instance
		private static MissionManager instance;
		// available mission configs
		private MissionConfig[] missions;
		// mission configs ordered by the mission chain configured in unity
		private List<MissionConfig> orderedMissions;
		
		/// <summary>
		/// Progress keyed first by mission id, then by category; missing entries read as not
		/// completed, score 0 and no quests.
		/// </summary>
		private Dictionary<string, Dictionary<MissionCategory, MissionData>> missionServerData = new Dictionary<string, Dictionary<MissionCategory, MissionData>>();
		
		private string selectedMissionId;
		private MissionCategory selectedMissionCategory;
		
		// event dispatched on changes of user's mission data
		public event Action MissionsUpdated;
		
		private MissionManager()
		{
			missions = Resources.LoadAll<MissionConfig>("Config");
			orderedMissions = new List<MissionConfig>();
			
			for(int i = 0; i < missions.Length; i++) {
				if(missions[i].FirstMission) {
					orderedMissions.Add(missions[i]);
					break;
				}
			}
			
			// Follows NextMission links until one is null or already in the list, so a looping
			// chain ends instead of repeating forever.
			while(true) {
				var lastMission = orderedMissions[orderedMissions.Count - 1];
				if(lastMission.NextMission && !orderedMissions.Contains(lastMission.NextMission))
					orderedMissions.Add(lastMission.NextMission);
				else
					break;
			}
			
			ServerQueue.Instance.AddHandler<MissionsResponse>(onMissionsReceived);
			ServerQueue.Instance.AddHandler<MissionResponse>(onMissionReceived);
		}
		
		public static MissionManager Instance {
			get {
				if(MissionManager.instance == null) {
					MissionManager.instance = new MissionManager();
				}
				return MissionManager.instance;
			}
		}

		public string SelectedMissionId {
			get {
				return selectedMissionId;
			}
		}

		public MissionCategory SelectedMissionCategory {
			get {
				return selectedMissionCategory;
			}
		}

		private void onMissionReceived(IServerResponse _serverResponse)
		{
			var response = _serverResponse as MissionResponse;
			var localChange = this.applyMission(response.mission);
			
			if(localChange && this.MissionsUpdated != null)
				this.MissionsUpdated();
		}
		
		private void onMissionsReceived(IServerResponse _serverResponse)
		{
			var response = _serverResponse as MissionsResponse;
			var localChange = false;
			
			for(var i = 0; i < response.missions.Count; i++) {
				localChange |= this.applyMission(response.missions[i]);
			}
			
			// The server's selection replaces any local choice made with SetSelectedMission.
			if(this.selectedMissionId != response.selected.missionId) {
				localChange = true;
				this.selectedMissionId = response.selected.missionId;
			}
			
			if(this.selectedMissionCategory != (MissionCategory)response.selected.categoryId) {
				localChange = true;
				this.selectedMissionCategory = (MissionCategory)response.selected.categoryId;
			}
			
			if(localChange && this.MissionsUpdated != null)
				this.MissionsUpdated();
		}
		
		/// <summary>
		/// Merges one mission into the store without removing anything, so categories and quests
		/// absent from the response are kept. Returns true if it created an entry or changed any
		/// field, and callers use that to decide whether to raise MissionsUpdated.
		/// </summary>
		private bool applyMission(MissionResponseData _missionData)
		{
			var localChange = false;
			if(!this.missionServerData.ContainsKey(_missionData.missionId)) {
				localChange = true;
				this.missionServerData.Add(_missionData.missionId, new Dictionary<MissionCategory, MissionData>());
			}
			
			var categories = this.missionServerData[_missionData.missionId];
			
			for(var i = 0; i < _missionData.categories.Count; i++) {
				var categoryData = _missionData.categories[i];
				var category = (MissionCategory)categoryData.categoryId;
				if(!categories.ContainsKey(category)) {
					localChange = true;
					categories.Add(category, new MissionData());
				}
				
				var data = categories[category];
				
				if(data.score != categoryData.score) {
					localChange = true;
					data.score = categoryData.score;
				}
				
				if(data.completed != categoryData.completed) {
					localChange = true;
					data.completed = categoryData.completed;
				}
				
				// Quests are deduplicated, so a quest repeated in the response is stored once.
				for(var j = 0; j < categoryData.quests.Count; j++) {
					var quest = (MissionQuestType)categoryData.quests[j];
					if(!data.succeededQuests.Contains(quest)) {
						localChange = true;
						data.succeededQuests.Add(quest);
					}
				}
				
				if(data.winCount != categoryData.winCount) {
					data.winCount = categoryData.winCount;
					localChange = true;
				}
				
				if(data.failCount != categoryData.failCount) {
					data.failCount = categoryData.failCount;
					localChange = true;
				}
			}
			
			return localChange;
		}
		
		public List<MissionConfig> GetOrderedMissions()
		{
			return orderedMissions;
		}
		
		public MissionConfig GetById(string _id)
		{
			for(int i = 0; i < missions.Length; i++) {
				if(missions[i].id == _id) {
					return missions[i];
				}
			}
			return null;
		}
		
		public MissionConfig GetMissionConfig(Scene _scene)
		{
			// Drops the first seven characters and the .unity extension, so
			// "Assets/Levels/One.unity" becomes "Levels/One", which is then matched against
			// SceneId.
			var sceneName = _scene.path.Remove(0, 7).Replace(".unity", string.Empty);
			for(int i = 0; i < missions.Length; i++) {
				if(missions[i].SceneId.Equals(sceneName)) {
					return missions[i];
				}
			}
			return null;
		}
		
		/// <summary>
		/// Changes only the local selection; no event is raised.
		/// </summary>
		public void SetSelectedMission(string _id, MissionCategory _category)
		{
			this.selectedMissionId = _id;
			this.selectedMissionCategory = _category;
		}
		
		public bool IsMissionUnlocked(string _id)
		{
			var config = GetById(_id);
			
			// With the cheat on, only the server's enabled flag decides.
			if(CheatSettingsManager.Instance.AllMissionsUnlocked) {
				return config.enabledOnServer;
			}

			// Otherwise both the previous mission's EASY completion and the quest total are
			// required: a mission with NeededQuests 5 stays locked while only 4 quests have
			// succeeded.
			return HasCompletedPreviousMission(_id) && config.NeededQuests <= GetQuestCount();
		}
		
		public bool HasCompletedMission(string _id, MissionCategory _category)
		{
			if(missionServerData.ContainsKey(_id) && missionServerData[_id].ContainsKey(_category) && missionServerData[_id][_category].completed) {
				return true;
			}
			return false;
		}

		public bool HasCompletedPreviousMission(string _id)
		{
			int missionIndex = 0;

			for(int i=0; i<orderedMissions.Count; i++) {
				if(orderedMissions[i].id == _id) {
					missionIndex = i;
					break;
				}
			}

			// An id that is not in the chain also leaves the index at 0, so it is treated like the
			// first mission.
			if(missionIndex == 0)
				return true;

			var previousMission = orderedMissions[missionIndex-1];

			// Only the EASY category of the previous mission counts toward unlocking the next.
			if(missionServerData.ContainsKey(previousMission.id) && missionServerData[previousMission.id].ContainsKey(MissionCategory.EASY) && missionServerData[previousMission.id][MissionCategory.EASY].completed)
				return true;

			return false;
		}

		public bool IsCategoryUnlocked(string _id, MissionCategory _category)
		{
			if(CheatSettingsManager.Instance.AllMissionsUnlocked)
				return true;

			if(_category == MissionCategory.EASY)
				return true;

			// A category unlocks when every MissionQuestType has succeeded in the category one
			// enum value below it for the same mission.
			var previousCategory = _category - 1;

			bool succeededEveryQuest = true;

			foreach(MissionQuestType quest in System.Enum.GetValues(typeof(MissionQuestType)))
				succeededEveryQuest &= HasSucceededQuest(_id, previousCategory, quest);

			return succeededEveryQuest;
		}

		public bool HasSucceededQuest(string _id, MissionCategory _category, MissionQuestType _quest)
		{
			if(CheatSettingsManager.Instance.AllMissionsUnlocked)
				return true;

			if(missionServerData.ContainsKey(_id) && missionServerData[_id].ContainsKey(_category)) {
				return missionServerData[_id][_category].succeededQuests.Contains(_quest);
			}
			return false;
		}
		
		public int GetScore(string _id, MissionCategory _category)
		{
			if(missionServerData.ContainsKey(_id) && missionServerData[_id].ContainsKey(_category)) {
				return missionServerData[_id][_category].score;
			}
			return 0;
		}

		/// <summary>
		/// Sums succeeded quests over every mission and category; this total feeds the NeededQuests
		/// check in IsMissionUnlocked.
		/// </summary>
		public int GetQuestCount()
		{
			int result = 0;
			foreach(var byId in missionServerData.Values)
				foreach(var byCategory in byId.Values)
					result += byCategory.succeededQuests.Count;

			return result;
		}

		/// <summary>
		/// Counts wins plus fails over all missions and categories.
		/// </summary>
		public int GetPlayCount()
		{
			int result = 0;
			foreach(var byId in missionServerData.Values)
				foreach(var byCategory in byId.Values)
					result += byCategory.winCount + byCategory.failCount;

			return result;
		}

		/// <summary>
		/// Walks the chain in order and stops at the first locked mission, returning the last
		/// unlocked one; if none is unlocked, the first mission is still returned.
		/// </summary>
		public MissionConfig GetHighestPlayableMission()
		{
			var playableMission = orderedMissions[0];
			for(int i=0; i<orderedMissions.Count; i++) {
				if(IsMissionUnlocked(orderedMissions[i].id)) {
					playableMission = orderedMissions[i];
				} else {
					break;
				}
			}

			return playableMission;
		}

		/// <summary>
		/// Tries the category values 0 to 3 in order and stops at the first locked one; EASY is
		/// returned when none pass.
		/// </summary>
		public MissionCategory GetHighestPlayableCategory(string _missionId)
		{
			var playableCategory = MissionCategory.EASY;

			for(int i=0; i<4; i++) {
				var type = (MissionCategory)i;
				if(IsCategoryUnlocked(_missionId, type)) {
					playableCategory = type;
				} 
				else
					break;
			}

			return playableCategory;
		}
	}
}
