/*
 * Maps the server time reply, a single integer time value.
 */
namespace aldetor.server.response
{
    [System.Serializable]
    public class ServerTimeResponse: IServerResponse
    {
        public int time;
    }
}
