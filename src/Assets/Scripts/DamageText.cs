/*
 * Floating damage number that drifts up to 120 units outward in a random direction while fading
 * out. After one second, scaled by TimeManager.UnconstrainedTimeScale, it destroys its own
 * GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

using aldetor.util;

namespace aldetor
{
	public class DamageText : MonoBehaviour
	{
		public Text text;
		public CanvasGroup canvasGroup;

		private ValueEasing fadeEasing;
		private Vector2 direction;

		// Use this for initialization
		void Start()
		{
			float angle = (360 * Random.value) * Mathf.Deg2Rad;
			// A unit vector times 120, so the text ends 120 units from where it started.
			direction = new Vector2(Mathf.Sin(angle), Mathf.Cos(angle)) * 120.0f;
			fadeEasing = new ValueEasing(0, 1, 1, SplineEasing.QuadOut);

		}

		//0=0%
		//1=100%

		public void SetDamage(float _damage)
		{
			// Damage is given as a fraction and shown floored as a percent: 0.37 shows "37", 1.5
			// shows "150" and 0.999 shows "99".
			text.text = Mathf.FloorToInt(_damage * 100.0f).ToString();
		}


		// Update is called once per frame
		void Update()
		{
			if (fadeEasing != null)
			{
				fadeEasing.Increase(Time.deltaTime * TimeManager.UnconstrainedTimeScale);
				// The same eased value drives both the position and the inverted alpha, so the
				// text is fully faded exactly when it reaches its end point.
				canvasGroup.alpha = 1 - fadeEasing.Current;
				text.transform.localPosition = direction * fadeEasing.Current;

				if (fadeEasing.EndReached)
				{
					fadeEasing = null;
					Destroy(this.gameObject);
				}
			}
		}
	}
}
