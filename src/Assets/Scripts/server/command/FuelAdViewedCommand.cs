/*
 * Builds a session-bound POST to /advertisment/fuel that reports how a fuel advertisement ended.
 * Callers record the outcome with SetViewed or SetNoAdAvailable, and GetPayload then serializes
 * the payload flags to JSON with JsonUtility.
 */
using aldetor.server;
using UnityEngine;
using UnityEngine.Advertisements;

namespace aldetor.server.command
{
    public class FuelAdViewedCommand: IServerCommand
    {
        [System.Serializable]
        public class Payload
        {
            public bool viewed = false;
            public bool failed = false;
            public bool adAvailable = true;
        }
        
        /// <summary>
        /// The defaults mean not viewed, not failed and ad available, and that is what gets sent if
        /// neither setter runs.
        /// </summary>
        private Payload payload = new Payload();

        public FuelAdViewedCommand()
        {
        }

        /// <summary>
        /// Sets the viewed and failed flags on the payload, based on the given parameter.
        /// </summary>
        public void SetViewed( ShowResult _showResult )
        {
            // SetViewed never touches adAvailable, so after an earlier SetNoAdAvailable call the
            // payload still reports no ad.
            if( _showResult == ShowResult.Finished )
            {
                payload.viewed = true;
                payload.failed = false;
            }
            if( _showResult == ShowResult.Failed )
            {
                payload.viewed = false;
                payload.failed = true;
            }
            if( _showResult == ShowResult.Skipped )
            {
                payload.viewed = false;
                payload.failed = false;
            }
        }

        /// <summary>
        /// Within this class this is the only path that sets adAvailable to false, and it also
        /// marks the ad as failed and unviewed.
        /// </summary>
        public void SetNoAdAvailable()
        {
            payload.failed = true;
            payload.viewed = false;
            payload.adAvailable = false;
        }
        
        public bool requiresSessionId()
        {
            return true;
        }

        public bool isPost()
        {
            return true;
        }

        public string GetUrl()
        {
            return "/advertisment/fuel";
        }

        public string GetPayload()
        {
            return JsonUtility.ToJson(payload);
        }
    }
}
