/*
 * Builds a session-bound POST with no body that uses one ability of one ship via
 * /user/{userId}/hangar/{shipId}/ability/{abilityId}/use.
 */
using aldetor.server;

namespace aldetor.server.command
{
    public class UseAbilityCommand: IServerCommand
    {
        private string userId;
        private string shipId;
        private string abilityId;

        public UseAbilityCommand(string _userId)
        {
            userId = _userId;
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
            return "/user/" + userId + "/hangar/" + shipId + "/ability/" + abilityId + "/use";
        }

        public string GetPayload()
        {
            return null;
        }
    }
}
