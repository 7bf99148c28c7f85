/*
 * Builds a session-bound POST to /user/{userId}/mission/select whose JSON body names the chosen
 * mission id and category. SetSelectedMission must run first, or both fields are sent at their
 * defaults.
 */
using aldetor.balancing;
using aldetor.server;
using UnityEngine;

namespace aldetor.server.command
{
    public class SetSelectedMissionCommand : IServerCommand
    {
        [System.Serializable]
        public class Payload
        {
            public string missionId;
            public int categoryId;
        }
        
        private string userId;
        private Payload payload = new Payload();

        public SetSelectedMissionCommand(string _userId)
        {
            userId = _userId;
        }

        public void SetSelectedMission(string _missionId, MissionCategory _category)
        {
            payload.missionId = _missionId;
            // The category enum is cast to int, so the server receives its numeric value, and
            // renumbering MissionCategory changes what is sent.
            payload.categoryId = (int)_category;
        }

        public bool requiresSessionId()
        {
            return true;
        }

        public bool isPost()
        {
            return true;
        }

        public string GetUrl()
        {
            return "/user/" + userId + "/mission/select";
        }

        public string GetPayload()
        {
            return JsonUtility.ToJson(payload);
        }
    }
}
