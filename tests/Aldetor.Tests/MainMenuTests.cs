using aldetor;
using UnityEngine;
using Xunit;
using static Aldetor.Tests.TestHost;

namespace Aldetor.Tests
{
	/// <summary>The legacy main menu (UI_JOBS §2.16, J71-J76), started in its own first scene; it needs no server. Mission and Hangar loads are probed.</summary>
	public class MainMenuTests : System.IDisposable
	{
		string loaded;

		public MainMenuTests()
		{
			Fresh();
			Launch(FreePort(), _mainMenu: true);
			foreach (string scene in new[] { "Mission1", "Mission2", "Mission3", "Hangar" })
				Engine.Scenes[scene] = () => loaded = scene;
		}

		public void Dispose() => Engine.Reset();

		string Loads(string _button)
		{
			Press(_button);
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
		public void OldMissionListProceedsToTheFirstMission()
		{
			Press("MissionsButton");
			Until(() => Shows("Name: Mission3"), "the mission list");
			Assert.Equal("Mission1", Loads("ProceedButton"));
		}

		[Fact]
		public void DraggedPowerupsAreEquippedOncePerSlotAndStartLoadsTheNextMission()
		{
			Press("InventoryButton");
			Press("MissileTab");
			Until(() => Shows("AbilityTypeName: Missiles"), "the missile tab");
			Assert.True(Example.Host.Drag("ItemSlot0", "DropSlot2"));
			Assert.Equal("missiles", State("POWERUP_SLOT_2"));
			Assert.True(Example.Host.Drag("ItemSlot0", "DropSlot0"));
			Assert.Equal("missiles", State("POWERUP_SLOT_0"));
			Assert.Equal(-1, State("POWERUP_SLOT_2"));
			Assert.True(Example.Host.Drag("ItemSlot0", "MissileTab"));
			for (int i = 1; i < 4; i++) Assert.Equal(-1, State("POWERUP_SLOT_" + i));
			Press("DropSlot0");
			Until(() => Shows("AbilityDescription: A salvo of four homing missiles."), "the slot's description");

			GameStateManager.Instance.Set("NEXT_MISSION", "Mission2"); // nothing in the game writes it (UI_JOBS §5.3)
			Assert.Equal("Mission2", Loads("StartButton"));
		}

		[Fact]
		public void OldPauseMenuSetsControlModeContinuesOrAbortsAfterConfirmation()
		{
			Press("PauseMenuButton");
			Until(() => Shows("[ContinueBtn]"), "the pause menu");
			Engine.Step(Example.Host.Step);
			var pause = Object.FindObjectOfType<PauseMenuController>();
			Assert.True(pause.FreeTgl.isOn);
			pause.ConstrainedTgl.isOn = true;
			Assert.Equal(TouchControllMode.Follow, GameStateManager.touchControllMode);
			Press("ContinueBtn");
			Until(() => !Shows("[ContinueBtn]"), "the pause menu to close");

			Press("PauseMenuButton");
			Press("AbortBtn");
			Press("CancelAbortButton");
			Press("AbortBtn");
			Assert.Equal("Hangar", Loads("ConfirmAbortButton"));
		}

		[Fact]
		public void OldNotEnoughMoneyOverlayCloses()
		{
			Press("NotEnoughMoneyButton");
			Press("CloseButton");
			Until(() => !Shows("[CloseButton]"), "the overlay to close");
		}
	}
}
