/*
 * Builds a session-bound POST to /tracking/clientEvent that carries an event type string and a
 * data value of the generic type T, serialized by JsonUtility.
 */
using aldetor.server;
using UnityEngine;

namespace aldetor.server.command
{
    public class TrackClientEventCommand<T>: IServerCommand
    {
        [System.Serializable]
        public class Payload<T1>
        {
            public string type;
            public T1 data;
        }
        
        private Payload<T> payload;
        
        public TrackClientEventCommand()
        {
            // Each command has one payload. Every SetData call overwrites both type and data, and
            // GetPayload sends whatever was set last.
            payload = new Payload<T>();
        }

        public void SetData(string _type, T _data)
        {
            payload.type = _type;
            payload.data = _data;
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
            return "/tracking/clientEvent";
        }

        public string GetPayload()
        {
            return JsonUtility.ToJson(payload);
        }
    }
}
