/*
 * Builds a session-bound POST that stores one tutorial state entry. SetData puts the key into the
 * URL path /user/{userId}/tutorial/state/{key}/set and the value into the JSON body.
 */
using aldetor.server;
using UnityEngine;

namespace aldetor.server.command
{
    public class SetTutorialStateCommand : IServerCommand
    {
        [System.Serializable]
        public class Payload
        {
            public string value;
        }
        
        private string userId;
        private string key;
        private Payload payload = new Payload();

        public SetTutorialStateCommand(string _userId)
        {
            userId = _userId;
        }

        public void SetData(string _key, string _value)
        {
            // Call this before GetUrl, because a null key concatenates as empty text and yields a
            // path with an empty key segment.
            key = _key;
            payload.value = _value;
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
            return "/user/" + userId + "/tutorial/state/" + key + "/set";
        }

        public string GetPayload()
        {
            return JsonUtility.ToJson(payload);
        }
    }
}
