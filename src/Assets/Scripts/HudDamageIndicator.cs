/*
 * Damage flash. StartFade eases the CanvasGroup alpha up to 1 over FadeTime, and when that ends
 * Update chains a fade from 1 back to 0, then sets the state to None. A call during a fade-in is
 * ignored. A call during a fade-out restarts the fade-in from the current alpha.
 */
using UnityEngine;
using aldetor.util;


namespace aldetor
{
	public class HudDamageIndicator : MonoBehaviour
	{
		public float FadeTime;
		public SplineEasing Easing;
		private CanvasGroup canvasGroup;
		private ValueEasing fadeEasing;
		private FadeStates state;


		private void Awake()
		{
			canvasGroup = GetComponent<CanvasGroup>();
		}

		public void StartFade()
		{
			if (state != FadeStates.FadeIn)
			{
				float startValue = 0;
				if (fadeEasing != null)
				{
					startValue = fadeEasing.Current;
				}
				fadeEasing = new ValueEasing(startValue, 1, FadeTime, Easing);
				state = FadeStates.FadeIn;
			}

		}

		void Update()
		{
			if (fadeEasing != null)
			{
				// Scaled by TimeManager.TimeScale, so the flash holds still while that scale is
				// zero.
				fadeEasing.Increase(Time.deltaTime * TimeManager.TimeScale);
				canvasGroup.alpha = fadeEasing.Current;

				if (fadeEasing.EndReached)
				{
					fadeEasing = null;
					if (state == FadeStates.FadeIn)
					{
						fadeEasing = new ValueEasing(1, 0, FadeTime, Easing);
						state = FadeStates.FadeOut;
					}
					else
					{
						state = FadeStates.None;
					}
				}
			}
		}
	}

}
