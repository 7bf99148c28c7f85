/*
 * Tracks the offset between server and local Unix time from ServerTimeResponse messages. It
 * converts timestamps in both directions by adding or subtracting that offset, rounded to whole
 * seconds.
 */
using UnityEngine;
using aldetor.server;
using aldetor.server.response;
using aldetor.server.command;

namespace aldetor
{
	public class ServerTimeManager
	{
		private static ServerTimeManager instance;
		private float timeShift;
		private bool dataReceived;
		
		private ServerTimeManager()
		{
			ServerQueue.Instance.AddHandler<ServerTimeResponse>(onServerTimeReceived);
		}
		
		public static ServerTimeManager Instance {
			get {
				if(ServerTimeManager.instance == null) {
					ServerTimeManager.instance = new ServerTimeManager();
				}
				return ServerTimeManager.instance;
			}
		}
		
		private void onServerTimeReceived(IServerResponse _serverResponse)
		{
			var now = GameUtil.UnixTime();
			var result = _serverResponse as ServerTimeResponse;
			if(result != null) {
				var newShift = result.time - now;
				if(!dataReceived) {
					this.timeShift = newShift;
					dataReceived = true;
				} else
					this.timeShift = Mathf.Lerp(this.timeShift, newShift, .25f);
			} 
		}
		
		public int LocalToServerTime(int _time)
		{
			return _time + Mathf.RoundToInt(this.timeShift);
		}

		public int ServerToLocalTime(int _time)
		{
			return _time - Mathf.RoundToInt(this.timeShift);
		}
	}
}
