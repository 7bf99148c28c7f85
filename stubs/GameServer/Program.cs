// Stand-in for AldeTor's game server: command line `GameServer [PORT] [--server-version N] [--min-client-version V]`.
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static void Main(string[] _args)
		{
			int i = 0, port = 3117;
			if (_args.Length > 0 && int.TryParse(_args[0], out int p))
			{
				port = p;
				i = 1;
			}
			var server = new Server(port);
			for (; i < _args.Length; i++)
			{
				switch (_args[i])
				{
					case "--server-version": server.ServerVersion = int.Parse(_args[++i]); break;
					case "--min-client-version": server.MinClientVersion = int.Parse(_args[++i]); break;
					default: Console.Error.WriteLine("unknown option " + _args[i]); return;
				}
			}
			server.Start();
			Console.WriteLine("game server on http://127.0.0.1:" + port + "/ (server version " + server.ServerVersion + ", min client version " + server.MinClientVersion + ")");
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
