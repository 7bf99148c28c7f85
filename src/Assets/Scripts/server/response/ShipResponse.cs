/*
 * Wraps one ship's data under the ship key of the reply.
 */
namespace aldetor.server.response
{
    [System.Serializable]
    public class ShipResponse : IServerResponse
    {
        public ShipResponseData ship;
    }
}
