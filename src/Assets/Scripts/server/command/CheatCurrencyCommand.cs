/*
 * Describes a session-bound POST to the user's wallet cheat endpoint carrying a fixed amount,
 * which GetPayload serializes on each call, e.g. {"amount":500}.
 */
using System;
using UnityEngine;

namespace aldetor.server.command {
    public class CheatCurrencyCommand : IServerCommand {
	
	[Serializable]
	public class CheatCurrencyCommandPayload {
		public int amount;
	}
	
	private string userId;
	private int amount;
	
	public CheatCurrencyCommand(string _userId, int _amount) {
		userId = _userId;
		amount = _amount;
	}
	
	public bool requiresSessionId () {
		return true;
	}
	
	public bool isPost () {
		return true;
	}
	
	public string GetUrl () {
		return "/user/" + userId + "/wallet/cheat";
	}
	
	public string GetPayload () {
		CheatCurrencyCommandPayload payload = new CheatCurrencyCommandPayload(){amount = amount};
		return JsonUtility.ToJson(payload);
	}
}
}
