/*
 * Attaches a pooled MultiLaser object to the player for Duration seconds of scaled time and then
 * tells the laser to deactivate. Each Activate takes a new pooled object and resets the timer.
 */
using System.Collections.Generic;
using UnityEngine;

namespace aldetor
{
	public class LaserAbility : Ability, IPrefetchable
	{
		public float Duration;
		public float Damage;
		public UniqueId Prefab;

		private float elapsedTime = 0;
		private bool active = false;

		private GameObject laserObj;

		void OnEnable()
		{

		}

		void Update()
		{
			base.Update();

			float deltaTime = Time.deltaTime * TimeManager.TimeScale;

			if (this.active)
			{
				elapsedTime += deltaTime;

				if (elapsedTime > this.Duration)
				{
					this.Deactivate();
				}
			}
		}

		public override void Activate()
		{
			// Spawned at the zero vector and parented without keeping world position, so the laser
			// sits at the player's origin.
			laserObj = PooledObjectManager.GetManagedObjectById(Prefab.ID, Vector3.zero, Quaternion.identity);
			laserObj.transform.SetParent(LevelManager.Instance.Player.transform, false);

			MultiLaser laser = laserObj.GetComponent<MultiLaser>();

			if (laser)
			{
				laser.SetDamage(this.Damage);
				laser.Activate();
			}


			this.elapsedTime = 0;
			this.active = true;
		}

		public override void Deactivate()
		{
			// Uses the object from the most recent Activate, so Activate must have run first.
			MultiLaser laser = laserObj.GetComponent<MultiLaser>();

			if (laser)
			{
				laser.Deactivate(() =>
				{
				});
			}

			this.active = false;
		}

		public override bool IsActive()
		{
			return this.active;
		}

		public override float GetTimeLeft()
		{
			return this.Duration - this.elapsedTime;
		}

		public override float GetDuration()
		{
			return this.Duration;
		}

		public override AbilityType GetAbilityType()
		{
			return AbilityType.Laser;
		}

		public List<PrefetchInfo> GetPrefetchObjects()
		{
			// A single laser is needed per activation.
			return new List<PrefetchInfo>() { new PrefetchInfo() { Prefab = this.Prefab, Count = 1 } };
		}
	}
}
