/*
 * Exercises the main menu without a server: the constructor starts a fresh game on its main menu
 * scene, keeps the real Mission1 loader and swaps the three mission loaders for recorders. A test
 * then presses through ship, weapon, level and powerup choices and reads which scene would load
 * and what GameStateManager holds. Dispose resets the engine for the next test.
 */
using aldetor;
using UnityEngine;
using Xunit;
using static Aldetor.Tests.TestHost;

namespace Aldetor.Tests
{
	/// <summary>The legacy main menu, started in its own first scene; it needs no server. Mission loads are probed.</summary>
	public class MainMenuTests : System.IDisposable
	{
		string loaded;
		/// <summary>
		/// The real Mission1 loader, for the one test that loads the mission for real.
		/// </summary>
		readonly System.Action mission1;

		public MainMenuTests()
		{
			Fresh();
			Launch(FreePort(), _mainMenu: true);
			mission1 = Engine.Scenes["Mission1"];
			// Each lambda records its own scene name, since a foreach variable is fresh in each
			// iteration.
			foreach (string scene in new[] { "Mission1", "Mission2", "Mission3" })
				Engine.Scenes[scene] = () => loaded = scene;
		}

		public void Dispose() => Engine.Reset();

		string Loads(string _button)
		{
			Press(_button);
			// loaded stays null until a recorder runs, so this waits for the press to reach a
			// scene load and answers its name.
			Until(() => loaded != null, "the scene " + _button + " loads");
			return loaded;
		}

		static object State(string _key) => GameStateManager.Instance.Get(_key);

		[Fact]
		public void ShipThenLevelLoadsThatLevel()
		{
			Press("HawkButton");
			Press("NextButton");
			Press("Level2");
			Assert.Equal("Mission2", Loads("OKButton"));
			Assert.Equal("hawk", State("PlayerShip"));
		}

		/// <summary>The menu's loads fade the LoadingCanvas in, as the hangar's do: the mission's Continue fades it out and turns the pause on.</summary>
		[Fact]
		public void AMissionLoadedFromTheMenuStartsWithContinueAndCanPause()
		{
			// Restores the real loader so the mission scene actually runs.
			Engine.Scenes["Mission1"] = mission1;
			Press("ShipSelection/NextButton");
			Press("OKButton");
			Press("ContinueButton");
			Until(() => !Shows("[ContinueButton]"), "the loading screen to fade");
			Press("PauseButton");
			Until(() => Shows("PauseTitle: Paused"), "the pause menu");
		}

		[Fact]
		public void WeaponThenMissionLoadsThatMission()
		{
			Press("NextButton");
			Press("BackButton");
			Press("AreaWeapon");
			Press("UpButton");
			Press("NextButton");
			Press("Mission3");
			Press("Down5Button");
			Assert.True(Shows("LevelDisplay: Level: 1"));
			Assert.Equal("Mission3", Loads("NextButton"));
			Assert.Equal("AreaWeapon", State("PlayerWeapon"));
			Assert.Equal(2, State("PlayerWeaponLevel"));
		}

		[Fact]
		public void ShipSelectionOpensTheOldMissionListWhichProceedsToTheFirstMission()
		{
			Press("ShipSelection/MissionsButton");
			Until(() => Shows("Name: Mission3"), "the mission list");
			Assert.Equal("Mission1", Loads("ProceedButton"));
		}

		[Fact]
		public void DraggedPowerupsAreEquippedOncePerSlotAndStartLoadsTheMissionChosenInTheList()
		{
			Press("InventoryButton");
			Press("MissileTab");
			Until(() => Shows("AbilityTypeName: Missiles"), "the missile tab");
			Assert.True(Example.Host.Drag("ItemSlot0", "DropSlot2"));
			Assert.Equal("missiles", State("POWERUP_SLOT_2"));
			// Dropping the same item on slot 0 moves it there: slot 2 goes back to -1, so an item
			// sits in one slot only.
			Assert.True(Example.Host.Drag("ItemSlot0", "DropSlot0"));
			Assert.Equal("missiles", State("POWERUP_SLOT_0"));
			Assert.Equal(-1, State("POWERUP_SLOT_2"));
			// Dropping on the tab, which is no slot, is expected to leave slots 1 to 3 empty.
			Assert.True(Example.Host.Drag("ItemSlot0", "MissileTab"));
			for (int i = 1; i < 4; i++) Assert.Equal(-1, State("POWERUP_SLOT_" + i));
			Press("DropSlot0");
			Until(() => Shows("AbilityDescription: A salvo of four homing missiles."), "the slot's description");

			Press("BottomMenuHud(Clone)/MissionsButton");
			Press("MissionSlot1/MissionButton(Clone)");
			Press("InventoryButton");
			Assert.Equal("Mission2", Loads("StartButton"));
		}
	}
}
