/*
 * Tests mission select against a server whose user has, in two of the tests, won sector 1 through
 * WinFirstSector, a FlySector call that also sets a score and every quest. The tests read the
 * sector chain, switch sectors and difficulties, check the locked third sector and compare the
 * local selection with the server's, and one swaps a scene loader to see the start button launch a
 * mission.
 */
using aldetor;
using aldetor.server.command;
using UnityEngine;
using Xunit;
using static Aldetor.Tests.TestHost;

namespace Aldetor.Tests
{
	/// <summary>Mission select: the sector chain and progress, selecting a sector and a difficulty, the launch.</summary>
	public class MissionSelectTests : ServerTest
	{
		/// <summary>Sector 1 won on EASY with every quest and a score: sector 2 and MEDIUM open, sector 3 waits for sector 2.</summary>
		internal static void WinFirstSector(string _user)
		{
			FlySector(_user, 1, true, _won =>
			{
				_won.SetScore(1234, 0, 10);
				// Setting every MissionQuestType marks all quests done, which the chain test reads
				// back as EASYQuest3Done.
				foreach (MissionQuestType q in System.Enum.GetValues(typeof(MissionQuestType))) _won.SetQuest(q);
			});
		}

		[Fact]
		public void ChainShowsProgressAndSelectingSetsSectorDifficultyAndServerSelection()
		{
			EnterHangar(port, WinFirstSector);
			Press("MissionButton");
			Until(() => Shows("SectorName: Sector 2") && Shows("MissionName: Mission2"), "the newly unlocked sector");
			Assert.True(Shows("SectorNumber: 1") && Shows("SectorNumber: 2") && !Shows("SectorNumber: 3"));
			Assert.True(Shows("EASYQuest3Done: done") && !Shows("MEDIUMQuest0Done: done"));
			Assert.True(Shows("HealCount: Heal x4"));

			Press("Sector1/MissionSelectButton(Clone)");
			Until(() => Shows("SectorName: Sector 1") && Shows("Score: Score 0") && Shows("[MEDIUMButton]"), "sector 1 on MEDIUM");
			Press("EASYButton");
			Until(() => Shows("Score: Score 1234") && Shows("Quest0Done: done"), "sector 1 on EASY");

			Press("Sector3/MissionSelectButton(Clone)");
			Until(() => Shows("MissingSector: Complete sector 2 first"), "the locked sector");
			// Sector 3 is shown but locked, so the start button takes no click.
			Assert.False(Example.Host.Click("StartMissionButton"));
			Assert.False(Shows("MissingQuests: 0 more quests needed"));

			Press("BackButton");
			Until(() => Shows("[MissionButton]"), "the hangar");
			// Locally mission1 stays selected after leaving; refreshing the user from the server
			// brings in mission3, the sector last pressed.
			Assert.Equal("mission1", MissionManager.Instance.SelectedMissionId);
			Send(new GetUserCommand(LocalDataManager.Instance.GetUserId()));
			Assert.Equal("mission3", MissionManager.Instance.SelectedMissionId);
		}

		[Fact]
		public void ASectorBeyondTheScreensSlotsIsSelected()
		{
			EnterHangar(port, WinFirstSector);
			Press("MissionButton");
			aldetor.ui.MissionSelectScreen screen = null;
			Until(() => (screen = Object.FindObjectOfType<aldetor.ui.MissionSelectScreen>()) != null, "the screen, before its Start");
			// Cut to a single slot before Start runs, so sector 2 has no slot of its own; the
			// screen must still select it, with no SectorNumber 2 shown.
			screen.MissionTransforms = new[] { screen.MissionTransforms[0] }; // one slot for the chain's three sectors
			Until(() => Shows("SectorName: Sector 2") && Shows("MissionName: Mission2"), "the newly unlocked sector");
			Assert.False(Shows("SectorNumber: 2"));
		}

		[Fact]
		public void StartShowsAHintAndLoadsTheSectorsScene()
		{
			string loaded = null;
			EnterHangar(port);
			Engine.Scenes["Mission1"] = () => loaded = "Mission1";
			Press("MissionButton");
			Press("StartMissionButton");
			Until(() => LoadingCanvas.Instance.InfoPanels[0].activeInHierarchy, "the hint panel");
			// Escape while the hint fades in does not stop the load.
			Input.PressKey(KeyCode.Escape); // back while the hint fades in, before any continue button
			Until(() => loaded != null, "the mission scene");
			Assert.Equal("mission1", GameContext.Instance.ReadStateString("SELECTED_MISSION_ID"));
		}
	}
}
