/*
 * Collects a mission's result and sends it as one JSON POST to the mission's complete endpoint.
 * The constructor fixes user, mission, category and outcome. Setters then fill currency, score,
 * rewards and completed quests, and for a failed run where the player died. GetPayload then
 * serializes the whole payload.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace aldetor.server.command{
    public class CompleteMissionCommand : IServerCommand {
	
	[Serializable]
	public class RewardPayload {
		public int type;
		public string objectId;
		public int amount;
	}
	
	[Serializable]
	public class DeathContextPayload {
		public float distanceOnPath;
		public string type;
		public string commandGroup;
		public string command;
		public int commandIdx;
	}
	
	[Serializable]
	public class CompleteMissionCommandPayload {
		public int category;
		public int score;
		public int rewardedCurrency;
		public int collectedCurrency;
		public int killedEnemies;
		public bool won;
		public DeathContextPayload deathContext;
		/// <summary>
		/// Quests are stored as the integer values of MissionQuestType.
		/// </summary>
		public List<int> quests = new List<int>();
		public List<RewardPayload> rewards = new List<RewardPayload>();
	}
	
	private string userId;
	private string missionId;
	private CompleteMissionCommandPayload payload;
	
	public CompleteMissionCommand(string _userId, string _missionId, balancing.MissionCategory _category, bool _successfull) {
		userId = _userId;
		missionId = _missionId;
		payload = new CompleteMissionCommandPayload();
		payload.category = (int)_category;
		payload.won = _successfull;
	}
	
	public void SetCurrency (int _currency) {
		payload.rewardedCurrency = _currency;
	}
	
	/// <summary>
	/// The reward type is sent as its enum integer; objectId stays null unless the reward carries
	/// an ability.
	/// </summary>
	public void AddItemReward(RewardEntry _reward) {
		RewardPayload entry = new RewardPayload(){
			type = (int) _reward.Type,
			amount = _reward.Amount
		};
		if(_reward.Ability != null) {
			entry.objectId = _reward.Ability.id;
		}
		payload.rewards.Add(entry);
	}
	
	public void SetScore(int _score, int _collectedCredits, int _killedEnemies) {
		payload.score = _score;
		payload.collectedCurrency = _collectedCredits;
		payload.killedEnemies = _killedEnemies;
	}
	
	/// <summary>
	/// Duplicates are ignored, so marking the same quest twice sends it once.
	/// </summary>
	public void SetQuest(MissionQuestType _type) {
		int questId = (int)_type;
		if(!payload.quests.Contains(questId)) {
			payload.quests.Add(questId);
		} 
	}
	
	/// <summary>
	/// Replaces any earlier death context; without a call, deathContext stays null.
	/// </summary>
	public void SetMissionFailedData(float _distance, string _deathType, DeathContext _deathContext) {
		payload.deathContext = new DeathContextPayload(){
			distanceOnPath = _distance,
			type = _deathType,
			commandGroup = _deathContext.CommandGroup,
			command = _deathContext.Command,
			commandIdx = _deathContext.Index
		};
	}
	
	public bool requiresSessionId () {
		return true;
	}
	
	public bool isPost () {
		return true;
	}
	
	public string GetUrl () {
		return "/user/" + userId + "/mission/" + missionId + "/complete" ;
	}
	
	public string GetPayload () {
		return JsonUtility.ToJson(payload);
	}
	
}
}
