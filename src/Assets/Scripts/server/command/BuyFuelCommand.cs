/*
 * Describes a session-bound POST that buys battery for the user's wallet; GetPayload returns null
 * because the request has no body.
 */
namespace aldetor.server.command {
    public class BuyFuelCommand : IServerCommand {
	
	private string userId;
	
	public BuyFuelCommand(string _userId) {
		userId = _userId;
	}
	
	public bool requiresSessionId () {
		return true;
	}
	
	public bool isPost () {
		return true;
	}
	
	public string GetUrl () {
		return "/user/" + userId + "/wallet/battery/buy";
	}
	
	public string GetPayload () {
		return null;
	}
}
}
