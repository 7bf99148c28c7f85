// The rating prompts the hangar shows after a won mission: the question, the store rating and the mail feedback overlays.
using UnityEngine.UI;
using aldetor.ui.rating;

namespace Example
{
	/// <summary>
	/// Builds three popup overlays under prefabs and hands them to Hangar.Screen, so Hangar.Screen
	/// must already exist when Build runs.
	/// </summary>
	public static class Rating
	{
		public static void Build()
		{
			var p = Scenes.prefabs;

			// All three overlays follow the same pattern: Hangar.Popup supplies the background
			// catcher and the popup transform, and the content is parented to that popup
			// transform.
			var question = Scenes.Go<RatingQuestionOverlay>("RatingQuestionOverlay", p);
			(question.BackgroundCatcher, question.PopupTransform) = Hangar.Popup(question.transform);
			Scenes.Go<Text>("Question", question.PopupTransform).text = "Do you like AldeTor?";
			question.YesButton = Scenes.Go<Button>("YesButton", question.PopupTransform);
			question.NoButton = Scenes.Go<Button>("NoButton", question.PopupTransform);
			// All three overlays use the same 0.2 second fade.
			question.FadeTime = 0.2f;

			var rate = Scenes.Go<RatingOverlay>("RatingOverlay", p);
			(rate.BackgroundCatcher, rate.PopupTransform) = Hangar.Popup(rate.transform);
			Scenes.Go<Text>("Text", rate.PopupTransform).text = "Please rate AldeTor in the store.";
			rate.RateButton = Scenes.Go<Button>("RateButton", rate.PopupTransform);
			rate.FadeTime = 0.2f;

			var feedback = Scenes.Go<FeedbackOverlay>("FeedbackOverlay", p);
			(feedback.BackgroundCatcher, feedback.PopupTransform) = Hangar.Popup(feedback.transform);
			Scenes.Go<Text>("Text", feedback.PopupTransform).text = "Tell us what we can do better.";
			feedback.FeedbackButton = Scenes.Go<Button>("FeedbackButton", feedback.PopupTransform);
			feedback.FadeTime = 0.2f;

			// The screen is only given the overlays after all three have been built.
			Hangar.Screen.RatingQuestionOverlay = question;
			Hangar.Screen.RatingOverlay = rate;
			Hangar.Screen.FeedbackOverlay = feedback;
		}
	}
}
