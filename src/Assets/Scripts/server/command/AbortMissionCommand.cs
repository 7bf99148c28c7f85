/*
 * Describes a session-bound POST that aborts a user's mission, sending category and distance as
 * JSON. SetMission must run before GetUrl, or the path gets an empty mission segment.
 */
using System;
using UnityEngine;

namespace aldetor.server.command {
    public class AbortMissionCommand : IServerCommand {
	
	[Serializable]
	public class Payload {
		public int category;
		public float distance;
	}
	
	private Payload payload = new Payload();
	
	private string userId;
	private string missionId;
	
	public AbortMissionCommand(string _userId) {
		userId = _userId;
	}
	
	public void SetMission(MissionConfig _missionConfig, balancing.MissionCategory _category, float _distance) {
		missionId = _missionConfig.id;
		// The enum is sent as its integer value.
		payload.category = (int)_category;
		payload.distance = _distance;
	}
	
	public bool requiresSessionId () {
		return true;
	}
	
	public bool isPost () {
		return true;
	}
	
	public string GetUrl () {
		return "/user/" + userId + "/mission/" + missionId + "/abort";
	}
	
	public string GetPayload () {
		return JsonUtility.ToJson(payload);
	}
}
}
