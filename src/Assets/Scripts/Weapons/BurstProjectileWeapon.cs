/*
 * Fires a weapon that, while active and on screen, waits StartDelay, fires one shot every
 * BurstDelay until the magazine is spent, waits effectiveReloadTime and repeats. Each shot
 * launches one pooled projectile or a spread of SimultaneousBullets. A single elapsedTime
 * accumulator drives the start, reload and burst phases, and each phase subtracts its threshold so
 * leftover time carries forward. Balancing factors go back to neutral and are re-read from a
 * parent IBalancingProvider on enable, on ActivateWeapon and on ForceDeactive. BurstCompleted
 * fires whenever a magazine empties, and the cycle keeps running unless a listener deactivates the
 * weapon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace aldetor
{
	public class BurstProjectileWeapon : MonoBehaviour, balancing.IBalancingAware, IDeathContextAware, IPrefetchable, IWeapon
	{

		public float BulletSpeed = 10f;
		public float LifeTime = 5;
		public float Damage = 10f;
		public float BurstDelay = 0.1f;

		public int MagazineSize = 5;
		public float ReloadTime = 2f;

		public int SimultaneousBullets = 1;

		public bool OnDeathWeapon = false;
		public WeaponType DefaultWeaponType;

		public List<AudioClip> Sound = new List<AudioClip>();
		public bool PlaySound = false;
		private AudioSource audioSource;

		public UniqueId Projectile;
		public DamageType ProjectileDamageType;

		public bool SeeksPlayer = false;
		public float SeekStrength = 0;
		public float SeekTimeLimit = 0;
		public SeekLimitType seekLimitType = SeekLimitType.SECONDS;
		public float seekLimitValue = 0;

		public float StartDelay = 0;

		public bool TargetPlayer = false;
		public float MaxTargetAngle = 30;

		public float SpreadAngle = 0;
		public float SpreadAngleRandomness = 0;

		/// <summary>
		/// Raised synchronously from Update, so a handler may call DeactivateWeapon before the next
		/// frame.
		/// </summary>
		public event Action<BurstProjectileWeapon> BurstCompleted;

		private WeaponType weaponType;

		public List<Vector3> ControllPoints;

		private DeathContext context;

		public void SetDeathContext(DeathContext _context)
		{
			context = _context;
		}

		private Camera mainCamera;
		/// <summary>
		/// burstActive, isWaiting and mainStateActive select which phase Update advances; active
		/// gates the start-delay and reload phases.
		/// </summary>
		private bool burstActive;
		private int firedBullets;
		private bool active;
		private int controllPointIdx;
		private float elapsedTime;
		private bool mainStateActive;
		private bool isWaiting;
		private bool forcedDeactivated;
		private float forcedDeactivationDuration;

		#region balancing

		private float damageFactor = 1;
		private float reloadTimeFactor = 1;
		private float bulletSpeedFactor = 1;
		/// <summary>
		/// A value of -1 means no override; launchBullet uses it only when it is above zero.
		/// </summary>
		private float seekOverwrite = -1;
		/// <summary>
		/// A value of -1 means no override; Update uses it whenever it is zero or more.
		/// </summary>
		private float randomOverwrite = -1;
		private float staticReloadTimeDecrease = 0;
		private int additionalMagazinSize = 0;


		public WeaponType WeaponType
		{
			get { return this.weaponType; }
		}

		private float effectiveReloadTime
		{
			get
			{
				// For ReloadTime 2, factor 0.5 and a static decrease of 0.2, the result is 0.8 s,
				// never below 0.06 s.
				return Mathf.Max(0.06f, (this.ReloadTime * reloadTimeFactor) - staticReloadTimeDecrease);
			}
		}

		public void UpdateBalancing()
		{
			// Without a provider, the neutral values set by resetWeapon stay in force.
			balancing.IBalancingProvider balancingProvider = this.gameObject.GetNextParentComponent<balancing.IBalancingProvider>();
			if (balancingProvider != null)
			{
				balancing.BalancingProvider prov = balancingProvider.GetBalancing();
				int level = balancingProvider.GetLevel();
				aldetor.balancing.WeaponBaseBalancing wpnBalancing = prov.GetBalancing<aldetor.balancing.WeaponBaseBalancing>(this.weaponType);

				if (wpnBalancing != null)
				{
					this.damageFactor = wpnBalancing.GetDamageFactor();
					this.reloadTimeFactor = wpnBalancing.GetReloadFactor();
					this.additionalMagazinSize = wpnBalancing.GetMagazineIncrement();
				}

				aldetor.balancing.BulletBalancing bulletBalancing = prov.GetBalancing<aldetor.balancing.BulletBalancing>(this.weaponType);

				if (bulletBalancing != null)
				{
					this.bulletSpeedFactor = bulletBalancing.GetSpeedFactor();
				}

				aldetor.balancing.WeaponSeekBalancing weaponSeek = prov.GetBalancing<aldetor.balancing.WeaponSeekBalancing>(this.weaponType);

				if (weaponSeek != null)
				{
					this.seekOverwrite = weaponSeek.GetSeekStrength();
				}

				aldetor.balancing.WeaponRandomBalancing weaponRandom = prov.GetBalancing<aldetor.balancing.WeaponRandomBalancing>(this.weaponType);

				if (weaponRandom != null)
				{
					this.randomOverwrite = weaponRandom.GetRandomness();
				}
			}
		}

		/// <summary>
		/// Returns the weapon to idle and neutral balancing; this also drops any
		/// AddStaticReloadTimeDecrease total, so such decreases must be re-added after each reset.
		/// </summary>
		private void resetWeapon()
		{
			this.burstActive = false;
			this.firedBullets = 0;
			this.active = false;
			this.elapsedTime = 0;
			this.mainStateActive = false;
			this.isWaiting = false;

			// reset balancing
			this.damageFactor = 1;
			this.reloadTimeFactor = 1;
			this.additionalMagazinSize = 0;
			this.bulletSpeedFactor = 1;
			this.seekOverwrite = -1;
			this.randomOverwrite = -1;
			this.staticReloadTimeDecrease = 0;
			// Restarting the count restarts the on-hit particle cadence.
			shootCounter = 0;

			UpdateBalancing();
		}

		#endregion

		public void AddStaticReloadTimeDecrease(float _val)
		{
			this.staticReloadTimeDecrease += _val;
		}

		public void SetWeaponType(WeaponType _type)
		{
			weaponType = _type;
		}

		public float GetDamage()
		{
			return Damage;
		}

		private bool isTimeScaleUnconstrained = false;

		public void SetTimeScaleUnconstrained(bool _val)
		{
			this.isTimeScaleUnconstrained = _val;
		}

		private int onHitParticleFrequency = 1;

		public void SetPlayerWeaponConfig(PlayerWeaponConfig _config)
		{
			// A frequency of 0 turns on-hit particles off; N gives them to every Nth launched
			// projectile.
			onHitParticleFrequency = _config.GetOnHitParticleFrequence(QualityManager.Instance.WeaponHitQuality);
		}

		void Awake()
		{
			this.weaponType = this.DefaultWeaponType;

			this.mainCamera = Camera.main;
		}

		void OnEnable()
		{
			// After enable the weapon is idle until ActivateWeapon or Shoot is called.
			this.resetWeapon();

			if (this.PlaySound)
			{
				// Uses an AudioSource found by searching up from this object, and adds one here if
				// none is found.
				this.audioSource = this.gameObject.GetComponentInParent<AudioSource>();
				if (this.audioSource == null)
				{
					audioSource = this.gameObject.AddComponent<AudioSource>();
				}
			}
		}

		public void Shoot()
		{
			// The burst branch in Update does not check active, so this fires one visible burst
			// even on an inactive weapon; the reload that would follow needs active.
			this.burstActive = true;
		}

		public void AddReloadFactor(float _factor)
		{

		}

		public void RemoveReloadFactor(float _factor)
		{

		}

		/// <summary>
		/// The weapon is reset and marked active, but Update returns early until _seconds of warped
		/// time pass, then it starts again from StartDelay.
		/// </summary>
		public void ForceDeactive(float _seconds)
		{
			forcedDeactivated = true;
			forcedDeactivationDuration = _seconds;
			resetWeapon();
			active = true;
		}

		private void launchBullet(float _rotY)
		{
			Vector3 pos = GameUtil.ProjectToLevelPlane(this.mainCamera, transform.position);
			Vector3 forward = transform.rotation * Vector3.forward;
			// Only the horizontal part of the weapon's forward is kept, so the projectile flies
			// level in the XZ plane.
			Quaternion rot = Quaternion.FromToRotation(Vector3.forward, new Vector3(forward.x, 0, forward.z));
			GameObject projectile = PooledObjectManager.GetManagedObjectById(this.Projectile.ID, pos, rot);


			// if our projectile should turn to player we do this here
			if (this.TargetPlayer)
			{
				PlayerShip ps = LevelManager.Instance.Player;
				Vector3 dir = ps.transform.position - pos;
				Quaternion toPlayerRotation = Quaternion.FromToRotation(Vector3.forward, dir);
				// The turn toward the player is capped at MaxTargetAngle degrees: with 30, a
				// player 50 degrees off gets a 30-degree turn.
				projectile.transform.rotation = Quaternion.RotateTowards(projectile.transform.rotation, toPlayerRotation, this.MaxTargetAngle);
			}

			// The spread angle is applied after targeting, as a turn about the projectile's own y
			// axis.
			Quaternion rotation = Quaternion.Euler(0, _rotY, 0);
			projectile.transform.rotation *= rotation;

			IProjectile projectileComp = projectile.GetComponent<IProjectile>();
			projectileComp.SetDamage(this.Damage * damageFactor, this.ProjectileDamageType);
			projectileComp.SetTimeScaleUnconstrained(this.isTimeScaleUnconstrained);
			projectileComp.SetLifeTime(this.LifeTime);
			projectileComp.SetSpeed(this.BulletSpeed * bulletSpeedFactor);
			projectileComp.SetContext(context);

			if (this.onHitParticleFrequency == 0)
			{
				projectileComp.SetOnHitParticleState(false);
			}
			else if (this.shootCounter % onHitParticleFrequency == 0)
			{
				projectileComp.SetOnHitParticleState(true);
			}
			else
			{
				projectileComp.SetOnHitParticleState(false);
			}

			// if we have points to travel through for this turret we create the path here
			if (this.ControllPoints.Count > 0)
			{
				List<Vector3> path = new List<Vector3>();
				// The path starts at the weapon's own position, not at the projected spawn point.
				Vector3 startPoint = gameObject.transform.position;

				path.Add(startPoint);
				Vector3 controllpoint = this.ControllPoints[controllPointIdx];
				this.controllPointIdx++;
				if (this.controllPointIdx >= ControllPoints.Count)
				{
					this.controllPointIdx = 0;
				}

				Vector3 controllPointPos = this.transform.position + (transform.rotation * controllpoint);
				path.Add(controllPointPos);

				projectileComp.SetStartPath(path);
			}
			else
			{   // else we just fire it forward
				List<Vector3> path = new List<Vector3>();
				Vector3 startPoint = gameObject.transform.position;

				path.Add(startPoint);
				// The second path point lies one unit along the weapon's forward.
				Vector3 forwardPoint = this.transform.position + (this.transform.rotation * Vector3.forward);

				path.Add(forwardPoint);
				projectileComp.SetStartPath(path);
			}

			// if bullet should get curved in air we make it seek player here
			if (this.SeeksPlayer)
			{
				if (seekOverwrite > 0)
				{
					projectileComp.SeekPlayer(this.seekOverwrite, this.seekLimitType, this.seekLimitValue);
				}
				else
				{
					projectileComp.SeekPlayer(this.SeekStrength, this.seekLimitType, this.seekLimitValue);
				}
			}

			// Counts launched projectiles, so a three-bullet spread advances it by three.
			shootCounter++;

			// play bullet sound
			if (this.PlaySound)
			{
				// The integer Range excludes its upper bound, so any clip can be picked; Sound
				// must be non-empty when PlaySound is set.
				this.audioSource.PlayOneShot(this.Sound[UnityEngine.Random.Range(0, this.Sound.Count)]);
			}

		}


		private bool isVisible()
		{
			return GameUtil.IsInVisiblilityRectangle(this.mainCamera, this.transform.position);
		}

		public bool forceXYPlane = false;

		private int shootCounter = 0;

		void Update()
		{
			float warpedTime = Time.deltaTime;
			if (isTimeScaleUnconstrained)
			{
				// Weapons flagged unconstrained follow TimeManager.UnconstrainedTimeScale instead
				// of the regular time scale.
				warpedTime *= TimeManager.UnconstrainedTimeScale;
			}
			else
			{
				warpedTime *= TimeManager.TimeScale;
			}

			// The forced pause counts down even off screen, and elapsedTime is frozen meanwhile.
			if (forcedDeactivated)
			{
				forcedDeactivationDuration -= warpedTime;
				if (forcedDeactivationDuration <= 0)
				{
					forcedDeactivated = false;
				}
				return;
			}
			else if (!isVisible())
			{
				return;
			}

			this.elapsedTime += warpedTime;

			// initial start delay
			if (this.active && !this.mainStateActive && this.elapsedTime >= StartDelay)
			{
				// Subtracting StartDelay rather than zeroing keeps the overshoot for the first
				// burst delay.
				this.elapsedTime -= this.StartDelay;
				this.mainStateActive = true;
				this.isWaiting = false;
				this.firedBullets = 0;
				this.burstActive = true;
			}

			// reload after a burst
			if (this.active && this.mainStateActive && this.isWaiting)
			{
				if (this.elapsedTime >= this.effectiveReloadTime)
				{
					this.elapsedTime -= this.effectiveReloadTime;
					this.isWaiting = false;
					this.burstActive = true;
					this.firedBullets = 0;
				}
			}

			// bullet stream while bursting
			if (this.burstActive && this.elapsedTime >= this.BurstDelay)
			{
				this.elapsedTime -= this.BurstDelay;
				// fire the bullets here
				if ((this.MagazineSize + this.additionalMagazinSize) > 0)
				{
					float rand = this.SpreadAngleRandomness;
					if (this.randomOverwrite >= 0)
					{
						rand = this.randomOverwrite;
					}

					if (this.SimultaneousBullets > 1)
					{
						// Spread 60 with 3 bullets gives -30, 0 and 30 degrees; spread 360 with 4
						// bullets uses step 90, giving -180, -90, 0 and 90 with no duplicate at
						// ±180.
						float mid = -this.SpreadAngle * 0.5f;
						float step = this.SpreadAngle / (this.SimultaneousBullets - 1);
						if (this.SpreadAngle >= 360f)
						{
							step = this.SpreadAngle / this.SimultaneousBullets;
						}

						for (int i = 0; i < this.SimultaneousBullets; i++)
						{
							// Each bullet gets its own uniform jitter within ±rand degrees.
							launchBullet(mid + (i * step) + UnityEngine.Random.Range(-rand, rand));
						}
					}
					else
					{
						launchBullet(UnityEngine.Random.Range(-rand, rand));
					}
					// firedBullets counts shots, so a spread shot uses only one magazine round.
					this.firedBullets++;
				}

				if (this.firedBullets >= (this.MagazineSize + this.additionalMagazinSize))
				{
					this.burstActive = false;
					this.firedBullets = 0;
					this.isWaiting = true;

					// tell everyone that we burst
					if (this.BurstCompleted != null)
					{
						this.BurstCompleted(this);
					}
				}
			}
		}

		public List<PrefetchInfo> GetPrefetchObjects()
		{
			// A fixed 128 projectiles are pooled, whatever the magazine or spread settings.
			return new List<PrefetchInfo>() { new PrefetchInfo() { Prefab = this.Projectile, Count = 128 } };
		}

		public void ActivateWeapon(bool _withoutAnimation = false)
		{
			// The reset re-reads balancing and clears timers, so activation always begins with
			// StartDelay.
			resetWeapon();
			active = true;
		}

		public void DeactivateWeapon(bool _withoutAnimation = false)
		{
			// Stops firing without a reset, leaving elapsedTime and the phase flags as they are.
			this.active = false;
			this.burstActive = false;
		}

		public bool isOnDeathWeapon()
		{
			return this.OnDeathWeapon;
		}

	}
}
