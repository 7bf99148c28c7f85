/*
 * Builds the POST to /user/{userId}/login, which asks for no session id. The constructor fills in
 * the password, version and device info, setLanguage may add a language, and GetPayload serializes
 * all four fields with JsonUtility.
 */
using aldetor.server;
using UnityEngine;

namespace aldetor.server.command
{
    public class LoginCommand: IServerCommand
    {
        [System.Serializable]
        public class LoginCommandPayload
        {
            public string password;
            public int version;
            public QualityManager.DeviceInformation device;
            /// <summary>
            /// Stays unset unless setLanguage is called before GetPayload.
            /// </summary>
            public string language;
        }
        
        private string userId;
        private LoginCommandPayload payload;

        public LoginCommand(string _userId, string _password, int _version)
        {
            userId = _userId;
            payload = new LoginCommandPayload();
            payload.password = _password;
            payload.version = _version;
            
            // Reads QualityManager.Instance during construction, so that instance must be
            // available before a LoginCommand is created.
            payload.device = QualityManager.Instance.DeviceInfo;
        }
        
        public void setLanguage(string _language)
        {
            payload.language = _language;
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
            return "/user/" + userId + "/login";
        }

        public string GetPayload()
        {
            return JsonUtility.ToJson(payload);
        }

    }
}
