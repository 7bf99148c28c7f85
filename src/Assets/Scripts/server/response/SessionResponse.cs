/*
 * Maps the session reply, which holds the session id string.
 */
using aldetor.server;

namespace aldetor.server.response
{
    [System.Serializable]
    public class SessionResponse : IServerResponse
    {
        public string sessionId;
    }
}
