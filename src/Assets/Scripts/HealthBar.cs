/*
 * Tweens health and shield bar widths toward Width times the fractions reported by a
 * Destructible's HealthChanged and ShieldChanged events. Bind subscribes the two handlers. Each
 * event replaces any running tween with a new 0.4 s tween that starts from the bar's current
 * width. Update applies both tweens each frame and drops each one when it ends.
 */
using UnityEngine;
using UnityEngine.UI;

using aldetor.util;


namespace aldetor
{

	public class HealthBar : MonoBehaviour
	{
		public RectTransform HealthObj;
		public RectTransform ShieldObj;
		public Image ShieldRegenerationImage;
		public float Width;

		private ValueEasing healthEasing;
		private ValueEasing shieldEasing;

		public void Bind(Destructible _destructible)
		{
			_destructible.HealthChanged += OnHealthChanged;
			_destructible.ShieldChanged += OnShieldChanged;
		}

		private void OnShieldReloadProgressChanged(float _value)
		{
			ShieldRegenerationImage.fillAmount = _value;
		}

		private void OnShieldChanged(float _value)
		{
			// Fractions map linearly to width, e.g. Width 300 and value 0.5 give a target of 150,
			// reached from whatever width the bar has now.
			shieldEasing = new ValueEasing(ShieldObj.sizeDelta.x, (Width * _value), .4f, EasingEquations.QuadEaseOut);
		}

		private void OnHealthChanged(float _value)
		{
			healthEasing = new ValueEasing(HealthObj.sizeDelta.x, (Width * _value), .4f, EasingEquations.QuadEaseOut);
		}

		// Use this for initialization
		void Start()
		{

		}

		// Update is called once per frame
		void Update()
		{
			if (healthEasing != null)
			{
				healthEasing.Increase(Time.deltaTime);
				// Only the width changes; the bar keeps its height.
				HealthObj.sizeDelta = new Vector2(healthEasing.Current, HealthObj.sizeDelta.y);

				if (healthEasing.EndReached)
				{
					healthEasing = null;
				}
			}

			if (shieldEasing != null)
			{
				shieldEasing.Increase(Time.deltaTime);
				ShieldObj.sizeDelta = new Vector2(shieldEasing.Current, ShieldObj.sizeDelta.y);

				if (shieldEasing.EndReached)
				{
					shieldEasing = null;
				}
			}

		}
	}
}
