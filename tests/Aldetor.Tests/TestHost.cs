// Test helpers: a fresh data folder per test, the example started as a new process would, the game server stand-in on a free loopback port, and frame stepping.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using aldetor;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Aldetor.Tests
{
	public static class TestHost
	{
		/// <summary>
		/// Unity's Instantiate adds "(Clone)" to the name of the button built from the prefab.
		/// </summary>
		public const string ServerButton = "ServerButton(Clone)";

		/// <summary>Points the data folder (PlayerPrefs, saved games) at a new temp dir.</summary>
		public static void Fresh() => Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "aldetor-test-" + Guid.NewGuid().ToString("N"));

		/// <summary>Starts the example as a new process would: the game's singletons (static fields holding their own class) cleared, then
		/// Example.Host.Setup, which resets the engine and loads LoadingScene (or the legacy MainMenu). PlayerPrefs stay where Fresh put them.</summary>
		public static void Launch(int _port, bool _live = false, bool _mainMenu = false)
		{
			// Clears every static field typed as its own class, the singleton instances; readonly
			// and const fields can't be set and are skipped. Without this a second Launch would
			// find the previous run's instances.
			foreach (var t in typeof(aldetor.GameContext).Assembly.GetTypes())
				foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					if (f.FieldType == t && !f.IsInitOnly && !f.IsLiteral) f.SetValue(null, null);
			Example.Host.Setup(_port, _live, _mainMenu);
		}

		/// <summary>
		/// Matches whole lines only, not parts of a line.
		/// </summary>
		public static bool Shows(string _line) => Example.Host.Show().Contains(_line);

		/// <summary>Waits for the button ("NAME" or "PARENT/NAME") to show, lets its screen start (a frame, as a player can't tap sooner),
		/// and clicks it once it is interactable.</summary>
		public static void Press(string _button)
		{
			// Only the part after the last '/' is waited for, so "Shield/UpgradeButton" is
			// satisfied by any line "[UpgradeButton]".
			Until(() => Shows("[" + _button.Substring(_button.LastIndexOf('/') + 1) + "]"), _button);
			Engine.Step(Example.Host.Step);
			// Click is tried once a frame until it returns true, that is until the button has
			// taken the click.
			Until(() => Example.Host.Click(_button), "the button " + _button + " to take a click");
		}

		/// <summary>Picks the local server on the start screen and waits until the sync is done.</summary>
		public static void SignIn()
		{
			Press(ServerButton);
			Until(() => Shows("Text: All Systems ready") && Shows("[PlayButton]"), "All Systems ready");
		}

		/// <summary>Queues a command as the game does and steps frames until its reply has been handled.</summary>
		public static void Send(aldetor.server.IServerCommand _command)
		{
			bool done = false;
			// The callback runs once the reply is handled; a timeout names the command's URL.
			aldetor.server.ServerQueue.Instance.QueueCommand(_command, () => done = true);
			Until(() => done, _command.GetUrl());
		}

		/// <summary>Starts the example, signs in, marks the tutorial done (the command the tutorial mission sends) unless it is,
		/// runs _before (commands to the server), and presses Play, which loads the Hangar.</summary>
		public static void EnterHangar(int _port, Action<string> _before = null)
		{
			Launch(_port);
			SignIn();
			string user = aldetor.LocalDataManager.Instance.GetUserId();
			var done = new aldetor.server.command.SetTutorialStateCommand(user);
			done.SetData("Tutorial_Mission_Completed", "true");
			// Send waits for the reply, so the tutorial is marked done before Play, and Play loads
			// the Hangar instead of the tutorial.
			Send(done);
			// Runs after sign-in and before Play, so its server changes are loaded with the
			// hangar.
			_before?.Invoke(user);
			Press("PlayButton");
			Until(() => Shows("[MissionButton]"), "the hangar");
		}

		/// <summary>What a flight of sector _sector (1..3) sends: StartMissionCommand, then CompleteMissionCommand on EASY, won or lost, as _report fills it.</summary>
		public static void FlySector(string _user, int _sector, bool _won, Action<aldetor.server.command.CompleteMissionCommand> _report = null)
		{
			// _sector counts from 1, so sector 1 is Missions[0].
			var mission = Example.Configs.Missions[_sector - 1];
			var start = new aldetor.server.command.StartMissionCommand(_user);
			start.SetMission(mission);
			Send(start);
			// The difficulty is always EASY.
			var complete = new aldetor.server.command.CompleteMissionCommand(_user, mission.id, aldetor.balancing.MissionCategory.EASY, _won);
			_report?.Invoke(complete);
			Send(complete);
		}

		/// <summary>Spends fuel cells (each a start of sector 1) and credits (each a heal item bought).</summary>
		public static void Spend(string _user, int _batteries, int _healItems = 0)
		{
			// Each start of sector 1 uses a fuel cell; the mission is never completed.
			for (int i = 0; i < _batteries; i++)
			{
				var start = new aldetor.server.command.StartMissionCommand(_user);
				start.SetMission(Example.Configs.Missions[0]);
				Send(start);
			}
			for (int i = 0; i < _healItems; i++)
			{
				var buy = new aldetor.server.command.BuyAbilityCommand(_user);
				// Abilities[0] is the heal item bought here.
				buy.SetAbility(Example.Configs.Ship, Example.Configs.Ship.Abilities[0]);
				Send(buy);
			}
		}

		public static PlayerShip Ship => LevelManager.Instance.Player;

		public static Destructible Part(string _name) => UnityEngine.Object.FindObjectsOfType<Destructible>().FirstOrDefault(d => d.name == _name);

		public static void Step(int _frames)
		{
			for (int i = 0; i < _frames; i++) Engine.Step(Example.Host.Step);
		}

		/// <summary>From the hangar to a flying ship: Missions, Start, Continue on the loading screen, the first touch at screen x _x.</summary>
		public static void Fly(float _x = 360f)
		{
			Press("MissionButton");
			Press("StartMissionButton");
			Press("ContinueButton");
			// The touch stays held until ReleaseTouch.
			Input.SetTouch(new Vector2(_x, 300f));
		}

		/// <summary>Puts the finger where the camera sees the world point, near the bottom of the screen unless _y (null: at the point).</summary>
		public static void Steer(Vector3 _world, float? _y = 300f)
		{
			Vector3 p = Camera.main.WorldToScreenPoint(_world);
			Input.SetTouch(new Vector2(p.x, _y ?? p.y));
		}

		/// <summary>Lifts the finger and touches again at screen x _x, as a player closes a tutorial pause.</summary>
		public static void Tap(float _x = 360f)
		{
			Input.ReleaseTouch();
			// Two frames with the finger up and two with it down, so each change is seen on its
			// own.
			Step(2);
			Input.SetTouch(new Vector2(_x, 300f));
			Step(2);
		}

		public static int FreePort()
		{
			// Port 0 lets the system pick a free loopback port; the listener stops at once so the
			// game server can bind it.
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
			// _setup runs before Start, so settings such as MinClientVersion are in place for the
			// first request.
			server.Start();
			return server;
		}

		/// <summary>Steps frames until _done holds; fails after _seconds of real time.</summary>
		public static void Until(Func<bool> _done, string _what, double _seconds = 30)
		{
			var watch = Stopwatch.StartNew();
			while (!_done())
			{
				// The timeout message lists everything shown, to tell what the screen was stuck
				// on.
				Assert.True(watch.Elapsed.TotalSeconds < _seconds, "timed out waiting for " + _what + "; showing: " + string.Join(" | ", Example.Host.Show()));
				Engine.Step(Example.Host.Step);
				// Gives the server time of its own between frames.
				Thread.Sleep(1);
			}
		}
	}

	/// <summary>A test class with a fresh data folder, the game server stand-in on a port of its own and the printed lines captured; after
	/// each test the server stops, purchases go back to unpaid and the engine is reset.</summary>
	public abstract class ServerTest : IDisposable
	{
		/// <summary>
		/// A port per instance, so a server from one test never answers the next.
		/// </summary>
		protected readonly int port = TestHost.FreePort();
		protected readonly GameServer.Server server;
		protected readonly Output output = new Output();

		protected ServerTest()
		{
			TestHost.Fresh();
			// The server is up before any Launch in the test.
			server = TestHost.StartServer(port);
		}

		public void Dispose()
		{
			output.Dispose();
			// Resets the switch that ShopTests sets, so later tests buy unpaid again.
			UnityEngine.Purchasing.UnityPurchasing.TestPaysPurchases = false;
			server.Stop();
			Engine.Reset();
		}
	}
}
