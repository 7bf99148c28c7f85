/*
 * Shows a timed ability's remaining time as a one-decimal label and a shrinking progress bar. Bind
 * stores the ability, draws it at once and fades the panel in. Update then advances any running
 * fade and refreshes the label every frame. Once the ability reports itself inactive, Update
 * starts a fade-out and drops the reference, so the label freezes at its last value while the
 * panel fades.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

using aldetor.util;


namespace aldetor
{
	public class AbilityStatus : MonoBehaviour
	{
		// ***** Public *****
		public Text Label;
		public RectTransform Progress;
		public float ProgressLength;

		// ***** Private *****
		private CanvasGroup canvasGroupElem;
		private ValueEasing fadeEasing;
		private Ability currentAbility;


		private void Awake()
		{
			canvasGroupElem = GetComponent<CanvasGroup>();
			// Starts fully transparent, so nothing shows until Bind starts a fade-in.
			canvasGroupElem.alpha = 0;
		}

		private void Update()
		{
			// easing
			if (fadeEasing != null)
			{
				fadeEasing.Increase(Time.deltaTime);
				canvasGroupElem.alpha = fadeEasing.Current;

				if (fadeEasing.EndReached)
				{
					fadeEasing = null;
				}
			}

			// ability
			if (currentAbility != null)
			{
				UpdateLabel();

				// The ability is cleared in the same frame the fade-out starts, so later frames
				// only run the fade.
				if (!currentAbility.IsActive())
				{
					FadeOut();
					currentAbility = null;
				}
			}
		}


		// ***** Public *****

	    public void Bind(Ability _ability)
		{
			currentAbility = _ability;

			UpdateLabel();
			FadeIn();
		}

		// ***** Private *****

		private void FadeIn()
		{
			// Both fades start from the current alpha, so a fade-out cut short by a new Bind
			// reverses smoothly over 0.2 s instead of jumping.
			fadeEasing = new ValueEasing(canvasGroupElem.alpha, 1, 0.2f, EasingEquations.QuadEaseOut);
		}

		private void FadeOut()
		{
			fadeEasing = new ValueEasing(canvasGroupElem.alpha, 0, 0.2f, EasingEquations.QuadEaseOut);
		}

		public void UpdateLabel()
		{
			float timeLeft = currentAbility.GetTimeLeft();
			// Invariant culture keeps the decimal separator a dot on every device locale, e.g.
			// 2.46 shows as "2.5".
			Label.text = timeLeft.ToString("F1", CultureInfo.InvariantCulture);
			// Bar width is time left over duration times ProgressLength, e.g. 3 of 10 s with
			// ProgressLength 200 gives width 60; the height is kept.
			float pct = timeLeft / currentAbility.GetDuration();
			Progress.sizeDelta = new Vector2(ProgressLength * pct, Progress.sizeDelta.y);
		}
	}
}
