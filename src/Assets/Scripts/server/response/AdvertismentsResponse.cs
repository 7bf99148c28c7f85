/*
 * Maps a reply with separate settings for hangar and fuel advertisements. Each has an enabled
 * flag, and the hangar one also carries an integer nextAd.
 */
using aldetor.server;

namespace aldetor.server.response
{
    [System.Serializable]
    public class AdvertismentsResponse: IServerResponse
    {
        [System.Serializable]
        public class HangarAdvertisment
        {
            public int nextAd;
            public bool enabled;
        }
        
        [System.Serializable]
        public class FuelAdvertisment
        {
            public bool enabled;
        }
        
        public HangarAdvertisment hangar;
        public FuelAdvertisment fuel;
    }
}
