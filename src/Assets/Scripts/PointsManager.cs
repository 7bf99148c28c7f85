/*
 * Holds the score and mission counters for one run in a singleton. Changes to points, stars,
 * destroyed enemies, weapon state and the multiplier raise events. Received damage and destroyed
 * beacons are only added up and read back, for example by mission quest checks. Reset returns
 * everything to its starting value without raising any event.
 */
using System;
using UnityEngine;

namespace aldetor {
	public class PointsManager 
	{
		private static PointsManager instance = null;
		public event Action<float> MultiplierChanged;
		private float multiplier;

		public event Action<float> PointsChanged;
		private float points;

		public event Action<float> StarsChanged;
		private float stars;

		public event Action<int> DestroyedEnemiesChanged;
		private int destroyedEnemies;

		public event Action<int> WeaponStateChanged;
		private int weaponState;

		private float receivedDamage;
		private int destroyedBeacons;

		public event Action NextWeapon;

		private PointsManager () 
		{	
			this.Reset ();
		}

		public static PointsManager Instance 
		{
			get
			{
				if (instance == null) 
				{
					instance = new PointsManager ();
				}
				return instance;
			}
		}

		/// <summary>
		/// Stars build up as a float and are floored when read, so 2.7 reads as 2.
		/// </summary>
		public int Stars
		{
			get { return Mathf.FloorToInt (stars); }
		}

		public int Points
		{
			get { return Mathf.FloorToInt (points); }
		}

		public int DestroyedEnemies
		{
			get { return destroyedEnemies; }
		}

		public float ReceivedDamage
		{
			get { return receivedDamage; }
		}

		public int DestroyedBeacons
		{
			get { return destroyedBeacons; }
		}
		public int WeaponState
		{
			get { return weaponState; }
		}

		public void Reset()
		{
			this.multiplier = 1;
			this.points = 0;
			this.stars = 0;
			this.destroyedEnemies = 0;
			this.weaponState = 0;
			receivedDamage = 0f;
			destroyedBeacons = 0;
		}

		public void IncreaseWeaponState()
		{
			weaponState++;
			if (WeaponStateChanged != null) {
				WeaponStateChanged (weaponState);
			}
		}

		/// <summary>
		/// The multiplier starts at 1 and grows by one with each call until ResetMultiplier sets it
		/// back to 1.
		/// </summary>
		public void IncreaseMultiplier()
		{
			this.multiplier++;
			if (MultiplierChanged != null) {
				MultiplierChanged (multiplier);
			}
		}

		public void ResetMultiplier()
		{
			this.multiplier = 1;
			if (MultiplierChanged != null) {
				MultiplierChanged (multiplier);
			}
		}

		/// <summary>
		/// The added amount is scaled by the current multiplier: with multiplier 3, AddPoints(2.5)
		/// adds 7.5. Listeners receive the total before flooring.
		/// </summary>
		public void AddPoints(float _points)
		{
			this.points += multiplier * _points;
			if (PointsChanged != null) {
				PointsChanged (points);
			}
		}

		public void AddStars(float _stars)
		{
			this.stars += _stars;
			if (StarsChanged != null) {
				StarsChanged (stars);
			}
		}

		public void AddDestroyedEnemy(int _count = 1)
		{
			this.destroyedEnemies += _count;
			if (DestroyedEnemiesChanged != null) {
				DestroyedEnemiesChanged (destroyedEnemies);
			}
		}
			
		/// <summary>
		/// No event is raised here; the total is read through ReceivedDamage.
		/// </summary>
		public void AddReceivedDamage(float _damage)
		{
			receivedDamage += _damage;
		}

		public void AddDestroyedBeacon ()
		{
			destroyedBeacons++;
		}
	}
}
