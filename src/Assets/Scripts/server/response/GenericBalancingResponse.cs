/*
 * Maps the generic balancing reply, whose rating section holds a mission id, an integer wait time
 * and a maximum retry count.
 */
namespace aldetor.server.response
{
    [System.Serializable]
    public class GenericBalancingResponse: IServerResponse
    {
        [System.Serializable]
        public class RatingBalancing
        {
            public string missionId;
            public int waitTime;
            public int maxRetries;
        }
        
        public RatingBalancing rating;
    }
}
