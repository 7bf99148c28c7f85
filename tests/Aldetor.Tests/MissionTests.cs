/*
 * Plays a mission through the game's own UI and touch input. Each test enters the hangar against
 * its own server, presses the mission buttons in order, then steps frames and waits on HUD lines,
 * scene objects and manager singletons. Press waits for each button to show and take a click, so a
 * test depends on the order of its presses. Count and Bullets search the scene again on every
 * call, so each check sees the current frame. Lift supplies the finger rhythm that must come
 * between two ability presses.
 */
using System.Linq;
using aldetor;
using aldetor.server.command;
using aldetor.ui;
using UnityEngine;
using Xunit;
using static Aldetor.Tests.TestHost;

namespace Aldetor.Tests
{
	/// <summary>A mission from the hangar: start, flight, waves, weapons, kills, abilities, HUD and pause.</summary>
	public class MissionTests : ServerTest
	{
		/// <summary>
		/// Searches the scene anew on every call and counts the objects of type T that the
		/// predicate accepts; a predicate of d =&gt; true counts all objects of that type.
		/// </summary>
		static int Count<T>(System.Func<T, bool> _which) where T : Object => Object.FindObjectsOfType<T>().Count(_which);

		/// <summary>
		/// Counts projectiles on the given physics layer. Going by their wait messages, the tests
		/// read layer 10 as the ship's shots and layer 11 as the enemies' shots.
		/// </summary>
		static int Bullets(int _layer) => Count<Projectile>(p => p.gameObject.layer == _layer);

		[Fact]
		public void ContinueThenTheFirstTouchStartsTheIdlingShipAndSpendsFuel()
		{
			EnterHangar(port);
			Press("MissionButton");
			Press("StartMissionButton");
			Press("ContinueButton");
			// The idle check below starts only after Continue has gone, so its 30 frames are
			// flight frames.
			Until(() => !Shows("[ContinueButton]"), "the loading screen to fade");
			float x = Ship.transform.position.x;
			Step(30);
			// Before any touch, the ship moves sideways while FlownPathDistance stays 0 and no
			// layer-10 shot exists, so it idles instead of following the path.
			Assert.True(Ship.FlownPathDistance == 0f && Ship.transform.position.x != x && Bullets(10) == 0, "idles");
			// Fuel is still at the catalog maximum because nothing has been spent before the first
			// touch.
			Assert.Equal(GameServer.Catalog.MaxBatteries, WalletManager.Instance.BatteryCount);

			Input.SetTouch(new Vector2(360f, 300f));
			// After the first touch, the battery count must reach exactly 4.
			Until(() => WalletManager.Instance.BatteryCount == 4, "the fuel to be spent");
			Until(() => Bullets(10) > 0, "the ship's weapons to fire");
			// By the time the weapons fire, the ship must have covered more than 20 units of its
			// path.
			Assert.True(Ship.FlownPathDistance > 20f);
		}

