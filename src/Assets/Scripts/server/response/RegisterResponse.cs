/*
 * Maps the registration reply, which returns a user id and a password.
 */
using aldetor.server;

namespace aldetor.server.response
{
    [System.Serializable]
    public class RegisterResponse : IServerResponse
    {
        public string userId;
        public string password;
    }
}
