/*
 * Maps user data whose rating section holds an answered flag, an integer timestamp and a count.
 */
namespace aldetor.server.response
{
    [System.Serializable]
    public class UserDataResponse: IServerResponse
    {
        [System.Serializable]
        public class RatingData
        {
            public bool answered;
            public int timestamp;
            public int count;
        }

        public RatingData rating;
    }
}
