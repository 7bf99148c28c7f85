/*
 * Maps a shop validation reply and exposes its state string as three boolean properties.
 */
using System.Collections.Generic;

namespace aldetor.server.response
{
    [System.Serializable]
    public class ShopReplyResponse: IServerResponse
    {
        public string state;
        public bool closeTransaction;
        public string transactionId;
        public List<string> pruchasedProducts;

        public bool Invalid
        {
            // These are exact, case-sensitive matches, so a null state or any other state makes
            // all three properties false.
            get { return state == "invalid"; }
        }

        public bool UnknownState
        {
            get { return state == "unknown"; }
        }

        public bool SucceededState
        {
            get { return state == "success"; }
        }
    }
}
