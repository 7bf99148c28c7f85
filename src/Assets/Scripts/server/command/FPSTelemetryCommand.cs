/*
 * Describes a session-bound POST of frame-rate telemetry for a scene and mission to a fixed
 * endpoint. Callers fill the scene, fps and mission fields. Device details are taken from
 * QualityManager only when GetPayload runs, so they reflect the config current at send time.
 */
using System;
using UnityEngine;

namespace aldetor.server.command {
    public class FPSTelemetryCommand : IServerCommand {
	
	[Serializable]
	public class Payload {
		public string sceneName;
		public QualityManager.DeviceInformation device;
		public float fps;
		public float duration;
		public string missionId;
		public string missionName;
		public string missionCategory;
	}
	

	private Payload payload = new Payload();
	
	public FPSTelemetryCommand() {
		
	}
	
	public void SetScene(string _scene) {
		payload.sceneName = _scene;
	}
	
	public void SetFPS(float _fps, float _duration) {
		payload.fps = _fps;
		payload.duration = _duration;
	}
	
	public void SetMissionInfo(string _id, string _name, string _category) {
		payload.missionId = _id;
		payload.missionName = _name;
		payload.missionCategory = _category;
	}
	
	public bool requiresSessionId () {
		return true;
	}
	
	public bool isPost () {
		return true;
	}
	
	public string GetUrl () {
		return "/telemetry/fps";
	}
	
	public string GetPayload () {
		// Reading QualityManager.Instance here creates the manager if it does not exist yet.
		payload.device = QualityManager.Instance.DeviceInfo;
		return JsonUtility.ToJson(payload);
	}
}
}
