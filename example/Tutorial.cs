// The tutorial mission (Configs.Tutorial, SceneId "Tutorial"), built like the mission scenes with its own script: lessons at places on the
// path (popups that pause the game or wait for the finger, slow motion, tracking events), a scout wave, then an ambush by a dreadnought
// that a TutorialTrigger marks and announces while it puts the ship in story mode (no steering, weapons off) until the ship is lost; the PlayerDeath group
// tells the rescue in story overlays, and the game marks the tutorial done and loads the Hangar. Also the tutorial popup of every mission scene.
using UnityEngine;
using UnityEngine.UI;
using aldetor;
using aldetor.ui;

namespace Example
{
	public static class Tutorial
	{
		static UniqueId dreadnought;
		static TutorialOverlay[] rescue;

		public static void Register()
		{
			var bullet = MissionPrefabs.Bullet("HeavyBullet", "heavy_bullet", MissionPrefabs.EnemyProjectile);
			var ship = MissionPrefabs.Foe("Dreadnought", "dreadnought", null, 8f, 3000f, 5000, 0f, bullet, 0.5f);
			ship.GetComponentInChildren<BurstProjectileWeapon>().Damage = 50f;
			dreadnought = ship.GetComponent<UniqueId>();
			var blocking = TutorialOverlay.TutorialOverlayMode.Modal_Blocking;
			rescue = new[] { Tutorials.Story("RescueStory1", blocking, "The Falcon was shot down, but a rescue team pulled you out of the wreck."),
				Tutorials.Story("RescueStory2", blocking, "Upgrade your ship in the hangar, pilot, and pay them back.") };
			Engine.Scenes[Configs.Tutorial.SceneId] = () => Mission.Scene(Script);
		}

		/// <summary>The TutorialPopup on its own canvas (a typed text beside a portrait on either side, and the marker it puts on an object),
		/// inactive to be activated after the TouchController it looks up.</summary>
		internal static GameObject Popup()
		{
			var canvas = Scenes.Go<Canvas>("TutorialCanvas", null);
			var popup = canvas.gameObject.AddComponent<TutorialPopup>();
			popup.Popup = Scenes.Go("TutorialBubble", canvas.transform);
			var p = popup.Popup.transform;
			popup.TextFieldLeft = Scenes.Typing("TutorialTextLeft", p);
			popup.TutorialImageLeft = Scenes.Go<Image>("TutorialImageLeft", p);
			popup.TextFieldRight = Scenes.Typing("TutorialTextRight", p);
			popup.TutorialImageRight = Scenes.Go<Image>("TutorialImageRight", p);
			popup.Popup.SetActive(false);
			popup.Selector = Scenes.Go<TutorialSelector>("TutorialSelector", canvas.transform);
			Scenes.Go<Text>("Marker", popup.Selector.transform).text = "selected";
			popup.Selector.gameObject.SetActive(false);
			return canvas.gameObject;
		}

		/// <summary>A popup that stays until the finger touches (or lifts, _onTouchUp), pausing the game if _pause.</summary>
		static ShowTutorialPopupCmd Ask(string _text, bool _pause, bool _onTouchUp = false) =>
			new ShowTutorialPopupCmd { Text = _text, IsModal = true, PauseGame = _pause, OnTouchUp = _onTouchUp };

		static ShowTutorialPopupCmd Say(string _text, float _seconds) =>
			new ShowTutorialPopupCmd { Text = _text, Duration = _seconds, position = TutorialPopupPosition.Right };

		static ChangeGameStateCmd State(ChangeGameStateCmd.GameStateCmdEnum _mode) => new ChangeGameStateCmd { Mode = _mode };

		static void Script(Transform _level)
		{
			var start = CommandGroupStartBehaviour.Position;
			Mission.Machine(Mission.Group(_level, "Welcome", 80f, start, ComboGroup.Combo_1), "Lesson", Vector3.zero, 1, 0f,
				new SendTrackingEventCmd { EventContext = "started" },
				Ask("Welcome, pilot! Your Falcon flies where your finger is. Touch the screen to go on.", true));

			Mission.Machine(Mission.Group(_level, "Tactics", 110f, start, ComboGroup.Combo_1), "Lesson", Vector3.zero, 1, 0f,
				Ask("Now lift your finger.", false, true),
				State(ChangeGameStateCmd.GameStateCmdEnum.SetSlowMotionMode),
				Ask("Without your finger time runs slow: pick an ability, then touch the screen to fly on.", false),
				State(ChangeGameStateCmd.GameStateCmdEnum.ResumeGame));

			var scouts = Mission.Group(_level, "Scouts", 140f, start, ComboGroup.Combo_1);
			Mission.Machine(scouts, "Briefing", Vector3.zero, 1, 0f, Say("Your guns fire on their own. Shoot down the scouts!", 3f));
			Mission.Machine(scouts, "Scout", Vector3.zero, 3, 0.8f, Mission.Spawn(MissionPrefabs.Fighter),
				Mission.Fly(7f, new Vector3(-25f, 0f, 60f), new Vector3(-8f, 0f, 40f), new Vector3(4f, 0f, 30f), new Vector3(45f, 0f, 10f)));

			var ambush = Mission.Group(_level, "Ambush", 180f, start, ComboGroup.Combo_Boss);
			Mission.Machine(ambush, "Dreadnought", Vector3.zero, 1, 0f, new SendTrackingEventCmd { EventContext = "ambush" }, Mission.Spawn(dreadnought),
				Mission.Tween(new Vector3(0f, 0f, 70f), 0f),
				Mission.Tween(new Vector3(0f, 0f, 30f), 2f), new ActivateWeaponCmd(), new WaitCmd { Duration = 600f });

			var trigger = MissionPrefabs.Body("AmbushTrigger", null, MissionPrefabs.Trigger, 1f, true, _level).AddComponent<TutorialTrigger>();
			trigger.GetComponent<BoxCollider>().size = new Vector3(200f, 1f, 2f);
			trigger.transform.localPosition = new Vector3(0f, 0f, 185f);
			trigger.ShowPopup = trigger.ShowMarker = trigger.WaitForTrigger = trigger.StoryMode = true;
			trigger.TriggerObject = dreadnought;
			trigger.Text = "A dreadnought! Our weapons are jammed!";
			trigger.PopupPosition = TutorialPopupPosition.Right;
			trigger.SearchViewportMax = new Vector2(1f, 1f);

			var story = new ShowOverlayDialogCmd();
			story.screens.AddRange(rescue);
			story.conditions.conditions.Add(new PlayedMissionsCondition { comparator = GameConditionNumericComparator.equals, Value = 0 });
			Mission.Machine(Mission.Group(_level, "Rescue", 0f, CommandGroupStartBehaviour.PlayerDeath, ComboGroup.Combo_1), "Story", Vector3.zero, 1, 0f,
				story, new SendTrackingEventCmd { EventContext = "completed" });
		}
	}
}
