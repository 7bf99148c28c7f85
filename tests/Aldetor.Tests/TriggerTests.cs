/*
 * Flies the third sector's scene and checks what each of its trigger boxes does: the ambush, the
 * formation, the tutorial pauses, the boss and the level end. FlyTriggerLevel wins sectors 1 and 2
 * during the hangar setup so that sector 3 is the one started, then flies with the finger at a
 * chosen x. FlyUntil wraps Until and taps through each tutorial pause, so a wait for something
 * further on is not stuck at a paused game.
 */
using System.Linq;
using aldetor;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Aldetor.Tests.TestHost;

namespace Aldetor.Tests
{
	/// <summary>The trigger level: the last sector's scene (sector 3), scripted with trigger volumes that the ship flies into.</summary>
	public class TriggerTests : ServerTest
	{
		/// <summary>
		/// Matches the exact instance name, such as "Fighter(Clone)", and keeps only enemies active
		/// in the hierarchy, so the array's Length counts the enemies currently in play.
		/// </summary>
		static Enemy[] Active(string _name) => Object.FindObjectsOfType<Enemy>().Where(e => e.name == _name && e.gameObject.activeInHierarchy).ToArray();

		/// <summary>
		/// Treats any time scale under 0.001 as paused, rather than testing for exactly zero.
		/// </summary>
		static bool Paused => TimeManager.TimeScale < 0.001f;

		/// <summary>Sectors 1 and 2 won, sector 3 (which the mission select picks as newly unlocked) started from the hangar, the first touch at screen x _x.</summary>
		void FlyTriggerLevel(float _x = 360f)
		{
			// The setup callback wins sector 1 and then sector 2 for the user before the flight
			// starts.
			EnterHangar(port, _user =>
			{
				MissionSelectTests.WinFirstSector(_user);
				FlySector(_user, 2, true);
			});
			Fly(_x);
		}

		/// <summary>Flies on (the finger at screen x _x) until _done, tapping through the tutorial pauses.</summary>
		static void FlyUntil(System.Func<bool> _done, string _what, float _x = 360f) => Until(() =>
		{
			// Taps at the same x as the finger so the steering is unchanged, then checks the
			// condition in the same round.
			if (Paused) Tap(_x);
			return _done();
		}, _what);

		[Fact]
		public void TheAmbushBoxShowsAndActivatesItsStateMachinesAfterItsDelay()
		{
			FlyTriggerLevel();
			// The ambush object is the first entry of the trigger's Config, and it must start
			// hidden.
			var ambush = Object.FindObjectOfType<ActivatableTrigger>().Config[0].obj;
			Assert.False(ambush.activeInHierarchy);
			FlyUntil(() => ambush.activeInHierarchy, "the ambush");
			Assert.InRange(Ship.transform.position.z, 101.5f, 102.5f); // in at 96.75 (the near side, less half the ship), then 0.5 s at 10/s
			// Only one fighter of each pair is active at first; the other two follow later, for
			// four in all.
			Assert.Equal(2, Active("Fighter(Clone)").Length);
			FlyUntil(() => Active("Fighter(Clone)").Length == 4, "the second fighter of each pair");
		}

		[Fact]
		public void TheFormationFliesItsPathsAlongWithTheShipAtTheLevelsEnemyLevelAndLeavesAtTheirEnd()
		{
			FlyTriggerLevel(650f);
			FlyUntil(() => Active("Raider(Clone)").Length > 0, "the formation's leader", 650f);
			var leader = Active("Raider(Clone)")[0];
			// The formation's leader appears between 55 and 56 ahead of the ship in z.
			Assert.InRange((leader.transform.position - Ship.ShipPosition).z, 55f, 56f);
			Assert.Equal(12.5f, leader.GetComponent<Destructible>().MaxHealth);
			FlyUntil(() => Active("Raider(Clone)").Length == 3, "its wings", 650f);
			FlyUntil(() => (leader.transform.position - Ship.ShipPosition).z < 0f, "the leader to pass the ship", 650f);
			// The leader passes within half a unit of x = 0, although the finger is held at x 650.
			Assert.InRange(leader.transform.position.x, -0.5f, 0.5f);
			FlyUntil(() => !leader.gameObject.activeInHierarchy, "the leader to go back to its pool", 650f);
			// The leader goes back to its pool at its path's end without being destroyed.
			Assert.False(leader.GetComponent<Destructible>().IsDestructed, "at the end of its path");
		}

		[Fact]
		public void TheTutorialBoxesMarkTheirEnemyAndPauseUntilTheNextTouch()
		{
			FlyTriggerLevel();
			var popup = Object.FindObjectOfType<TutorialPopup>();
			// Uses Until rather than FlyUntil, so this pause is not tapped away before the marked
			// target is checked.
			Until(() => Paused, "the ambush's tutorial pause");
			Assert.Equal("Fighter(Clone)", popup.Selector.Target.name);
			Assert.False(popup.Popup.activeInHierarchy);
			Tap();
			Until(() => TimeManager.TimeScale > 0.99f, "the game to go on");

			Until(() => Paused, "the formation's tutorial pause");
			Assert.Equal("Raider(Clone)", popup.Selector.Target.name);
			Until(() => Shows("TutorialTextLeft: The leader first: shoot it down!"), "the popup");
			Tap();
			Until(() => !popup.Popup.activeInHierarchy && TimeManager.TimeScale > 0.99f, "the popup to close and the game to go on");
		}

		[Fact]
		public void TheBossBoxBringsInTheBossAheadWhichFightsAndIsReleasedOnceDestroyed()
		{
			FlyTriggerLevel(650f);
			FlyUntil(() => Part("Core") != null, "the boss", 650f);
			// The boss root is the parent of its Core part, and it is placed at z 245.
			var boss = Part("Core").transform.parent.gameObject;
			Assert.Equal(new Vector3(0f, 0f, 245f), boss.transform.position);
			Until(() => Part("LeftWing").enabled && Part("RightWing").enabled, "the wings to fight");
			// 100 damage to each wing; the core only becomes enabled after both wings take it.
			foreach (var wing in new[] { "LeftWing", "RightWing" }) Part(wing).AddDamage(100f, DamageType.Projectile, false, DeathContext.PlayerContext);
			Until(() => Part("Core").enabled, "the core to open");
			Part("Core").AddDamage(200f, DamageType.Projectile, false, DeathContext.PlayerContext);
			Until(() => !boss.activeInHierarchy, "the boss to go back to its pool");
		}

		[Theory]
		[InlineData("NextLevelButton", "Mission1")]
		[InlineData("HangarButton", "Hangar")]
		public void TheLevelBoxWarpsTheShipOutAndTheFinishedScreenLoadsTheFirstSectorOrTheHangar(string _button, string _scene)
		{
			FlyTriggerLevel();
			FlyUntil(() => Shows("LevelFinishedTitle: Sector passed"), "the level finished screen");
			// A LensFlare under the ship shows it has warped out.
			Assert.True(Ship.GetComponentInChildren<LensFlare>() != null, "warped out");
			Assert.True(Paused);
			Press(_button);
			// Each InlineData pairs a finished-screen button with the scene it must load.
			Until(() => SceneManager.GetActiveScene().name == _scene, _scene);
		}
	}
}
