/*
 * Describes a GET of /user/{userId}/info with no body. Unlike the other user reads here, it does
 * not ask for a session id.
 */
using aldetor.server;

namespace aldetor.server.command
{
    public class GetUserInfoCommand: IServerCommand
    {
        private string userId;

        public GetUserInfoCommand(string _userId)
        {
            userId = _userId;
        }

        public bool requiresSessionId()
        {
            return false;
        }

        public bool isPost()
        {
            return false;
        }

        public string GetUrl()
        {
            return "/user/" + userId + "/info";
        }

        public string GetPayload()
        {
            return null;
        }
    }
}
