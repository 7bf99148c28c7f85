/*
 * Drives the hangar scene against a test server: each test enters the hangar, optionally changing
 * the user first through Spend, FlySector or config edits, then presses buttons, touches or keys
 * and steps the engine until the shown lines or engine state match. One test swaps the shared ship
 * ability configs and puts them back afterwards.
 */
using System.Linq;
using aldetor;
using aldetor.server.command;
using UnityEngine;
using Xunit;
using static Aldetor.Tests.TestHost;

namespace Aldetor.Tests
{
	/// <summary>The Hangar scene: ship stats, spinning the ship, the bars, the fuel gate, the reward box, back, quit and resume.</summary>
	public class HangarTests : ServerTest
	{
		[Fact]
		public void StatsFollowBalancingAndServerLevelsWithBadgesAndMusic()
		{
			EnterHangar(port);
			Assert.True(Shows("HealthValue: 100") && Shows("FocusWeaponValue: 1000") && Shows("AreaWeaponValue: ---") && Shows("TechLevel: Tech level 4"));
			Assert.True(Shows("LevelBadge: upgrade possible"));

			// Raising the shield outside the UI must still reach the hangar: health goes from 100
			// to 125 and the tech level from 4 to 5.
			Send(new UpgradeTechCommand(LocalDataManager.Instance.GetUserId(), "falcon", ShipLevelType.Shield));
			Until(() => Shows("HealthValue: 125") && Shows("TechLevel: Tech level 5"), "the shield's next level");
			Until(() => Object.FindObjectOfType<MusicManager>().GetComponent<AudioSource>().clip?.name == "HangarMusic", "the hangar music");
		}

		[Fact]
		public void AnAbilityTheServerDoesNotListLeavesTheBadgesWorking()
		{
			// Declared before the try so the finally restores the shared list only once it was
			// read; other tests build their scenes from it.
			ConsumableAbilityConfig[] abilities = null;
			try
			{
				EnterHangar(port, user =>
				{
					Spend(user, 0, 7);
					abilities = Example.Configs.Ship.Abilities; // the example's scenes are built from these three
					var unknown = ScriptableObject.CreateInstance<ConsumableAbilityConfig>();
					unknown.id = "ability_unknown";
					Example.Configs.Ship.Abilities = abilities.Append(unknown).ToArray();
				});
				Until(() => Shows("Credits: 150") && !LoadingCanvas.Instance.IsFadeToBlack, "the hangar shown");
				Assert.True(Shows("LevelBadge: upgrade possible") && !Shows("AbilityBadge: upgrade possible"));
			}
			finally { if (abilities != null) Example.Configs.Ship.Abilities = abilities; }
		}

		/// <summary>Degrees between two angles.</summary>
		static float Apart(float _a, float _b) => System.Math.Abs(((_a - _b) % 360f + 540f) % 360f - 180f);

		[Fact]
		public void DragTurnsTheShipWhichSpinsAgainAfterRelease()
		{
			EnterHangar(port);
			var model = Object.FindObjectOfType<SelfRotating>().transform;
			// EventSystem picks the drag handler on a Began touch and begins the drag only on a
			// Moved one, so pressing alone turns nothing; while the finger is held, the angle must
			// not change.
			Input.SetTouch(new Vector2(300, 400));
			Engine.Step(Example.Host.Step);
			Engine.Step(Example.Host.Step);
			float held = model.rotation.eulerAngles.y;
			Engine.Step(Example.Host.Step);
			Assert.Equal(held, model.rotation.eulerAngles.y, 3);

			// Moving the finger 120 pixels right is expected to turn the ship by 30 degrees.
			Input.SetTouch(new Vector2(420, 400));
			Engine.Step(Example.Host.Step);
			Engine.Step(Example.Host.Step);
			// Apart folds the difference into 0 to 180 degrees: held 10 and angle 350 give (-340 %
			// 360 + 540) % 360 - 180 = 20, so a wrap past zero still counts as near.
			Assert.True(Apart(held - 30f, model.rotation.eulerAngles.y) < 0.1f, "turned by the drag");

			Input.ReleaseTouch();
			Until(() => Apart(held - 30f, model.rotation.eulerAngles.y) > 1f, "the ship to spin again");
		}

