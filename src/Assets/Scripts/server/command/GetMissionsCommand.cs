/*
 * Describes a session-bound GET of /user/{userId}/mission. The id is fixed at construction and
 * concatenated into the path unchanged, and no body is sent.
 */
using aldetor.server;

namespace aldetor.server.command
{
    public class GetMissionsCommand: IServerCommand
    {
        private string userId;

        public GetMissionsCommand(string _userId)
        {
            userId = _userId;
        }

        public bool requiresSessionId()
        {
            return true;
        }

        public bool isPost()
        {
            return false;
        }

        public string GetUrl()
        {
            return "/user/" + userId + "/mission";
        }

        public string GetPayload()
        {
            return null;
        }
    }
}
