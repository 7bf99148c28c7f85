/*
 * Launches ProjectileCount missiles per activation, one every ProjectileDelay seconds of scaled
 * time, each from the player through a cycling list of control points. Shoot picks targets in
 * advance, reserves future damage on them and queues them. Update's timer then launches missiles,
 * which take queued enemies first-in first-out and fall back to a fresh nearest-enemy lookup.
 * pendingProjectiles adds up across Shoot calls, so activating during a volley lengthens it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace aldetor
{
	public class MissileAbility : Ability, ILevelable, IPrefetchable
	{
		public List<Vector3> ControlPoints;
		public UniqueId Projectile;

		public int ProjectileCount = 1;
		public float ProjectileDelay = 0.1f;
		public BalancingFormula Damage;

		private int pendingProjectiles = 0;
		private float timeToNextProjectile;

		private int lastControlPointIdx = 0;

		private int level = 1;

		private List<Enemy> queuedEnemies = new List<Enemy>();

		void OnEnable()
		{

		}

		void Update()
		{
			base.Update();

			if (this.pendingProjectiles > 0)
			{
				float deltaTime = Time.deltaTime * TimeManager.TimeScale;
				this.timeToNextProjectile -= deltaTime;
				if (this.timeToNextProjectile < 0)
				{
					// Adding the delay instead of assigning it keeps the overshoot: a timer at
					// -0.03 with a 0.1 delay becomes 0.07.
					timeToNextProjectile += ProjectileDelay;
					LaunchMissile();
					this.pendingProjectiles -= 1;
					if (this.pendingProjectiles <= 0)
					{
						// Resetting to zero lets the first missile of the next volley launch on
						// the next frame.
						this.timeToNextProjectile = 0;
					}
				}
			}
		}

		public void Shoot()
		{
			// schedule more
			this.pendingProjectiles = this.pendingProjectiles + ProjectileCount;

			for (int i = 0; i < ( ProjectileCount);i++)
			{
				GameObject target = EnemyManager.Instance.GetNearestSelectableEnemy(transform.position, new Vector2(0, 0), new Vector2(1, 1));
				// A queue entry is added only when a target is found, so missiles without an entry
				// pick their target at launch.
				if (target)
				{
					Destructible dest = target.GetComponent<Destructible>();
					dest.AddFutureDamage(this.Damage.GetValueByLevel(level));

					Enemy enemy = target.GetComponent<Enemy>();
					this.queuedEnemies.Add(enemy);
				}
			}
		}

		private bool LaunchMissile()
		{
			Transform playerTransform = LevelManager.Instance.Player.transform;

			GameObject projectile = PooledObjectManager.GetManagedObjectById(this.Projectile.ID, playerTransform.position, Quaternion.identity);
			MissileProjectile missileProjectileComp = projectile.GetComponent<MissileProjectile>();
			missileProjectileComp.SetDamage(this.Damage.GetValueByLevel(level), DamageType.Projectile);

			List<Vector3> path = new List<Vector3>();
			path.Add(playerTransform.position);
			// The control point is rotated by the player's rotation, so the curve bends the same
			// way relative to the ship's heading.
			Vector3 controllPointPos = playerTransform.position + (playerTransform.rotation * ControlPoints[this.lastControlPointIdx]);
			path.Add(controllPointPos);
			missileProjectileComp.SetStartPath(path);

			Enemy enemy = null;

			if (queuedEnemies.Count > 0)
			{
				enemy = queuedEnemies[0];
				queuedEnemies.RemoveAt(0);
			}

			// Runs when the queue is empty, or when the queued object had no Enemy component.
			if (enemy == null)
			{
				GameObject target = EnemyManager.Instance.GetNearestSelectableEnemy(playerTransform.position, new Vector2(0, 0), new Vector2(1, 1));
				if (target)
				{
					Destructible dest = target.GetComponent<Destructible>();
					dest.AddFutureDamage(this.Damage.GetValueByLevel(level));
					enemy = target.GetComponent<Enemy>();
				}
			}

			if (enemy)
			{
				missileProjectileComp.SetTarget(enemy);
			}

			// With three control points, successive missiles use indices 0, 1, 2, 0, …;
			// ControlPoints needs at least one entry.
			this.lastControlPointIdx++;

			if (this.lastControlPointIdx >= this.ControlPoints.Count)
			{
				this.lastControlPointIdx = 0;
			}

			return true;
		}

		public List<PrefetchInfo> GetPrefetchObjects()
		{
			// Twice the volley size is pooled, e.g. 6 projectiles for ProjectileCount 3.
			return new List<PrefetchInfo>() { new PrefetchInfo() { Prefab = this.Projectile, Count = 2 *ProjectileCount }};
		}

		public void SetLevel(int _level)
		{
			this.level = _level;
		}

		public int GetLevel()
		{
			return this.level;
		}

		public override void Activate()
		{
			this.Shoot();
		}

		public override void Deactivate()
		{
		}

		public override bool IsActive()
		{
			return false;
		}

		public override float GetTimeLeft()
		{
			return 0;
		}

		public override float GetDuration()
		{
			return 0;
		}

		public override AbilityType GetAbilityType()
		{
			return AbilityType.Missile;
		}
	}
}
