/*
 * Maps saved tutorial state as a list of string key and value pairs.
 */
using System.Collections.Generic;

namespace aldetor.server.response
{
    [System.Serializable]
    public class TutorialStateResponse: IServerResponse
    {
        public List<GenericKeyValueData> state;
    }
}