		[Fact]
		public void TheShipFollowsThePathAndTheTurretsStartWhereItReachesThem()
		{
			EnterHangar(port);
			Fly();
			var manager = LevelManager.Instance;
			new GameObject("LevelManager").AddComponent<LevelManager>(); // a duplicate, which destroys itself
			Step(2);
			// The two frames give the duplicate time to run its startup, so that the first
			// LevelManager can be seen to remain the instance.
			Assert.Same(manager, LevelManager.Instance);
			Until(() => Count<Enemy>(e => e.name == "Turret(Clone)") == 2, "the turrets");
			// The turrets appear when the flown path distance is between 200 and 202, which ties
			// spawning to distance travelled.
			Assert.InRange(Ship.FlownPathDistance, 200f, 202f);
			Assert.True(Object.FindObjectsOfType<Enemy>().Where(e => e.name == "Turret(Clone)").All(e => GameUtil.IsInVisiblilityRectangle(Camera.main, e.transform.position)));
			// The camera sits 25 units ahead of the ship in z, compared to one decimal place.
			Assert.Equal(Ship.ShipPosition.z + 25f, Camera.main.transform.position.z, 1);
		}
		[Fact]
		public void TouchesSteerInFreeAndFollowModeAndLiftingTheFingerSlowsTimeForTactics()
		{
			EnterHangar(port);
			Fly();
			int clicks = 0;
			// Clicked is raised only for short taps, so counting its calls tells a tap from a held
			// touch.
			Object.FindObjectOfType<TouchController>().Clicked += _ => clicks++;
			Step(45);
			Input.SetTouch(new Vector2(100f, 300f));
			Step(30);
			// In the default free mode, a touch at x=100 (left of the starting 360) pulls the ship
			// past x=-10 within 30 frames.
			Assert.True(Ship.transform.position.x < -10f, "the ship goes where the finger is");

			Input.ReleaseTouch();
			Step(15);
			// Lifting the finger drops the time scale to TacticSpeed within 15 frames and makes
			// the ability buttons usable.
			Assert.Equal(TimeManager.TacticSpeed, TimeManager.TimeScale, 2);
			Assert.True(Object.FindObjectOfType<AbilityGroup>().ButtonGroup.interactable);
			Assert.Equal(0, clicks); // a long press is no click, a short one is
			Input.SetTouch(new Vector2(100f, 300f));
			// A touch held for only two frames, then released, must count as exactly one click.
			Step(2);
			Input.ReleaseTouch();
			Step(15);
			Assert.Equal(1, clicks);
			float x = Ship.transform.position.x;

			// Escape opens the pause menu, where FollowControl switches the steering mode before
			// Continue resumes.
			Input.PressKey(KeyCode.Escape);
			Press("FollowControl");
			Press("ContinueButton");
			Input.SetTouch(new Vector2(360f, 300f));
			Step(15);
			Assert.Equal(1f, TimeManager.TimeScale, 2);
			// In follow mode a new touch restores full speed without moving the ship to the
			// finger; the ship stays within 1.5 units of where it was.
			Assert.InRange(Ship.transform.position.x, x - 1.5f, x + 1.5f);
			x = Ship.transform.position.x;
			Input.SetTouch(new Vector2(460f, 300f));
			Step(30);
			// Moving the finger 100 pixels to the right then shifts the ship by 5 to 12 units over
			// 30 frames.
			Assert.InRange(Ship.transform.position.x - x, 5f, 12f);
		}

		/// <summary>After an ability the game ignores the next lift of the finger (the tap on the button); a second tap and lift enter tactic mode.</summary>
		static void Lift()
		{
			// Each cycle holds the touch for three frames, which is short enough to be a tap, then
			// lifts it for three frames so that each release registers on its own.
			for (int i = 0; i < 2; i++)
			{
				Input.SetTouch(new Vector2(360f, 300f));
				Step(3);
				Input.ReleaseTouch();
				Step(3);
			}
			// The extra frames let tactic mode set in before the caller presses the next ability
			// button.
			Step(10);
		}

		/// <summary>
		/// Matches only the ending " of N" of a "WaveResult: " HUD line, so any count before it
		/// passes.
		/// </summary>
		static bool WaveResult(int _of) => Example.Host.Show().Any(l => l.StartsWith("WaveResult: ") && l.EndsWith(" of " + _of));

		[Fact]
		public void WavesSpawnFlyFireAndCompleteThenTheNextWaveFollows()
		{
			EnterHangar(port);
			Fly();
			// The first wave is exactly three Fighter(Clone) enemies, each with a MaxHealth of 10.
			Until(() => Count<Enemy>(e => e.name == "Fighter(Clone)") == 3, "the scouts");
			var scout = Object.FindObjectOfType<Enemy>().transform;
			Assert.Equal(10f, scout.GetComponent<Destructible>().MaxHealth);
			// The position is stored before the scout fires, so the test can show that the scout
			// moves while attacking.
			Vector3 at = scout.position;
			Until(() => Bullets(11) > 0, "the scouts to fire");
			Assert.NotEqual(at, scout.position);
			Until(() => WaveResult(3), "the scouts' wave result");
			// The next wave uses the same object name, so after the first result the test only
			// checks that the count is above zero.
			Until(() => Count<Enemy>(e => e.name == "Fighter(Clone)") > 0, "the fighters");
			Until(() => WaveResult(4), "the fighters' wave result");
		}

