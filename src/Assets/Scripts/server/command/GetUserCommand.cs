/*
 * Describes a session-bound GET of /user/{userId}. The id is fixed at construction and
 * concatenated into the path unchanged, and GetPayload returns null, so no body is sent.
 */
using aldetor.server;

namespace aldetor.server.command
{
    public class GetUserCommand: IServerCommand
    {
        private string userId;

        public GetUserCommand(string _userId)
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
            return "/user/" + userId;
        }

        public string GetPayload()
        {
            return null;
        }
    }
}
