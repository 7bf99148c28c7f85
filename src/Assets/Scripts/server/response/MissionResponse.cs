/*
 * Wraps one mission's progress data under the mission key of the reply.
 */
namespace aldetor.server.response
{
    [System.Serializable]
    public class MissionResponse: IServerResponse
    {
        public MissionResponseData mission;
    }
}
