using System.Collections.Generic;
using System.Linq;
using aldetor;
using UnityEngine;
using Xunit;
using static Aldetor.Tests.TestHost;

namespace Aldetor.Tests
{
	/// <summary>The rating prompts after a won mission and what the server keeps of the answers.</summary>
	public class RatingTests : ServerTest
	{
		string user;

		/// <summary>Wins RatingConfig's mission on EASY (the commands a mission sends) and sets LAST_MISSION_WON as the mission's end does.</summary>
		static void WinMission(string _user)
		{
			FlySector(_user, 1, true);
			// The question only follows a won mission.
			GameContext.Instance.SetState("LAST_MISSION_WON", true);
		}

		void EnterAfterWin()
		{
			EnterHangar(port, WinMission);
			user = LocalDataManager.Instance.GetUserId();
			Until(() => Shows("Question: Do you like AldeTor?"), "the rating question");
		}

		/// <summary>The rating events the server keeps for the user, as "context/action".</summary>
		List<string> Events() => server.GetUser(user).ClientEvents.Where(e => (string)e["type"] == "rating")
			.Select(e => e["data"]["context"] + "/" + e["data"]["action"]).ToList();

		/// <summary>Re-shows the hangar (Shop and back) and gives a question time to come up; whether it did.</summary>
		static bool AsksAgain()
		{
			Press("ShopButton");
			Press("BackButton");
			Until(() => Shows("[MissionButton]"), "the hangar");
			// 30 frames give a question time to appear.
			Step(30);
			return Shows("[YesButton]");
		}

		[Fact]
		public void YesRatesInTheStoreAndTheServerKeepsTheAnswerForTheNextRun()
		{
			EnterAfterWin();
			Press("YesButton");
			Press("RateButton");
			Until(() => output.Has("Application.OpenURL: market://details?id=com.example.spacegame") && !Shows("[RateButton]"), "the store");
			// The events are kept in order: the question first, then the follow-up action.
			Until(() => Events().SequenceEqual(new[] { "question/yes", "rate/rate" }), "the tracking events");

			// After the relaunch the answer comes from the server, not from this run.
			Launch(port);
			SignIn();
			Assert.True(UserDataManager.Instance.GetRatingData().answered);
			// A new win would bring up the question if the answer had not been kept.
			WinMission(user);
			Press("PlayButton");
			Assert.False(AsksAgain());
		}

		[Fact]
		public void NoAsksForFeedbackByMail()
		{
			EnterAfterWin();
			Press("NoButton");
			Press("FeedbackButton");
			Until(() => output.Has("Application.OpenURL: mailto:support@spacegame.example?subject=User%20Feedback%20-%20UserID%3A%20" + user), "the mail");
			Until(() => Events().SequenceEqual(new[] { "question/no", "feedback/mail" }), "the tracking events");
			Assert.True(server.GetUser(user).RatingAnswered);
		}

		[Fact]
		public void DismissedQuestionWaitsBeforeAskingAgain()
		{
			EnterAfterWin();
			Input.PressKey(KeyCode.Escape);
			Until(() => !Shows("[YesButton]") && Events().SequenceEqual(new[] { "question/dismiss" }), "the dismissal");
			var serverUser = server.GetUser(user);
			// A dismissal is counted but is not an answer.
			Assert.True(!serverUser.RatingAnswered && serverUser.RatingCount == 1);

			// Another win still does not ask right away; the dismissal makes it wait.
			GameContext.Instance.SetState("LAST_MISSION_WON", true);
			Assert.False(AsksAgain());
		}
	}
}
