using System.Linq;
using aldetor;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static Aldetor.Tests.TestHost;

namespace Aldetor.Tests
{
	/// <summary>The end of a mission: the ship lost or the boss destroyed part by part and every group done,
	/// the quests, the report to the server, the level end screen and the hangar after it.</summary>
	public class MissionEndTests : ServerTest
	{
		/// <summary>
		/// The server's record for mission1 under key 0; null until the first report arrives, hence
		/// the Record?. checks.
		/// </summary>
		GameServer.CategoryRecord Record => server.GetUser(LocalDataManager.Instance.GetUserId()).Missions.TryGetValue("mission1", out var m) && m.TryGetValue(0, out var r) ? r : null;

		[Fact]
		public void RammingEnemiesLosesTheShipRunsThePlayerDeathGroupAndReportsAFailedMission()
		{
			EnterHangar(port);
			Fly();
			Until(() =>
			{
				// The nearest live enemy is picked again every frame, since targets die while the
				// ship closes in to ram them.
				var foe = Object.FindObjectsOfType<Enemy>().Where(e => !e.GetComponent<Destructible>().IsDestructed)
					.OrderBy(e => (e.transform.position - Ship.transform.position).sqrMagnitude).FirstOrDefault();
				if (foe != null) Steer(foe.transform.position, null);
				return Shows("TutorialTextLeft: Mayday! The Falcon is going down.");
			}, "the ship to be lost");
			Until(() => Shows("FailedText: Sector failed") && Shows("[LevelEndContinueButton]"), "the end screen");
			Assert.False(Shows("ClearedText: Sector cleared"));
			Assert.False(GameContext.Instance.ReadStateBool("LAST_MISSION_WON", true));
			Until(() => Record?.FailCount == 1, "the report");
			Assert.False(Record.Completed);
			var death = Record.Deaths.Single();
			var group = Object.FindObjectsOfType<CommandGroup>().Single(g => g.name == (string)death["commandGroup"]);
			Assert.Contains(group.GetComponentsInChildren<CommandStateMachine>(), m => m.name == (string)death["command"]);
			Assert.Contains((string)death["type"], new[] { "Collision", "Projectile" });
			// The death reports where along the path the ship was lost.
			Assert.InRange((float)death["distanceOnPath"], 50f, 1500f);
		}

		/// <summary>The trigger level's formation and boss carry no death context, unlike enemies of command groups: a ship they destroy
		/// (here a hit without one) still ends the mission and reports where it was lost.</summary>
		[Fact]
		public void AShipLostToAnEnemyWithoutDeathContextStillEndsTheMission()
		{
			EnterHangar(port);
			Fly();
			Until(() => Ship.FlownPathDistance > 50f, "the flight");
			// 1000 damage with no source destroys the ship, and the hit carries no death context.
			Ship.GetComponent<Destructible>().AddDamage(1000f, DamageType.Projectile, false, null);
			Until(() => Shows("FailedText: Sector failed") && Record?.FailCount == 1, "the end screen and the report");
			// The report still arrives, with an empty command group.
			Assert.True(string.IsNullOrEmpty((string)Record.Deaths.Single()["commandGroup"]));
		}

		/// <summary>A pilot with the credit doubler who has lost the mission once with the 60 % quest done flies it again and destroys the boss:
		/// its wings first, then the core they open.</summary>
		[Fact]
		public void WinningRunsThePlayerWonGroupWarpsOutAndTheEndScreenAndHangarShowWhatTheServerGave()
		{
			// The earlier lost run already finished the 60 % quest, so this win can complete it
			// again for points.
			EnterHangar(port, user => FlySector(user, 1, false, _lost => _lost.SetQuest(MissionQuestType.Enemies_60_percent)));
			UnityPurchasing.TestPaysPurchases = true;
			Press("CurrencyButton");
			Press("Buy_credit_doubler");
			Press("PurchasedOKButton");
			// 525 credits is the hangar balance after buying the doubler.
			Until(() => Shows("Credits: 525"), "the hangar with the doubler");

			Fly();
			void Destroy(string _part)
			{
				var part = Part(_part);
				Until(() => { Steer(part.transform.position); return part.IsDestructed; }, _part + " to explode");
			}
			Until(() => Part("Core") != null && Part("LeftWing").enabled, "the boss to attack", 60);
			Assert.True(Part("RightWing").enabled && !Part("Core").enabled, "only the wings fight");
			// Taken before the fight: after the core goes, the boss is found through this object,
			// not through Part.
			var boss = Part("Core").transform.parent.gameObject;
			Destroy("LeftWing");
			Assert.False(Part("Core").enabled);
			Destroy("RightWing");
			Until(() => Part("Core").enabled, "the core to open");
			Destroy("Core");
			Until(() => !boss.activeInHierarchy, "the boss to be gone");
			Assert.True(Object.FindObjectsOfType<CollectableItem>().Length > 0, "it drops stars");
			Until(() => Shows("TutorialTextLeft: Sector cleared. Warp drive charging."), "the PlayerWon group", 60);
			Until(() => Ship.GetComponent<Animation>().isPlaying, "the warp out");
			Until(() => Shows("ClearedText: Sector cleared") && Shows("[LevelEndContinueButton]"), "the end screen");

			var points = PointsManager.Instance;
			// Two credits per star, plus the 50 of the beacons quest; 12 stars give 74.
			int credits = 2 * points.Stars + 50;
			string damage = points.ReceivedDamage > 0f ? "DamageTaken: Damage taken" : "NoDamageTaken: No damage taken";
			// The "amage taken" suffix fits both labels, so the count checks that exactly one of
			// them is shown.
			Until(() => Shows("EarnedCredits: Credits " + credits) && Shows(damage) && Example.Host.Show().Count(l => l.EndsWith("amage taken")) == 1, "the end screen to count up");
			// The 60 % quest adds 100 points to the score. The enemy share is destroyed / 10 as a
			// floored percent; 7 gives 70.
			Assert.True(Shows("Score: Score " + (points.Points + 100)) && Shows("DestroyedBeacons: 0 of 0 beacons")
				&& Shows("DestroyedEnemies: " + Mathf.FloorToInt(points.DestroyedEnemies / 10f * 100) + " destroyed"));
			Assert.True(Shows("PointsRewardCount: Points +100") && Shows("CreditsRewardCount: Credits +50"), "the quests done: 60 % again for points, beacons for credits");
			Until(() => Record.WinCount == 1, "the report");
			// The recorded quests must lie within {0, 2}.
			Assert.Superset(new System.Collections.Generic.HashSet<int> { 0, 2 }, Record.Quests.ToHashSet());

			Press("LevelEndContinueButton");
			// The hangar adds the earned credits to the 525; 74 gives 599.
			Until(() => Shows("Credits: " + (525 + credits)) && Shows("Question: Do you like AldeTor?"), "the hangar with the rewards and the rating question");
			// Escape closes the rating question so the mission button can be reached.
			Input.PressKey(KeyCode.Escape);
			Press("MissionButton");
			Until(() => Shows("EASYQuest2Done: done"), "the quest shown done");
		}
	}
}
