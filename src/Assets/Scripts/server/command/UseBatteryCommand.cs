/*
 * Builds a session-bound POST with no body to /user/{userId}/wallet/batteries/use. The user id is
 * its only input and is fixed at construction.
 */
using aldetor.server;

namespace aldetor.server.command
{
    public class UseBatteryCommand: IServerCommand
    {
        private string userId;

        public UseBatteryCommand(string _userId)
        {
            userId = _userId;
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
            return "/user/" + userId + "/wallet/batteries/use";
        }

        public string GetPayload()
        {
            return null;
        }
    }
}
