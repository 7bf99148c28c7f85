/*
 * Drives the hangar's level and ability screens through upgrades, timed upgrades with
 * fast-forward, item purchases and the not-enough-credits overlay. Each test sets credits on the
 * server before entering the hangar, through Cheat or Spend. Later waits check the shown balance
 * after each purchase, so each step's cost can be read from the difference. Line reads the lines
 * that Example.Host.Show produces to match one tech entry.
 */
using System.Linq;
using aldetor;
using aldetor.server.command;
using aldetor.ui.shiplevel;
using UnityEngine;
using Xunit;
using static Aldetor.Tests.TestHost;

namespace Aldetor.Tests
{
	/// <summary>Tech upgrades, abilities and the not-enough-credits overlay, from the hangar.</summary>
	public class UpgradeTests : ServerTest
	{
		/// <summary>
		/// Sends a CheatCurrencyCommand to the server for the user with the given amount.
		/// </summary>
		static void Cheat(string _user, int _credits) => Send(new CheatCurrencyCommand(_user, _credits));

		/// <summary>A tech line as `show` lists it: "Name: _name", the level page, "Points: _points", then _state (the cost or "maxed")
		/// after its button.</summary>
		static bool Line(string _name, string _points, string _state)
		{
			var lines = Example.Host.Show();
			int i = lines.IndexOf("Name: " + _name);
			// Finds the name line at index i and expects the points line at i + 2 and the state
			// within i + 3 to i + 4. For example, a name at index 10 needs "Points" at 12 and the
			// cost at 13 or 14. A missing name gives -1 and returns false.
			return i >= 0 && lines[i + 2] == "Points: " + _points && lines.Skip(i + 3).Take(2).Contains(_state);
		}

		[Fact]
		public void LevelScreenShowsEachTechLineAndWhatItDoes()
		{
			EnterHangar(port);
			Press("LevelButton");
			Until(() => Line("Shield", "#.........", "Cost: 100") && Line("Area Weapon", "..........", "Cost: 500") && Shows("TechLevel: Tech level 4"), "the tech lines");

			Press("Magnet/ShipLevelEntry(Clone)");
			Until(() => Shows("Info: The magnet pulls in credits and pick-ups. Each level widens its reach."), "the magnet's description");
			Press("Energy/ShipLevelEntry(Clone)");
			Until(() => Shows("Info: Energy powers the <b>weapons and <i>abilities</i></b>. Each level adds 20 energy and faster recharge."), "the energy's rich text");
		}

		[Fact]
		public void UpgradeWaitsThenFastForwardFinishesItUpToMaxed()
		{
			EnterHangar(port, user => Cheat(user, 1100));
			Press("LevelTab");
			Press("Shield/UpgradeButton");
			// Level 2 costs 100 and completes at once, leaving 1500.
			Until(() => Line("Shield", "##........", "Cost: 200") && Shows("Credits: 1500"), "level 2 at once");
			Press("Shield/UpgradeButton");
			// Level 3 costs 200 (1500 to 1300) and runs on a timer of about a minute.
			Until(() => Shows("Credits: 1300") && Shows("[FastForwardButton]"), "the upgrade to level 3 to run");
			Assert.Contains(Example.Host.Show(), l => l.StartsWith("UpgradeTimer: 00:5") || l == "UpgradeTimer: 01:00");
			// The new point blinks, so either points string may be shown.
			Assert.True(Line("Shield", "###.......", "Cost: 1") || Line("Shield", "##........", "Cost: 1"), "the third point blinks, fast-forward costs 1");

			Press("Shield/FastForwardButton");
			// Fast-forward here costs 1, giving 1299.
			Until(() => Line("Shield", "###.......", "Cost: 400") && Shows("Credits: 1299"), "level 3");
			Press("Shield/UpgradeButton");
			Press("Shield/FastForwardButton");
			// Pays 1299 − 400 = 899, and 894 leaves 5 for the fast-forward.
			Until(() => Line("Shield", "####......", "Cost: 800") && Shows("Credits: 894"), "level 4");
			Press("Shield/UpgradeButton");
			Press("Shield/FastForwardButton");
			// Pays 894 − 800 = 94, then 15 for the fast-forward, giving 79. The four shield levels
			// gained raise the tech level from 4 to 8.
			Until(() => Line("Shield", "#####.....", "MaxedLabel: maxed") && Shows("Credits: 79") && Shows("TechLevel: Tech level 8"), "maxed");
		}

		[Fact]
		public void AbilitiesUnlockUpgradeFastForwardAndBuyItems()
		{
			EnterHangar(port, user => Cheat(user, 500));
			Press("AbilityButton");
			Until(() => Shows("HealCount: Heal x3") && Shows("BombCount: Bomb x-") && Shows("AbilityDescription: Blasts the enemies around the ship."), "the abilities");
			// The heal count must be shown exactly once.
			Assert.Single(Example.Host.Show(), "HealCount: Heal x3");

			Press("Bomb/UpgradeButton");
			Until(() => Shows("ItemCost: 75") && Shows("Credits: 700"), "the bomb unlocked");
			Press("Bomb/BuyItemButton");
			// Buys a bomb for 75, taking 700 to 625.
			Until(() => Shows("BombCount: Bomb x1") && Shows("Credits: 625"), "a bomb bought");
			Press("Heal/UpgradeButton");
			// The heal upgrade costs 200, taking 625 to 425, and the fast-forward costs 1 more.
			Until(() => Shows("Credits: 425") && Shows("[FastForwardButton]"), "the heal upgrade to run");
			Press("Heal/FastForwardButton");
			Until(() => Shows("Credits: 424") && Shows("Points: ##........") && !Shows("[FastForwardButton]"), "the heal at level 2");
			Assert.Single(Example.Host.Show(), "BombCount: Bomb x1");
		}

		[Fact]
		public void ShortOfCreditsUpgradesAndItemsShowTheOverlayWhichCloses()
		{
			EnterHangar(port, user => Spend(user, 0, 10));
			Press("LevelButton");
			ShipLevelScreen screen = null;
			Until(() => (screen = Object.FindObjectOfType<ShipLevelScreen>()) != null, "the level screen");
			screen.NotEnoughCreditsOverlay.FadeTime = 0f; // the overlay then shows at once
			Press("SecondaryWeapon/UpgradeButton");
			Until(() => Shows("Text: You need 1000 more credits."), "the overlay");
			// One step after the overlay appears, its popup is already at full scale.
			Step(1);
			Assert.Equal(1f, Object.FindObjectOfType<NotEnoughCreditsOverlay>().PopupTransform.localScale.x);
			Press("CloseButton");
			Until(() => !Shows("[GoToShopButton]"), "the overlay to close");

			Press("BackButton");
			Press("MissionButton");
			Press("AbilityScreenButton");
			Press("Heal/BuyItemButton");
			// Buying a heal item with too few credits shows the same overlay from the ability
			// screen.
			Until(() => Shows("Text: You need 50 more credits."), "the overlay");
		}
	}
}
