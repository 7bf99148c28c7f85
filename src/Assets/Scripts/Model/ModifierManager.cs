/*
 * Keeps the permanent credit doubler value from the latest ModifierResponse, registering its
 * handler with ServerQueue when the singleton is first accessed; HasCreditDoubler reports whether
 * that value is above zero.
 */
using UnityEngine;
using aldetor.server;
using aldetor.server.response;

namespace aldetor
{
	public class ModifierManager
	{
		private static ModifierManager instance;
		
		private float creditDoubler;
		
		private ModifierManager()
		{
			ServerQueue.Instance.AddHandler<ModifierResponse>(onModifierReceived);
		}
		
		public static ModifierManager Instance {
			get {
				if(ModifierManager.instance == null) {
					ModifierManager.instance = new ModifierManager();
				}
				return ModifierManager.instance;
			}
		}
		
		public bool HasCreditDoubler {
			get {
				return this.creditDoubler > 0;
			}
		}
		
		private void onModifierReceived(IServerResponse _serverResponse)
		{
			var response = _serverResponse as ModifierResponse;
			if(response != null) {
				
				// The server value is taken as given, so zero or a negative value means no
				// doubler.
				if(response.permanent.creditDoubler != this.creditDoubler) {
					this.creditDoubler = response.permanent.creditDoubler;
				}
			}
		}
	}
}
