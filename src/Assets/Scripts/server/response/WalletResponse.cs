/*
 * Maps the wallet reply: currency, a float secondsPerCredit, and battery data with current and
 * maximum count, usage timestamp, reload time and cost.
 */
using aldetor.server;

namespace aldetor.server.response
{
    [System.Serializable]
    public class WalletResponse : IServerResponse
    {
        [System.Serializable]
        public class BatteryData
        {
            public int count;
            public int maxCount;
            public int usageTs;
            public int reloadTime;
            public int cost;
        }

        public int currency;
        public BatteryData batteries;
        public float secondsPerCredit;
    }
}
