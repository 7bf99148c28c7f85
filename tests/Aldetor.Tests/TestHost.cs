// Test helpers: a fresh engine and data folder per test, the game server stand-in on a free loopback port, and frame stepping.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Aldetor.Tests
{
	public static class TestHost
	{
		/// <summary>Points the data folder (PlayerPrefs, saved games) at a new temp dir and resets the engine.</summary>
		public static void Fresh()
		{
			Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "aldetor-test-" + Guid.NewGuid().ToString("N"));
			Engine.Reset();
		}

		public static int FreePort()
		{
			var l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		public static GameServer.Server StartServer(int _port, Action<GameServer.Server> _setup = null)
		{
			var server = new GameServer.Server(_port);
			_setup?.Invoke(server);
			server.Start();
			return server;
		}

		/// <summary>Steps frames until _done holds; fails after _seconds of real time.</summary>
		public static void Until(Func<bool> _done, string _what, double _seconds = 30)
		{
			var watch = Stopwatch.StartNew();
			while (!_done())
			{
				Assert.True(watch.Elapsed.TotalSeconds < _seconds, "timed out waiting for " + _what);
				Engine.Step(1f / 30f);
				Thread.Sleep(1);
			}
		}
	}
}
