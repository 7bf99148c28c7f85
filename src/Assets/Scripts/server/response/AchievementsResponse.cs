/*
 * Maps a reply that lists the ids of unlocked achievements as strings.
 */
using System.Collections.Generic;
using aldetor.server;

namespace aldetor.server.response
{
    [System.Serializable]
    public class AchievementsResponse : IServerResponse
    {
        public List<string> unlocked;
    }
}
