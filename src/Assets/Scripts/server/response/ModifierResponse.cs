/*
 * Maps the modifier reply, whose permanent section carries a float creditDoubler value.
 */
namespace aldetor.server.response
{
    [System.Serializable]
    public class PermanentModifiers
    {
        public float creditDoubler;
    }

    [System.Serializable]
    public class ModifierResponse: IServerResponse
    {
        public PermanentModifiers permanent;
    }
}
