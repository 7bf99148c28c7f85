/*
 * Keeps the latest advertisement settings sent by the server and answers whether fuel and hangar
 * ads are enabled and when the next hangar ad is due. The handler is registered with ServerQueue
 * when Instance is first read, and each response replaces the stored one and then raises
 * AdvertismentsUpdated.
 */
using aldetor.server;
using aldetor.server.command;
using aldetor.server.response;
using System;
using UnityEngine;

namespace aldetor
{
    public class AdvertismentsManager
    {
        public event Action AdvertismentsUpdated;

        private static AdvertismentsManager instance;
        /// <summary>
        /// Null until the first response arrives, and until then every query returns false or 0.
        /// </summary>
        private AdvertismentsResponse lastResponse;

        private AdvertismentsManager()
        {
            ServerQueue.Instance.AddHandler<AdvertismentsResponse>(onAdvertismentsReceived);
        }

        public static AdvertismentsManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AdvertismentsManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// Other response types are ignored, and listeners run only after lastResponse holds the
        /// new data.
        /// </summary>
        private void onAdvertismentsReceived(IServerResponse _serverResponse)
        {
            AdvertismentsResponse response = _serverResponse as AdvertismentsResponse;
            if (response != null)
            {
                lastResponse = response;
                if (AdvertismentsUpdated != null)
                {
                    AdvertismentsUpdated();
                }
            }
        }

        public bool isFuelEnabled()
        {
            if (lastResponse != null)
            {
                return lastResponse.fuel.enabled;
            }
            return false;
        }

        public bool isHangarEnabled()
        {
            if (lastResponse != null)
            {
                return lastResponse.hangar.enabled;
            }
            return false;
        }

        /// <summary>
        /// The server timestamp is converted to local time by ServerTimeManager, so callers can
        /// compare it with the local clock.
        /// </summary>
        public int getNextHangarAd()
        {
            if (lastResponse != null)
            {
                return ServerTimeManager.Instance.ServerToLocalTime(lastResponse.hangar.nextAd);
            }
            return 0;
        }
    }
}
