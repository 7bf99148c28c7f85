/*
 * Tests the start sequence from launch to Play, and its error screens. Unlike ServerTest, the
 * constructor only makes a fresh data folder, so each test starts its own server; one test starts
 * it late to test retries. Dispose copes with a test that never started a server. PlayLoads
 * replaces the Tutorial and Hangar scene loaders with ones that only record the name, so Play's
 * choice can be checked.
 */
using aldetor;
using aldetor.server;
using aldetor.server.command;
using aldetor.ui;
using UnityEngine;
using Xunit;
using static Aldetor.Tests.TestHost;

namespace Aldetor.Tests
{
	/// <summary>The start: server selection, version check, register or login, sync, Play; and its error paths.</summary>
	public class StartupTests : System.IDisposable
	{
		readonly int port = FreePort();
		GameServer.Server server;

		public StartupTests() => Fresh();

		public void Dispose()
		{
			server?.Stop();
			Engine.Reset();
		}

		string PlayLoads()
		{
			string loaded = null;
			Engine.Scenes["Tutorial"] = () => loaded = "Tutorial";
			Engine.Scenes["Hangar"] = () => loaded = "Hangar";
			Press("PlayButton");
			Until(() => loaded != null, "the scene Play loads");
			return loaded;
		}

		[Fact]
		public void FirstRunRegistersLaterRunsLogInAndPlayLoadsTutorialThenHangar()
		{
			server = StartServer(port);
			Launch(port);
			SignIn();
			string user = PlayerPrefs.GetString("user_Local");
			Assert.NotEqual("", user);
			// The first sign-in registers a user whose id is stored under user_Local, and Play
			// leads to the tutorial.
			Assert.Equal("Tutorial", PlayLoads());

			var done = new SetTutorialStateCommand(user);
			done.SetData("Tutorial_Mission_Completed", "true");
			Launch(port);
			SignIn();
			ServerQueue.Instance.QueueCommand(done);
			Until(() => TutorialStateManager.Instance.GetBool("Tutorial_Mission_Completed"), "the tutorial state");
			Assert.Equal(user, PlayerPrefs.GetString("user_Local"));
			// The second run keeps the same stored id, and with the tutorial marked done Play
			// leads to the hangar.
			Assert.Equal("Hangar", PlayLoads());
		}

		[Fact]
		public void LiveBuildSignsInToItsLiveServerWithoutSelection()
		{
			server = StartServer(port);
			// The live flag skips the server selection entirely.
			Launch(port, true);
			Until(() => Shows("Text: All Systems ready"), "All Systems ready");
			Assert.False(Shows("[" + ServerButton + "]"));
		}

		[Fact]
		public void WrongPasswordShowsAuthenticationError()
		{
			server = StartServer(port);
			PlayerPrefs.SetString("user_Local", "nobody");
			// Stored credentials for an unknown user make the login fail.
			PlayerPrefs.SetString("pass_Local", "wrong");
			Launch(port);
			Press(ServerButton);
			Until(() => Object.FindObjectOfType<ClientAuthenticationErrorOverlay>() != null, "the authentication overlay");
			Assert.False(Shows("[PlayButton]"));
		}

		[Fact]
		public void ServerWantingNewerClientShowsClientNotSupported()
		{
			// A MinClientVersion of 2 makes the server reject this client.
			server = StartServer(port, s => s.MinClientVersion = 2);
			Launch(port);
			Press(ServerButton);
			Until(() => Shows("[UpdateButton]"), "the client-not-supported overlay");
			Assert.False(Shows("[PlayButton]"));
		}

		[Fact]
		public void ServerDownRetriesWithPopupUntilItAnswers()
		{
			Launch(port);
			Press(ServerButton);
			// There is no server yet, so the client keeps retrying behind the popup until one
			// starts on the same port.
			Until(() => Object.FindObjectOfType<UnstableConnectionPopup>() != null, "the connection popup");

			server = StartServer(port);
			Until(() => Object.FindObjectOfType<UnstableConnectionPopup>() == null, "the popup to hide");
			Until(() => Shows("Text: All Systems ready"), "All Systems ready");
		}

		[Fact]
		public void NonRecoverableErrorShowsErrorPopupAndRestartSignsInAgain()
		{
			server = StartServer(port);
			Launch(port);
			SignIn();
			var start = new StartMissionCommand(LocalDataManager.Instance.GetUserId());
			start.SetMission(Example.Configs.Tutorial);
			// Queuing a tutorial StartMissionCommand straight after sign-in leads to the error
			// popup, whose Restart signs in again without the server choice.
			ServerQueue.Instance.QueueCommand(start);
			Press("RestartButton");
			Until(() => Shows("[PlayButton]") && !Shows("[RestartButton]"), "signing in again");
			Assert.False(Shows("[" + ServerButton + "]"));
		}

		[Fact]
		public void DeleteWipesLocalData()
		{
			PlayerPrefs.SetString("user_Local", "someone");
			Launch(port);
			Press("DeleteButton");
			// Delete removes the stored user id.
			Assert.False(PlayerPrefs.HasKey("user_Local"));
		}
	}
}
