/*
 * Describes a session-bound POST with no body that fast-forwards a ship's tech upgrade; SetUpgrade
 * provides the ship id and upgrade type, and the type's toText form becomes a URL segment.
 */
namespace aldetor.server.command {
    public class FastForwardTechCommand : IServerCommand {
	
	
	private string userId;
	private string shipId;
	private ShipLevelType type;
	
	public FastForwardTechCommand(string _userId) {
		userId = _userId;
	}
	
	public void SetUpgrade(string _shipId, ShipLevelType _type) {
		shipId = _shipId;
		type = _type;
	}
	
	public bool requiresSessionId () {
		return true;
	}
	
	public bool isPost () {
		return true;
	}
	
	public string GetUrl () {
		return "/user/" + userId + "/hangar/" + shipId + "/tech/" + type.toText() + "/fastForward";
	}
	
	public string GetPayload () {
		return null;
	}
}
}
