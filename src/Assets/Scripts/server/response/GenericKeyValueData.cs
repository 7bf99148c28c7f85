/*
 * A serializable pair of a string key and a string value, used as a list entry by
 * TutorialStateResponse.
 */
namespace aldetor.server.response
{
    [System.Serializable]
    public class GenericKeyValueData
    {
        public string key;
        public string value;
    }
}
