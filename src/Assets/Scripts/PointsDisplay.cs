/*
 * Displays points, stars, the multiplier and the weapon-evolution segments of a bound
 * PointsManager. Points and stars count toward each new value with a 0.4 s tween that starts from
 * the last value shown, so a change arriving mid-tween continues from where the label is. The
 * multiplier and the segments update immediately. OnDestroy unsubscribes only if Bind ran.
 */
using UnityEngine;
using UnityEngine.UI;

using aldetor.util;

namespace aldetor
{
	public class PointsDisplay : MonoBehaviour
	{
		public Text PointsLabel;
		public Text MultiplierLabel;
		public Text PremiumLabel;
		public Image[] WeaponSegments;

	    /// <summary>
	    /// Holds the value last shown on the label, not the manager's total; it is the start of the
	    /// next tween.
	    /// </summary>
	    private float stars;
		private ValueEasing starsEasing;

		private float points;
		private ValueEasing pointsEasing;

		private PointsManager pointsManager;

		public void Bind(PointsManager _pointsManager)
		{
			pointsManager = _pointsManager;
			_pointsManager.MultiplierChanged += OnMultiplierChanged;
			_pointsManager.PointsChanged += OnPointsChanged;
			_pointsManager.StarsChanged += OnStarsChanged;
		    _pointsManager.WeaponStateChanged += OnWeaponStateChanged;
		}

		private void OnDestroy()
		{
			if (pointsManager != null)
			{
				pointsManager.MultiplierChanged -= OnMultiplierChanged;
				pointsManager.PointsChanged -= OnPointsChanged;
				pointsManager.StarsChanged -= OnStarsChanged;
                pointsManager.WeaponStateChanged -= OnWeaponStateChanged;
			}
		}

	    private void OnWeaponStateChanged(int _weaponState)
		{

		    // Segments with an index below the stage are lit yellow and the rest are translucent
		    // white, e.g. stage 2 of 5 segments lights the first two, 0 lights none and any stage
		    // at or above the count lights all.
		    int evolutionStage = _weaponState;
			 

                for (int i = 0; i < WeaponSegments.Length; ++i)
				{
					Image img = WeaponSegments[i];
                    if (i < evolutionStage)
			        {
                        img.color = new Color(1f, 1f, 0f); // Active color
				}
			        else
                    {
		                img.color = new Color(1f, 1f, 1f,0.4f);
			        }
		        }
		}

		private void OnPointsChanged(float _value)
		{
			pointsEasing = new ValueEasing(points, _value, .4f, EasingEquations.QuadEaseOut);
		}

		private void OnStarsChanged(float _value)
		{
			starsEasing = new ValueEasing(stars, _value, .4f, EasingEquations.QuadEaseOut);
		}

		private void OnMultiplierChanged(float _value)
		{
			// The cast truncates, so 2.9 shows "x2".
			MultiplierLabel.text = "x" + (int)_value;
		}

		// Use this for initialization
		void Start()
		{

		}

		// Update is called once per frame
		void Update()
		{
			if (starsEasing != null)
			{
				starsEasing.Increase(Time.deltaTime);
				stars = starsEasing.Current;
				// Floored, so 99.7 still reads 99 until the tween reaches 100.
				PremiumLabel.text = Mathf.FloorToInt(stars).ToString();

				if (starsEasing.EndReached)
				{
					starsEasing = null;
				}
			}

			if (pointsEasing != null)
			{
				pointsEasing.Increase(Time.deltaTime);
				points = pointsEasing.Current;
				PointsLabel.text = Mathf.FloorToInt(points).ToString();

				if (pointsEasing.EndReached)
				{
					pointsEasing = null;
				}
			}
		}
	}
}
