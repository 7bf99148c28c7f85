/*
 * Maps a server error to a recoverable flag, reason text, extra detail and an integer code.
 */
using aldetor.server;

namespace aldetor.server.response
{
    [System.Serializable]
    public class ErrorResponse : IServerResponse
    {
        public bool recoverable;
        public string reason;
        public string extra;
        public int code;
    }
}
