/*
 * Follows a new pilot from the first Play through the tutorial's lessons, the ambush and the
 * rescue story into the hangar. It then checks the user record on the server: the tutorial flag,
 * the three client events in order, no missions, and full batteries. A second launch against the
 * same server checks that Play now goes straight to the hangar.
 */
using System.Linq;
using aldetor;
using UnityEngine;
using Xunit;
using static Aldetor.Tests.TestHost;

namespace Aldetor.Tests
{
	/// <summary>The tutorial mission: a new pilot's first Play, its lessons, the ambush, the rescue story, and
	/// the state that sends the next start's Play straight to the hangar.</summary>
	public class TutorialTests : ServerTest
	{
		[Fact]
		public void NewPilotFliesTheTutorialIntoTheHangarAndTheNextStartSkipsIt()
		{
			Launch(port);
			SignIn();
			// Reads the server's record for the signed-in user, so the test can later check what
			// the client reported.
			var user = server.GetUser(LocalDataManager.Instance.GetUserId());
			Press("PlayButton");
			Until(() => LevelManager.Instance != null && LevelManager.Instance.IsTutorialMission, "the tutorial");
			Input.SetTouch(new Vector2(360f, 300f));
			// The first lesson must hold the game at a time scale of exactly 0.
			Until(() => Shows("TutorialTextLeft: Welcome, pilot! Your Falcon flies where your finger is. Touch the screen to go on.") && TimeManager.TimeScale == 0f, "the paused first lesson");
			Tap();
			Until(() => Shows("TutorialTextLeft: Now lift your finger."), "the second lesson");
			Input.ReleaseTouch();
			// Lifting the finger lowers the time scale to TacticSpeed, compared within 0.001.
			Until(() => Shows("TutorialTextLeft: Without your finger time runs slow: pick an ability, then touch the screen to fly on.")
				&& System.Math.Abs(TimeManager.TimeScale - TimeManager.TacticSpeed) < 0.001f, "slow motion");
			Tap();
			Until(() => Shows("Marker: selected") && Shows("TutorialTextRight: A dreadnought! Our weapons are jammed!"), "the ambush");
			var ship = Ship.transform;
			// Records the ship's x before the finger moves to x 100, so the test can check that
			// the ship did not follow it.
			float x = ship.position.x;
			Input.SetTouch(new Vector2(100f, 300f));
			Until(() => Shows("RescueStory1Text: The Falcon was shot down, but a rescue team pulled you out of the wreck."), "the rescue story");
			// Compares to one decimal place.
			Assert.Equal(x, ship.position.x, 1);
			Press("BackgroundCatcher");
			Until(() => Shows("RescueStory2Text: Upgrade your ship in the hangar, pilot, and pay them back."), "the next page");
			Press("BackgroundCatcher");
			Until(() => Shows("[MissionButton]"), "the hangar");
			Assert.Equal("true", user.Tutorial["Tutorial_Mission_Completed"]);
			// The events' contexts must arrive in exactly this order.
			Assert.Equal(new[] { "started", "ambush", "completed" }, user.ClientEvents.Select(e => (string)e["data"]["context"]));
			Assert.True(user.Missions.Count == 0 && user.Batteries == GameServer.Catalog.MaxBatteries, "the tutorial reports no mission");

			// Relaunches against the same port, so the server's saved tutorial state decides where
			// Play leads.
			Launch(port);
			SignIn();
			Press("PlayButton");
			Until(() => Shows("[MissionButton]"), "the hangar");
		}
	}
}
