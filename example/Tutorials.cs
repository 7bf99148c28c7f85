// The hangar's guided step (Configs.HangarTutorial): its story overlays, closed by a tap on the background, by any touch and by the
// button to press, and the highlight it puts over that button. (A Timed overlay counts TimeManager.TimeScale, which is 0 outside
// missions, so it has no place in the hangar.)
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using aldetor;
using aldetor.ui;

namespace Example
{
	public static class Tutorials
	{
		/// <summary>A story overlay that shows _text and closes as its _mode says.</summary>
		internal static TutorialOverlay Story(string _name, TutorialOverlay.TutorialOverlayMode _mode, string _text)
		{
			var story = Scenes.Go<TutorialOverlay>(_name, Scenes.prefabs);
			(story.BackgroundCatcher, story.PopupTransform) = Hangar.Popup(story.transform);
			Scenes.Go<Text>(_name + "Text", story.PopupTransform).text = _text;
			story.Mode = _mode;
			story.FadeTime = 0.2f;
			return story;
		}

		static TutorialConfig.TutorialDialog Dialog(string _name, TutorialOverlay.TutorialOverlayMode _mode, string _text) =>
			new TutorialConfig.TutorialDialog { Overlay = Story(_name, _mode, _text) };

		public static void Build()
		{
			var tutorial = Configs.HangarTutorial;
			tutorial.Screen = Hangar.Screen;
			tutorial.dialog = new List<TutorialConfig.TutorialDialog> {
				Dialog("UpgradeStory1", TutorialOverlay.TutorialOverlayMode.Modal_Blocking, "Pilot, three missions flown and your ship is still as it left the yard."),
				Dialog("UpgradeStory2", TutorialOverlay.TutorialOverlayMode.Modal_Nonblocking, "The credits you bring home buy better shields, energy and weapons."),
				Dialog("UpgradeStory3", TutorialOverlay.TutorialOverlayMode.Modal_Nonblocking, "Open the upgrades.") };
			((TutorialOverlay)tutorial.dialog[2].Overlay).waitForTutorialId = "hangar_level";

			var highlight = tutorial.HighlightPrefab = Scenes.Go<TutorialHighlight>("TutorialHighlight", Scenes.prefabs);
			highlight.canvasGroup = highlight.gameObject.AddComponent<CanvasGroup>();
			highlight.Image = Scenes.Go<Image>("HighlightImage", highlight.transform);
			Scenes.Go<Text>("Highlight", highlight.Image.transform).text = "tap here";
			highlight.Duration = 0.8f;
			highlight.Factor = 1.3f;
		}
	}
}
