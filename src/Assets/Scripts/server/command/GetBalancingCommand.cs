/*
 * Describes a GET of /balancing that needs a session id and sends no body, because GetPayload
 * returns null.
 */
using aldetor.server;

namespace aldetor.server.command
{
    public class GetBalancingCommand: IServerCommand
    {
        public GetBalancingCommand()
        {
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
            return "/balancing";
        }

        public string GetPayload()
        {
            return null;
        }
    }
}
