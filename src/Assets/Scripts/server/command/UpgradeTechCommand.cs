/*
 * Builds a session-bound POST with no body that upgrades one tech category of a ship. Every value
 * is fixed in the constructor, so no setter has to run before GetUrl.
 */
using aldetor.server;

namespace aldetor.server.command
{
    public class UpgradeTechCommand: IServerCommand
    {
        private string userId;
        private string shipId;
        private ShipLevelType levelUpType;

        public UpgradeTechCommand(string _userId, string _shipId, ShipLevelType _levelUpType)
        {
            userId = _userId;
            shipId = _shipId;
            levelUpType = _levelUpType;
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
            // The level type enters the path as text produced by toText, not as its numeric enum
            // value.
            return "/user/" + userId + "/hangar/" + shipId + "/tech/" + levelUpType.toText() + "/upgrade";
        }

        public string GetPayload()
        {
            return null;
        }
    }
}
