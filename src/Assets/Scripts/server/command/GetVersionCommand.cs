/*
 * Describes a GET of /version that needs no session id and carries no body, so it does not depend
 * on a login.
 */
using aldetor.server;

namespace aldetor.server.command
{
    public class GetVersionCommand: IServerCommand
    {
        public GetVersionCommand()
        {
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
            return "/version";
        }

        public string GetPayload()
        {
            return null;
        }
    }
}
