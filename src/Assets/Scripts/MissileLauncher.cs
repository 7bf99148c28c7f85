/*
 * Fires homing missiles on a repeating reload cycle while the weapon is active. Update adds up
 * scaled frame time, and each time the total passes ReloadTime times the reload factor it calls
 * Shoot. Shoot launches one missile through the next entry of ControlPoints, going round the list
 * in turn. Each missile comes from the object pool with balanced damage and a two-point start
 * path: the launcher position, then the control point turned by the launcher's rotation. If an
 * enemy is found, that enemy becomes its target. UpdateBalancing reads the damage and reload
 * factors for the type given to SetWeaponType, so SetWeaponType has to be called first.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using aldetor.balancing;

namespace aldetor
{
    public class MissileLauncher : MonoBehaviour, IBalancingAware, IPrefetchable, IWeapon
    {
        public float ReloadTime;
        public List<Vector3> ControlPoints;
        public UniqueId Projectile;
        public float Damage;
        /// <summary>
        /// Index into ControlPoints of the control point the next missile uses; it wraps back to 0
        /// after the last entry.
        /// </summary>
        private int level = 1;
        private int controllPointIdx = 0;
        /// <summary>
        /// Both factors start at 1, so a launcher that never gets balancing uses the raw Damage and
        /// ReloadTime.
        /// </summary>
        private float damageFactor = 1.0f;
        private float reloadFactor = 1.0f;
        /// <summary>
        /// Keeps the leftover time after each shot, so the firing rhythm does not drift with frame
        /// length.
        /// </summary>
        private float elapsedTime = 0.0f;
        private bool active = false;
        private WeaponType weaponType;
        private bool isTimeScaleUnconstrained = false;

        public void UpdateBalancing()
        {
            // Searches up the parent chain; if no provider or balancing entry is found, the
            // factors keep their current values.
            IBalancingProvider balancingProvider = GameUtil.GetNextParentComponent<IBalancingProvider>(gameObject);
            if (balancingProvider != null)
            {
                BalancingProvider provider = balancingProvider.GetBalancing();
                if (provider != null)
                {
                    // The lookup is keyed by weaponType, which holds its default value until
                    // SetWeaponType is called.
                    WeaponBaseBalancing weaponBalancing = provider.GetBalancing<WeaponBaseBalancing>(weaponType);
                    if (weaponBalancing != null)
                    {
                        damageFactor = weaponBalancing.GetDamageFactor();
                        reloadFactor = weaponBalancing.GetReloadFactor();
                    }
                }
            }
        }

        void OnEnable()
        {
            // Restarting the timer on enable means the first shot comes one full reload period
            // after activation, not at once.
            elapsedTime = 0.0f;
        }

        bool LaunchMissile(Vector3 _controlPoint)
        {
            // Can return null; the missile is still launched, with no target, and picks its own
            // target later.
            GameObject nearestEnemy = EnemyManager.Instance.GetNearestSelectableEnemy(transform.position, new Vector2(0.1f,0.1f), new Vector2(0.9f,0.9f));
            GameObject missile = PooledObjectManager.GetManagedObjectById(Projectile.ID, transform.position, transform.rotation);

            MissileProjectile proj = missile.GetComponent<MissileProjectile>();
            proj.SetTimeScaleUnconstrained(isTimeScaleUnconstrained);
            proj.SetDamage(Damage*damageFactor, DamageType.Projectile);

            List<Vector3> path = new List<Vector3>();

            // Startpoint is weapons position
            path.Add(transform.position);
            
            // Add control point relative to ship rotation
            Vector3 cp = transform.position + transform.rotation * _controlPoint;
            path.Add(cp);

            // Only these two points are passed; the projectile itself appends the target position
            // when it builds its spline.
            proj.SetStartPath(path);

            if (nearestEnemy)
            {
                Destructible destructible = nearestEnemy.GetComponent<Destructible>();
                // Registers the missile's damage as pending on the target before the hit, using
                // the same balanced value given to the projectile.
                destructible.AddFutureDamage(Damage*damageFactor);

                Enemy enemy = nearestEnemy.GetComponent<Enemy>();
                proj.SetTarget(enemy);
                return true;
            }
            return true;
        }

        void Update()
        {
            if (active)
            {
                float dt = Time.deltaTime;
                // Launchers flagged unconstrained follow TimeManager.UnconstrainedTimeScale; all
                // others follow TimeManager.TimeScale.
                if (isTimeScaleUnconstrained)
                {
                    dt *= TimeManager.UnconstrainedTimeScale;
                }
                else
                {
                    dt *= TimeManager.TimeScale;
                }

                elapsedTime += dt;

                // At most one missile per frame; for example, ReloadTime 2 with reloadFactor 0.5
                // gives a period of 1, so elapsed 1.03 fires once and leaves 0.03.
                if (elapsedTime >= ReloadTime * reloadFactor)
                {
                    elapsedTime -= (ReloadTime * reloadFactor);
                    Shoot();
                }
            }
        }

        public void Shoot()
        {
            // ControlPoints must hold at least one entry, or indexing it throws.
            LaunchMissile(ControlPoints[controllPointIdx]);

            // Switch to next controlpoint
            controllPointIdx++;
            
            // Wraparound
            if (controllPointIdx >= ControlPoints.Count)
            {
                controllPointIdx = 0;
            }
        }
        
        /// <summary>
        /// Asks the pool to prepare two instances of the missile prefab.
        /// </summary>
        public List<PrefetchInfo> GetPrefetchObjects()
        {
            return new List<PrefetchInfo>() {
                new PrefetchInfo() { Prefab = this.Projectile, Count = 2 }
            };
        }

        /// <summary>
        /// Only sets the flag that Update checks; the animation parameter is not read.
        /// </summary>
        public void ActivateWeapon(bool _withoutAnimation = false)
        {
            active = true;
        }

        public void DeactivateWeapon(bool _withoutAnimation = false)
        {
            active = false;
        }

        public void AddReloadFactor(float _factor)
        {
            
        }

        public void RemoveReloadFactor(float _factor)
        {
            
        }

        public void ForceDeactive(float _seconds)
        {
           
        }

        public bool isOnDeathWeapon()
        {
            return false;
        }

        /// <summary>
        /// Must be called before UpdateBalancing, which looks up balancing by this type.
        /// </summary>
        public void SetWeaponType(WeaponType _type)
        {
            weaponType = _type;
        }

        public float GetDamage()
        {
            return 0.0f;
        }

        public void SetTimeScaleUnconstrained(bool _val)
        {
            // Stored here and passed on to every missile launched afterwards.
            isTimeScaleUnconstrained = _val;
        }

        public void SetPlayerWeaponConfig(PlayerWeaponConfig _config)
        {
            
        }
    }
}
