// The mission select screen: one sector slot per mission of the chain, the sector button prefab with a quest toggle list per
// category, the category buttons, the quest infos and the ship's three abilities (their IconWithCount menu images).
using System;
using UnityEngine;
using UnityEngine.UI;
using aldetor;
using aldetor.balancing;
using aldetor.ui;

namespace Example
{
	/// <summary>
	/// Builds the mission select prefabs under Scenes.prefabs. The number of sector slots is read
	/// from Configs.Missions.Count when Build runs, so the configs must be filled before then.
	/// </summary>
	public static class MissionSelect
	{
		/// <summary>
		/// Null until Build runs, and replaced with a new screen on each call.
		/// </summary>
		internal static MissionSelectScreen Screen;

		/// <summary>
		/// Counts the MissionQuestType values once, when the type is first used. Every category's
		/// toggle list and the QuestInfo array are sized from it, so they always have the same
		/// length.
		/// </summary>
		static readonly int Quests = Enum.GetValues(typeof(MissionQuestType)).Length;

		/// <summary>A toggle whose image carries a text, so that `show` lists it while it is on.</summary>
		static ImageToggle Toggle(string _name, Transform _parent)
		{
			var toggle = Scenes.Go<ImageToggle>(_name, _parent);
			// The toggle's image is a child GameObject named with the "On" suffix, and the "done"
			// text is a child of that image rather than of the toggle itself.
			toggle.img = Scenes.Go(_name + "On", toggle.transform);
			Scenes.Go<Text>(_name + "Done", toggle.img.transform).text = "done";
			return toggle;
		}

		/// <summary>
		/// The sector button prefab is built before the screen because the screen's MissionButton
		/// field holds a reference to it.
		/// </summary>
		public static void Build()
		{
			var p = Scenes.prefabs;
			// The same enum-ordered array is used for the button's CategoryConfig and for the
			// screen's CategoryButtons, so index c means the same category in both.
			var categories = (MissionCategory[])Enum.GetValues(typeof(MissionCategory));

			var button = Scenes.Go<MissionSelectButton>("MissionSelectButton", p);
			button.gameObject.AddComponent<Button>();
			button.MissionText = Scenes.Go<Text>("SectorNumber", button.transform);
			button.SelectionHighlight = Scenes.Go<Image>("Highlight", button.transform);
			button.LockedImage = Scenes.Go<Image>("Lock", button.transform);
			button.CategoryConfig = new MissionSelectButton.MissionSelectButtonCategoryConfig[categories.Length];
			for (int c = 0; c < categories.Length; c++)
			{
				// The category's enum name is joined to a suffix, so each category gets its own
				// list named <Category>Quests, with toggles <Category>Quest0 up to
				// Quest(Quests-1).
				var list = Scenes.Go<ImageToggleList>(categories[c] + "Quests", button.transform);
				list.Toggles = new ImageToggle[Quests];
				for (int q = 0; q < Quests; q++) list.Toggles[q] = Toggle(categories[c] + "Quest" + q, list.transform);
				button.CategoryConfig[c] = new MissionSelectButton.MissionSelectButtonCategoryConfig { Category = categories[c], ToggleList = list };
			}

			Screen = Scenes.Go<MissionSelectScreen>("MissionSelectScreen", p);
			var s = Screen.transform;
			Screen.FadeInAnim = Hangar.Clip("MissionSelectFadeIn");
			Screen.FadeOutAnim = Hangar.Clip("MissionSelectFadeOut");
			Screen.AbilityScreenButton = Scenes.Go<Button>("AbilityScreenButton", s);
			// There are always three ability anchors. They are named Ability1 to Ability3, while
			// their array indexes run from 0 to 2.
			Screen.AbilityTransforms = new Transform[3];
			for (int i = 0; i < 3; i++) Screen.AbilityTransforms[i] = Scenes.Go("Ability" + (i + 1), s).transform;
			Screen.missionScrollRect = Scenes.Go<ScrollRect>("Sectors", s);
			Screen.MissionTransforms = new Transform[Configs.Missions.Count];
			for (int i = 0; i < Screen.MissionTransforms.Length; i++)
			{
				// The sectors are children of the ScrollRect's own transform.
				Screen.MissionTransforms[i] = Scenes.Go("Sector" + (i + 1), Screen.missionScrollRect.transform).transform;
				// Sectors are placed 200 units apart along x, so sector i sits at x = 200*i. For
				// example, Sector3 (i = 2) is at 400.
				Screen.MissionTransforms[i].localPosition = new Vector3(200f * i, 0f, 0f);
			}
			// This is the x of the last sector. With 5 missions it is 200 * 4 = 800. With no
			// missions it comes out as -200.
			Screen.maxX = 200f * (Screen.MissionTransforms.Length - 1);
			Screen.MissionButton = button;
			Screen.StartMissionButton = Scenes.Go<Button>("StartMissionButton", s);
			Screen.SectorName = Hangar.Label("SectorName", s, "Sector ##1##");
			Screen.MissionName = Scenes.Go<Text>("MissionName", s);

			// The score, the category buttons and the quest infos all hang under this subtree,
			// which is separate from the Locked subtree built below.
			Screen.UnlockedMissionParent = Scenes.Go("Unlocked", s);
			var unlocked = Screen.UnlockedMissionParent.transform;
			Screen.Score = Hangar.Label("Score", unlocked, "Score ##1##");
			Screen.CategoryButtons = new MissionSelectScreen.MissionSelectScreenCategoryButtonConfig[categories.Length];
			for (int c = 0; c < categories.Length; c++)
				Screen.CategoryButtons[c] = new MissionSelectScreen.MissionSelectScreenCategoryButtonConfig { Category = categories[c], Button = Scenes.Go<Button>(categories[c] + "Button", unlocked) };
			Screen.QuestInfo = new ImageToggleWithText[Quests];
			for (int q = 0; q < Quests; q++)
			{
				// One quest info is made per quest type, indexed the same way as the toggles in
				// each category list.
				var info = Screen.QuestInfo[q] = Scenes.Go<ImageToggleWithText>("QuestInfo" + q, unlocked);
				info.Text = Scenes.Go<Text>("Quest" + q, info.transform);
				info.Toggle = Toggle("Quest" + q, info.transform);
			}

			Screen.LockedMissionParent = Scenes.Go("Locked", s);
			Screen.MissingSectorText = Hangar.Label("MissingSector", Screen.LockedMissionParent.transform, "Complete sector ##1## first");
			Screen.MissingQuestsText = Hangar.Label("MissingQuests", Screen.LockedMissionParent.transform, "##1## more quests needed");
		}
	}
}
