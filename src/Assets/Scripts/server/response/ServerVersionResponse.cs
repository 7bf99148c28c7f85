/*
 * Maps the version reply, a single integer version number.
 */
using aldetor.server;

namespace aldetor.server.response
{
    [System.Serializable]
    public class ServerVersionResponse : IServerResponse
    {
        public int version;
    }
}
