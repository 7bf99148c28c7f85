using UnityEngine;

namespace aldetor.server.response
{
    [UnityEngine.SerializeField]
    public class UserInfoResponse: IServerResponse
    {
        public string userId;
        public int created;
        public int techLevel;
    }
}