		[Fact]
		public void BarsShowWalletAndFuelTimerAndOpenScreens()
		{
			EnterHangar(port, user => Spend(user, 1));
			Until(() => Shows("Credits: 500"), "the credits");
			Assert.True(Shows("Fuel: 4/5"));
			// The timer may have ticked a second before the line is read, so 29 minutes also
			// passes.
			Assert.Contains(Example.Host.Show(), l => l.StartsWith("FuelTimer: 30:00") || l.StartsWith("FuelTimer: 29:"));

			Press("InventoryTab");
			Until(() => Shows("HealCount: Heal x3") && Shows("BombCount: Bomb x-") && Shows("[BuyItemButton]"), "the inventory's items and their counts");
			Press("MissionsTab");
			Until(() => Shows("[StartMissionButton]"), "the mission select screen");
			Press("ShopTab");
			Until(() => Shows("[WatchAdForCredits]") || Shows("AdTimerText: 00:00"), "the shop");
		}

		[Fact]
		public void FuelGateLetsThroughWithFuelElseBuysOrWatchesForIt()
		{
			EnterHangar(port, user => Spend(user, 5));
			Press("MissionButton");
			Press("BuyFuelButton");
			// Buying takes 50 of the 500 credits and refills to 5/5 before mission select opens.
			Until(() => Shows("[StartMissionButton]") && Shows("Fuel: 5/5") && Shows("Credits: 450"), "fuel bought");

			Spend(LocalDataManager.Instance.GetUserId(), 5);
			Press("BackButton");
			Press("MissionButton");
			Press("WatchAdButton");
			Until(() => Shows("[StartMissionButton]") && Shows("Fuel: 1/5"), "fuel for the ad");

			Press("BackButton");
			Press("MissionButton");
			Until(() => Shows("[StartMissionButton]"), "the mission select screen with fuel");
		}

		[Fact]
		public void FuelGateShortOfCreditsOffersTheShop()
		{
			EnterHangar(port, user => Spend(user, 5, 10));
			Press("MissionButton");
			Press("BackgroundCatcher");
			Until(() => !Shows("[BuyFuelButton]"), "the fuel overlay to close");

			Press("MissionButton");
			Press("BuyFuelButton");
			// The same purchase short of credits shows an overlay leading to the shop.
			Until(() => Shows("Text: You need 50 more credits."), "the not-enough-credits overlay");
			Press("GoToShopButton");
			Until(() => Shows("[Buy_credits_small]") && !Shows("[GoToShopButton]"), "the shop");
		}

		[Fact]
		public void RewardBoxAdGrantsCreditsShownFullScreen()
		{
			EnterHangar(port);
			Press("RewardBoxButton");
			Until(() => Shows("AdditionalCredits: + 100"), "the reward");
			Press("CollectButton");
			// The reward adds 100 to the 500 credits.
			Until(() => Shows("Credits: 600") && !Shows("[CollectButton]"), "the credits to rise");
			Assert.Contains(Example.Host.Show(), l => l.StartsWith("RewardTimer: 1"));
		}

		[Fact]
		public void BackClosesOverlaysAndScreensThenAtTheRootQuitEnds()
		{
			EnterHangar(port);
			Press("MissionButton");
			Until(() => Shows("[StartMissionButton]"), "the mission select screen");
			// Escape first closes the open screen; at the hangar root it opens the exit dialog,
			// where Stay closes it and Quit sets Application.quitRequested.
			Input.PressKey(KeyCode.Escape);
			Until(() => Shows("[MissionButton]"), "the hangar again");

			Input.PressKey(KeyCode.Escape);
			Press("StayButton");
			Until(() => !Shows("[QuitButton]"), "the exit dialog to close");
			Input.PressKey(KeyCode.Escape);
			Press("QuitButton");
			Until(() => Application.quitRequested, "the quit");
		}

		[Fact]
		public void OnlyAPauseOverTenMinutesSignsInAgain()
		{
			EnterHangar(port);
			// The pause counts in Time.realtimeSinceStartup; 599 seconds stays under ten minutes
			// and the hangar remains, while 601 goes over and the sign-in screen returns.
			Engine.Pause(599);
			Engine.Step(Example.Host.Step);
			Engine.Step(Example.Host.Step);
			Assert.True(Shows("[MissionButton]"));

			Engine.Pause(601);
			Until(() => Shows("Text: All Systems ready"), "signing in again");
		}
	}
}