		[Fact]
		public void WeaponsHitThroughTriggersShieldAndHealthFallAndEnemiesExplode()
		{
			EnterHangar(port);
			Fly();
			var hull = Ship.GetComponent<Destructible>();
			Until(() => hull.CurrentShield < hull.MaxShield, "an enemy hit on the ship's shield");
			Input.ReleaseTouch();
			// After one hit, the HUD shield line must begin with "Shield 9", a percentage starting
			// with 9.
			Until(() => Example.Host.Show().Any(l => l.StartsWith("Shield: Shield 9")), "the HUD to show it");
			Input.SetTouch(new Vector2(360f, 300f));
			Until(() => Count<Enemy>(e => e.name == "Turret(Clone)") == 2, "the turrets");
			var turret = Object.FindObjectsOfType<Enemy>().First(e => e.name == "Turret(Clone)").GetComponent<Destructible>();
			// Steer is called again on every frame because the turret's screen position changes as
			// the ship flies; the wait ends at the first damage.
			Until(() => { Steer(turret.transform.position); return turret.CurrentHealth < turret.MaxHealth; }, "a hit on the turret");
			Step(1);
			// One frame after the hit, at least one enemy health bar must be narrower than 100.
			Assert.Contains(Object.FindObjectsOfType<EnemyHealthBar>(), b => b.Bar.sizeDelta.x < 100f);
			Until(() => { Steer(turret.transform.position); return turret.IsDestructed; }, "the turret to explode");
			Assert.NotNull(turret.GetComponentInChildren<OneTimeExplosion>());
			// The exploded turret keeps its object: it gets a OneTimeExplosion child and is later
			// deactivated.
			Until(() => !turret.gameObject.activeInHierarchy, "the wreck to be released");
		}

		[Fact]
		public void KillsScorePointsDropStarsAndTheWaveComboAndThePowerupIsPickedUp()
		{
			EnterHangar(port);
			Fly();
			Until(() => WaveResult(3), "the scouts' wave result");
			// Clearing the scouts' wave gives exactly 300 points.
			Assert.Equal(300, PointsManager.Instance.Points);
			Until(() => Shows("Multiplier: x2") && PointsManager.Instance.Stars > 0, "the combo and the stars");
			Until(() => Shows("PowerupMark: power-up"), "the power-up carrier");
			Until(() => Count<DecReloadTime>(d => true) > 0, "the power-up");
			var powerup = Object.FindObjectOfType<DecReloadTime>().transform;
			// With a null _y, Steer puts the finger on the power-up's own screen point rather than
			// near the bottom of the screen, and it follows the power-up until WeaponState reaches
			// 1.
			Until(() => { Steer(powerup.position, null); return PointsManager.Instance.WeaponState == 1; }, "the power-up to be picked up");
		}

		[Fact]
		public void ConsumablesFromTheHudHealBombAndShiftTimeAndTheirCountsFall()
		{
			EnterHangar(port, user =>
			{
				Send(new CheatCurrencyCommand(user, 3000));
				var ship = Example.Configs.Ship;
				// For each ability after the first, the setup unlocks it, fast-forwards it and
				// buys one item, using the 3000 cheat credits.
				foreach (var ability in ship.Abilities.Skip(1))
				{
					var unlock = new UpgradeAbilityCommand(user);
					unlock.SetAbility(ship, ability);
					Send(unlock);
					var fastForward = new FastForwardAbilityCommand(user);
					fastForward.SetAbility(ship, ability);
					Send(fastForward);
					var buy = new BuyAbilityCommand(user);
					buy.SetAbility(ship, ability);
					Send(buy);
				}
			});
			Fly();
			Until(() => Count<Enemy>(e => e.name == "Fighter(Clone)") == 3, "the scouts");
			Input.ReleaseTouch();
			// 60 projectile damage lowers the shield, giving the heal something to restore;
			// afterwards the shield must be above 90%.
			Ship.GetComponent<Destructible>().AddDamage(60f, DamageType.Projectile, false, null);
			Press("HealButton(Clone)");
			Until(() => Shows("HealCount: 2"), "the heal to be used");
			Assert.True(Ship.ShieldPercent > 0.9f);

			Lift();
			Press("BombButton(Clone)");
			// The bomb's count shows "-" once it is used, and every scout must be destroyed.
			Until(() => Shows("BombCount: -") && Count<Enemy>(e => e.name == "Fighter(Clone)" && !e.GetComponent<Destructible>().IsDestructed) == 0, "the bomb to wipe out the scouts");

			Lift();
			Press("TimeShiftButton(Clone)");
			// Time shift lowers TimeScale below 0.6 while UnconstrainedTimeScale stays at 1.
			Until(() => Shows("TimeShiftLabel: Time shift") && TimeManager.TimeScale < 0.6f && TimeManager.UnconstrainedTimeScale == 1f, "time shift");
			Input.SetTouch(new Vector2(360f, 300f));
			Step(2);
			Assert.Equal(1f, TimeManager.UnconstrainedTimeScale, 3);
			Until(() => !Shows("TimeShiftLabel: Time shift") && TimeManager.TimeScale == 1f, "the time shift to end");
			// Once the shift has run out, the time-shift count shows "-".
			Assert.True(Shows("TimeShiftCount: -"));
		}

