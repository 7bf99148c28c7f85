/*
 * Spawns Count pooled drones in a ring around the player and spins the ring. The drones warp in
 * 0.1 s apart, and after Duration seconds of scaled time they warp out and go back to the pool. A
 * single rotatingTransform is created once and reparented to the player on each activation. The
 * drones list holds the current set so Deactivate can reach each drone, and timedActions drives
 * the staggered warp-ins. Damage is split evenly across the spawned drones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using aldetor;

namespace aldetor
{
	public class DronesAbility : Ability, IPrefetchable
	{
		public UniqueId DronePrefab;
		public float Damage;
		public float Duration;
		public int Count;
		public float RotationSpeed;

		private bool active;
		private float elapsedTime;

		private List<GameObject> drones = new List<GameObject>();
		private GameObject rotatingTransform;

		private TimedAction timedActions;

		void Update()
		{
			base.Update();
			float deltaTime = Time.deltaTime * TimeManager.TimeScale;
			if (this.timedActions != null)
			{
				// Advanced with scaled time, so the staggered warp-ins respect the time scale too.
				this.timedActions.Increase(deltaTime);
			}
			if (active)
			{
				elapsedTime += deltaTime;

				if (elapsedTime > Duration)
				{
					Deactivate();
				}
			}

			if (rotatingTransform != null)
			{
				// Spins the ring about its local z axis at RotationSpeed degrees per scaled
				// second.
				rotatingTransform.transform.rotation *= Quaternion.Euler(0, 0, RotationSpeed * deltaTime);
			}
		}

		public override void Activate()
		{
			this.drones.Clear();

			if (rotatingTransform == null)
			{
				rotatingTransform = new GameObject();
			}

			this.rotatingTransform.transform.SetParent(LevelManager.Instance.Player.transform, false);

			// calc positions for drones
			float rotFactor = (2 * Mathf.PI) / Count;
			for (int i = 0; i < Count; i++)
			{
				GameObject drone = PooledObjectManager.GetManagedObjectById(this.DronePrefab.ID, new Vector3(Mathf.Sin(i * rotFactor), Mathf.Cos(i * rotFactor), 0) * 5, Quaternion.identity);

				// Because worldPositionStays is false, the spawn position becomes each drone's
				// local offset inside the ring.
				drone.transform.SetParent(rotatingTransform.transform, false);
				drone.transform.localScale = Vector3.one;

				this.drones.Add(drone);
			}

			// spawn actions
			this.timedActions = new TimedAction();
			for (int i = 0; i < this.drones.Count; i++)
			{
				GameObject obj = this.drones[i];
				Drone drone = obj.GetComponent<Drone>();
				if (drone)
				{
					// The divisor counts every spawned object: Damage 30 with 3 drones gives each
					// drone 10 per second.
					drone.SetDamage(this.Damage / this.drones.Count);

					// Drone i warps in at i × 0.1 s, so the fourth drone appears after 0.3 s.
					this.timedActions.AddAction(i * 0.1f, () =>
					{
						drone.WarpIn();
					});
				}
			}

			this.active = true;
			this.elapsedTime = 0;
		}

		public override void Deactivate()
		{
			this.active = false;

			// go through drones
			for (int i = 0; i < drones.Count; i++)
			{
				GameObject obj = this.drones[i];
				Drone drone = obj.GetComponent<Drone>();

				// Each closure captures that iteration's obj, so every drone unparents and returns
				// its own object only after its WarpOut animation ends.
				drone.WarpOut(() =>
				{
					obj.transform.SetParent(null);	// release parent
					PooledObjectManager.ReleaseManagedObject(obj);		// release from pool event this means we can invoke it multiple times
				});
			}

			// The list is emptied at once, while the drones finish their animations and release
			// themselves through the callbacks.
			this.drones.Clear();
		}

		public override bool IsActive()
		{
			return active;
		}

		public override float GetTimeLeft()
		{
			// Can dip slightly below zero, because elapsedTime passes Duration by up to one frame
			// before Deactivate stops it.
			return Duration - elapsedTime;
		}

		public override float GetDuration()
		{
			return Duration;
		}

		public override AbilityType GetAbilityType()
		{
			return AbilityType.Drone;
		}

		public List<PrefetchInfo> GetPrefetchObjects()
		{
			return new List<PrefetchInfo>() { new PrefetchInfo() { Prefab = this.DronePrefab, Count = this.Count } };
		}

	}
}
