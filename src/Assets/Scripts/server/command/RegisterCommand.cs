/*
 * Builds the POST to /register, which needs no session id and sends the client version and
 * platform as JSON.
 */
using aldetor.server;
using UnityEngine;

namespace aldetor.server.command
{
    public class RegisterCommand : IServerCommand
    {
        [System.Serializable]
        public class Payload
        {
            public int version;
            public string platform;
        }
        
        public RegisterCommand()
        {
        }

        public bool requiresSessionId()
        {
            return false;
        }

        public bool isPost()
        {
            return true;
        }

        public string GetUrl()
        {
            return "/register";
        }

        public string GetPayload()
        {
            // A new payload is built on each GetPayload call, so it reflects
            // ClientInfoManager.Instance.Version and Application.platform at that moment. The
            // platform enum is sent as its name text.
            var payload = new Payload
            {
                version = ClientInfoManager.Instance.Version,
                platform = Application.platform.ToString()
            };
            return JsonUtility.ToJson( payload );
        }
    }
}