		[Fact]
		public void AnUnlockedConsumableWithoutItemsHasItsButtonDisabledFromTheStart()
		{
			EnterHangar(port, user =>
			{
				var unlock = new UpgradeAbilityCommand(user);
				unlock.SetAbility(Example.Configs.Ship, Example.Configs.Ship.Abilities[1]);
				// Only the unlock is sent for Abilities[1]; nothing is bought, so the bomb has no
				// items.
				Send(unlock);
			});
			Fly();
			Until(() => Shows("BombCount: -"), "the bomb's button");
			Step(2);
			// Two frames after the count label shows "-", the bomb button must not be
			// interactable.
			Assert.False(Object.FindObjectsOfType<UnityEngine.UI.Button>().Single(b => b.name == "BombButton(Clone)").interactable);
		}

		[Fact]
		public void HudShowsShieldAndPointsBackPausesContinueResumesAndAbortReturnsToTheHangar()
		{
			EnterHangar(port);
			Fly();
			Step(30);
			Assert.True(Shows("Shield: Shield 100%") && Shows("Points: 0") && Shows("Stars: 0"));
			Input.PressKey(KeyCode.Escape);
			Until(() => Shows("PauseTitle: Paused") && Shows("FreeControlOn: checked"), "the pause menu");
			// Pausing sets the time scale to exactly 0; after Continue it only has to rise above
			// 0.09.
			Assert.Equal(0f, TimeManager.TimeScale);
			Press("ContinueButton");
			Until(() => !Shows("PauseTitle: Paused") && TimeManager.TimeScale > 0.09f, "the game to go on");

			Input.ReleaseTouch();
			Step(15);
			// This second pause comes from the on-screen button after the finger is lifted, not
			// from Escape.
			Press("PauseButton");
			Press("AbortButton");
			Press("CancelAbortButton");
			Until(() => !Shows("AbortQuestion: Abort the mission?"), "the question to close");
			Press("AbortButton");
			// Cancel closes the abort question and keeps the mission running; a second Abort
			// followed by Confirm returns to the hangar.
			Press("ConfirmAbortButton");
			Until(() => Shows("[MissionButton]"), "the hangar");
		}
		[Fact]
		public void EnergyAbilitiesInTheThreeSlotsLaunchMissilesDronesAndAShieldForEnergy()
		{
			EnterHangar(port);
			Fly();
			Until(() => Count<Enemy>(e => e.name == "Fighter(Clone)") == 3, "the scouts");
			Assert.True(Shows("[DronesButton(Clone)]") && Shows("DronesEnergy: 30") && Shows("[MissilesButton(Clone)]") && Shows("[ShieldButton(Clone)]"));
			Input.ReleaseTouch();
			Step(15);
			var energy = Ship.EnergyGenerator;
			Assert.True(Shows("Energy: 100 / 100"));

			Press("MissilesButton(Clone)");
			// Missiles take energy from 100 to between 80 and 81 at once, even before any missile
			// exists.
			Assert.InRange(energy.Energy, 80f, 81f);
			Until(() => Count<MissileProjectile>(m => true) > 0, "the missiles");
			Lift();
			Press("DronesButton(Clone)");
			Until(() => Count<Drone>(d => true) == 2, "the drones");
			Lift();
			Press("ShieldButton(Clone)");
			Assert.NotNull(Ship.AttachedShield);
			// After the drones and the shield, less than 40 energy must remain.
			Assert.True(energy.Energy < 40f, "each ability costs its energy");
		}
	}
}
