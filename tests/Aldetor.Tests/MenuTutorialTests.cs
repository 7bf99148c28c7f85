/*
 * Checks the hangar's guided upgrade step for a user who has flown three missions without
 * upgrading: other buttons take clicks yet open nothing, taps advance three story overlays, and
 * pressing the highlighted upgrade button ends the step.
 */
using UnityEngine;
using Xunit;
using static Aldetor.Tests.TestHost;

namespace Aldetor.Tests
{
	/// <summary>The hangar's guided step: blocked buttons, story overlays and the highlight.</summary>
	public class MenuTutorialTests : ServerTest
	{
		[Fact]
		public void ThreeMissionsWithoutUpgradeGuideToTheUpgradesOnly()
		{
			EnterHangar(port, user =>
			{
				for (int i = 0; i < 3; i++) FlySector(user, 1, false);
			});
			Until(() => Shows("UpgradeStory1Text: Pilot, three missions flown and your ship is still as it left the yard."), "the first story");
			// The clicks land, but after 15 steps neither the mission select nor the settings
			// screen has opened.
			Assert.True(Example.Host.Click("MissionButton") && Example.Host.Click("SettingsButton"));
			Step(15);
			Assert.False(Shows("[StartMissionButton]") || Shows("[SupportButton]"));

			Press("BackgroundCatcher");
			Until(() => Shows("UpgradeStory2Text: The credits you bring home buy better shields, energy and weapons."), "the second story");
			Input.SetTouch(new Vector2(100, 100));
			Until(() => Shows("UpgradeStory3Text: Open the upgrades.") && Shows("Highlight: tap here"), "the last story and the highlight");
			Input.ReleaseTouch();
			Press("LevelButton");
			Until(() => !Shows("UpgradeStory3Text: Open the upgrades.") && !Shows("Highlight: tap here"), "the guided step to end");
		}
	}
}
