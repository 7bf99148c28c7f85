/*
 * Maps public user info: the user id, the creation time as an int, and the tech level.
 */
using UnityEngine;

namespace aldetor.server.response
{
    [System.Serializable]
    public class UserInfoResponse: IServerResponse
    {
        public string userId;
        public int created;
        public int techLevel;
    }
}
