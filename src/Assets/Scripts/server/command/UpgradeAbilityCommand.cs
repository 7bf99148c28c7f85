/*
 * Builds a session-bound POST with no body that upgrades one ability of one ship via
 * /user/{userId}/hangar/{shipId}/ability/{abilityId}/upgrade.
 */
using aldetor.server;

namespace aldetor.server.command
{
    public class UpgradeAbilityCommand: IServerCommand
    {
        private string userId;
        private string shipId;
        private string abilityId;

        public UpgradeAbilityCommand(string _useriId)
        {
            userId = _useriId;
        }

        public void SetAbility(ShipConfig _ship, ConsumableAbilityConfig _ability)
        {
            // Both ids are copied from the configs. SetAbility must run before GetUrl, or the ship
            // and ability segments come out empty.
            shipId = _ship.id;
            abilityId = _ability.id;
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
            return "/user/" + userId + "/hangar/" + shipId + "/ability/" + abilityId + "/upgrade";
        }

        public string GetPayload()
        {
            return null;
        }
    }
}
