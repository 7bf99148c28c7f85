/*
 * Maps the hangar reply as the selected ship's id string plus a list of per-ship data.
 */
using System.Collections.Generic;

namespace aldetor.server.response
{
    [System.Serializable]
    public class HangarResponse: IServerResponse
    {
        public string selectedShip;
        public List<ShipResponseData> ships;
    }
}
