/*
 * Maps a reward reply as a reward type string and an integer amount.
 */
namespace aldetor.server.response
{
    [System.Serializable]
    public class RewardResponse: IServerResponse
    {
        public string rewardType;
        public int amount;
    }
}
