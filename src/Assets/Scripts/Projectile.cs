/*
 * Pooled projectiles that fly straight and are updated in one place. Each Projectile registers
 * with the ProjectileManager singleton in Awake and unregisters in OnDestroy.
 * ProjectileManager.CallUpdate, driven by ProjectileManagerBehaviour, calls Update_internal on
 * each registered projectile, and inactive pooled ones return early. A step moves the rigidbody
 * forward at speed, may first turn it toward the player within the seek limits, and, for relative
 * projectiles, adds the player ship's position change. A projectile goes back to the pool when its
 * lifetime ends, when it is off screen, when it becomes invisible, or on any trigger contact.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace aldetor
{
    public class ProjectileManager
    {
        /// <summary>
        /// Created on first access through Instance.
        /// </summary>
        static ProjectileManager instance = null;
        /// <summary>
        /// Holds pooled, disabled projectiles too; an entry is removed only when its object is
        /// destroyed.
        /// </summary>
        private List<Projectile> knownObjects = new List<Projectile>();
        public static ProjectileManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ProjectileManager();
                }

                return instance;
            }
        }

        public void Add(Projectile _proj)
        {
            knownObjects.Add(_proj);
        }

        public void Remove(Projectile _proj)
        {
            knownObjects.Remove(_proj);
        }

        public void CallUpdate(float _dt)
        {
            for (int i = 0; i < knownObjects.Count; i++)
            {
                // Hands over unscaled time; each projectile applies its own time scale.
                knownObjects[i].Update_internal(_dt);
            }
        }
    }

    public class Projectile : MonoBehaviour, ISanityCheck, IPrefetchable, IProjectile
    {
        private float speed = 0.0f;
        private Transform myTransform;
        private GameStateManager gameManager;
        /// <summary>
        /// When set, the player ship's per-frame position change is added to the projectile's own
        /// movement.
        /// </summary>
        public bool relative = false;
        private PlayerShip player;
        private DamageType damageType = DamageType.Projectile;
        private bool seekPlayer = false;
        private float seekRotationLimit = 0.0f;
        private SeekLimitType seekType = SeekLimitType.Infinite;
        private float seekLimitValue = 0.0f;
        private float elapsedTime = 0.0f;
        private bool isTimeScaleUnconstrained = false;

        public UniqueId OnHitParticleSystem;

        /// <summary>
        /// SetLifeTime changes only this value; the remaining lifetime takes it up at the next
        /// OnEnable or the first Start.
        /// </summary>
        private float lifeTime = 2.0f;
        private float remainingLifeTime = 2.0f;
        private float damage = 1.0f;
        private bool onHitParticlesEnabled = true;
        private DeathContext deathContext;
        private Rigidbody rigidbody;
        private Camera mainCamera;
        private bool isActive = false;
        private Animation[] childAnimations;
        public void SetContext(DeathContext _context)
        {
            deathContext = _context;
        }

        public void SetOnHitParticleState(bool _enabled)
        {
            onHitParticlesEnabled = _enabled;
        }

        public void SetSpeed(float _speed)
        {
            speed = _speed;
        }

        public void SeekPlayer(float _rotationLimit, SeekLimitType _type, float _seekLimitValue)
        {
            // OnEnable clears seekPlayer, so this has to be called after each spawn from the pool.
            seekPlayer = true;
            seekRotationLimit = _rotationLimit;
            seekType = _type;
            seekLimitValue = _seekLimitValue;
        }
        public void SetStartPath(List<Vector3> _path)
        {
            // No op
        }

        void Awake()
        {
            mainCamera = Camera.main;
            childAnimations = GetComponentsInChildren<Animation>();
            ProjectileManager.Instance.Add(this);
        }

        void OnDestroy()
        {
            ProjectileManager.Instance.Remove(this);
        }

        void Start()
        {
            myTransform = transform;
            remainingLifeTime = lifeTime;
        }

        public void SetTimeScaleUnconstrained(bool _val)
        {
            isTimeScaleUnconstrained = _val;
        }

        public void SetLifeTime(float _lifeTime)
        {
            lifeTime = _lifeTime;
        }

        public void Update_internal(float _dt)
        {            
            // Mirrors the enabled state, so the manager's calls do nothing for projectiles sitting
            // in the pool.
            if (!isActive)
            {
                return;
            }
            
            float dt = _dt;
            if (isTimeScaleUnconstrained)
            {
                dt *= TimeManager.UnconstrainedTimeScale;
            }
            else
            {
                dt *= TimeManager.TimeScale;
            }

            elapsedTime += dt;
            
            if (seekPlayer)
            {
                bool needSeek = true;

                Vector3 playerPosition = LevelManager.Instance.Player.transform.position;
                // Range is checked every step, so a projectile that comes back within
                // seekLimitValue starts seeking again.
                if (seekType == SeekLimitType.Range)
                {
                    float dist = (playerPosition - rigidbody.position).magnitude;
                    if (dist > seekLimitValue)
                    {
                        needSeek = false;
                    }
                }

                // Time limit: seeking stops for good once elapsed scaled time passes
                // seekLimitValue; Infinite applies neither limit.
                if (seekType == SeekLimitType.Time)
                {
                    if (elapsedTime > seekLimitValue)
                    {
                        needSeek = false;
                    }
                }

                if (needSeek)
                {
                     
                    Vector3 dir = playerPosition - rigidbody.position;
                    Quaternion dirQuat = Quaternion.FromToRotation(Vector3.forward, dir);
                    
                    // Turns at most seekRotationLimit times dt degrees; for example, 180 at dt
                    // 0.016 gives 2.88 degrees.
                    Quaternion newRotation = Quaternion.RotateTowards(rigidbody.rotation,
                        dirQuat, seekRotationLimit*dt);
                    // Keeps only the yaw, so seeking projectiles stay in the horizontal plane.
                    newRotation = Quaternion.Euler(0.0f, newRotation.eulerAngles.y, 0.0f);
                    rigidbody.rotation = newRotation;
                }
            }
            if (relative)
            {
                Vector3 translationInRelReference = rigidbody.rotation * Vector3.forward * speed * dt;

                rigidbody.position += translationInRelReference + LevelManager.Instance.Player.ShipDeltaPosition;
            }
            else
            {
                // Speed starts at 0, so a projectile without SetSpeed does not move.
                rigidbody.position += rigidbody.rotation * Vector3.forward * speed * dt;
            }
            
            remainingLifeTime -= dt;
            if (remainingLifeTime < 0.0f || GameUtil.IsOutOfScreenDestroyable(mainCamera, transform.position))
            {
                // Child animations are stopped before release so a reused projectile does not
                // carry them over.
                if (childAnimations != null)
                {
                    for (int i = 0; i < childAnimations.Length; i++)
                    {
                        childAnimations[i].Stop();
                    }
                }
                
                PooledObjectManager.ReleaseManagedObject(gameObject);
            }
        }

        void OnEnable()
        {
            isActive = true;

            // Clears per-flight state for reuse from the pool.
            remainingLifeTime = lifeTime;
            seekPlayer = false;
            elapsedTime = 0.0f;

            if (LevelManager.Instance)
            {
                player = LevelManager.Instance.Player;
            }

            if (!rigidbody)
            {
                // The rigidbody is fetched on the first enable only; Update_internal needs it for
                // every move.
                rigidbody = GetComponent<Rigidbody>();
            }
        }

        void OnDisable()
        {
            isActive = false;
        }

        public void SetDamage(float _damage, DamageType _damageType)
        {
            damage = _damage;
            damageType = _damageType;
        }

        void OnBecameInvisible()
        {
            // Returns the projectile to the pool as soon as no camera renders it.
            PooledObjectManager.ReleaseManagedObject(gameObject);
        }
        
        void OnTriggerEnter(Collider collider)
        {
            // Any trigger contact releases the projectile, but damage and hit effects happen only
            // inside the visibility rectangle.
            PooledObjectManager.ReleaseManagedObject(gameObject);

            // Only register collisions when projectile has been spawned on screen
            if (GameUtil.IsInVisiblilityRectangle(mainCamera, transform.position))
            {
                IDamageable d = GameUtil.GetNextParentComponent<IDamageable>(collider.gameObject);
                if (d != null)
                {
                    d.AddDamage(damage, damageType, false, deathContext);
                }

                if (this.OnHitParticleSystem != null && onHitParticlesEnabled)
                {
                    PooledObjectManager.GetManagedObjectById(this.OnHitParticleSystem.ID,
                        transform.position,
                        Quaternion.identity);
                }
            }
        }

        #region Sanity Check Interface
        /// <summary>
        /// Checks the layer and a trigger collider; unlike the missile check, a wrong layer fails
        /// here, and the rigidbody is not checked.
        /// </summary>
        public bool DoSanityCheck()
        {
            // All patricles need this specific physics layer
            bool result = true;
            if (gameObject.layer != LayerMask.NameToLayer("Projectile") &&
                gameObject.layer != LayerMask.NameToLayer("EnemyProjectile"))
            {
                Debug.LogWarning("A Projectile should be either in Physics-Layer 'Projectile' or 'EnemyProjectile'.", gameObject);
                result = false;
            }

            Collider col = GetComponent<Collider>();
            if (!col)
            {
                Debug.LogWarning( "A Projectile needs a collider!", gameObject);
                result = false;
            }
            else if (!col.isTrigger)
            {
                Debug.LogWarning( "Projectile Collider has to be a Trigger!", gameObject);
                result = false;
            }

            return result;
        }
        #endregion

        public List<PrefetchInfo> GetPrefetchObjects()
        {
            List<PrefetchInfo> result = new List<PrefetchInfo>();

            // Without an on-hit effect the list is empty.
            if (this.OnHitParticleSystem != null)
            {
                result.Add(new PrefetchInfo() { Prefab = this.OnHitParticleSystem, Count = 1 });
            }

            return result;
        }
    }
}
