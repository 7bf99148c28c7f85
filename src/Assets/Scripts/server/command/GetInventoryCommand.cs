/*
 * Describes a session-bound GET of /user/{userId}/inventory. The id is fixed at construction and
 * concatenated into the path unchanged, and no body is sent.
 */
using aldetor.server;

namespace aldetor.server.command
{
    public class GetInventoryCommand: IServerCommand
    {
        private string userId;

        public GetInventoryCommand(string _userId)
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
            return "/user/" + userId + "/inventory";
        }

        public string GetPayload()
        {
            return null;
        }
    }
}
