/*
 * Builds a session-bound POST with no body to /user/{userId}/mission/{missionId}/start. The
 * mission id comes from the MissionConfig passed to SetMission.
 */
using aldetor.server;

namespace aldetor.server.command
{
    public class StartMissionCommand: IServerCommand
    {
        private string userId;
        private string missionId;
        
        public StartMissionCommand(string _userId)
        {
            userId = _userId;
        }

        public void SetMission(MissionConfig _config)
        {
            // Only the config's id string is kept, so later changes to the config object do not
            // alter the URL.
            missionId = _config.id;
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
            return "/user/" + userId + "/mission/" + missionId + "/start";
        }

        public string GetPayload()
        {
            return null;
        }
    }
}
