/*
 * Pooled homing missile that flies along a spline rebuilt every frame from its start path and,
 * while it has one, the current target's position. The distance flown is total elapsed scaled time
 * times speed, and a fresh iterator is advanced that far from the start each frame. When the
 * target explodes, or while it has none, it takes the nearest enemy, registers its damage as
 * pending there, and appends its own position to the start path, so the new curve bends from that
 * point. Without a target it follows the start path, then flies straight along its last heading.
 * In that state it returns to the pool after five seconds or once off screen. Damage is dealt only
 * on touching the current target's collider. SetStartPath has to run before the first Update.
 */
using UnityEngine;
using System.Collections.Generic;

namespace aldetor {
    public class MissileProjectile : MonoBehaviour, ISanityCheck, IPrefetchable, IProjectile
    {
        /// <summary>
        /// Units per second of scaled time; at 80, after 0.5 seconds the missile sits 40 units
        /// along its spline.
        /// </summary>
        private float speed = 80.0f;
        private Enemy target = null;
        private Transform myTransform;
        private LineRenderer lineRenderer;
        private SplineIterator splineIterator;
        /// <summary>
        /// Heading kept for straight flight once the spline end is passed with no target.
        /// </summary>
        private Vector3 lastDirection = Vector3.forward;
        /// <summary>
        /// Counts down only during frames without a target; OnEnable resets it to 5.
        /// </summary>
        private float destructionTime = 5.0f;
        
        public UniqueId MissileTrail;

        [HideInInspector]
        private float damage = 0.0f;
        /// <summary>
        /// Points carry their list index as time; points appended during retargeting and the live
        /// target point use 99.
        /// </summary>
        private List<PointWithTime> startPath = null;
        private DeathContext deathContext;
        private Camera mainCamera;
        private Trail trail;
        private float elapsedTime = 0.0f;
        private bool endReached = false;
        private bool isTimeScaleUnconstrained = false;
        private DamageType damageType = DamageType.Projectile;
        void Awake()
        {
            // Cached for the off-screen checks during flight without a target.
            mainCamera = Camera.main;
        }

        public void SetContext(DeathContext _context)
        {
            deathContext = _context;
        }

        public void SetOnHitParticleState(bool _enabled)
        {
            
        }

        public void SetDamage(float _damage, DamageType _damageType)
        {
            damage = _damage;
            damageType = _damageType;
        }

        public void SetTimeScaleUnconstrained(bool _val)
        {
            isTimeScaleUnconstrained = _val;
        }

        public void SetLifeTime(float _lifeTime)
        {
            
        }

        public void SetSpeed(float _speed)
        {
          speed = _speed;
        }

        public void SeekPlayer(float _rotationLimit, SeekLimitType _type, float _seekLimitValue)
        {
            
        }

        public void SetTarget(Enemy _target)
        {
            
            // A target that is already destructed is not taken, so target stays as it was and
            // Update searches again next frame.
            Destructible destructible = _target.GetComponent<Destructible>();
            if (!destructible.IsDestructed)
            {
                // The subscription lets OnExplosion switch targets; OnExplosion and OnDisable
                // remove it again.
                destructible.OnExplosion += OnExplosion;
                target = _target;
            }
        }

        void OnExplosion(GameObject _gameObject)
        {
            // Unsubscribes from the exploding target first so it cannot call back into this
            // missile after it is reused from the pool.
            Destructible destructible = target.GetComponent<Destructible>();
            destructible.OnExplosion -= OnExplosion;
            target = null;
            
            GameObject nextEnemy = EnemyManager.Instance.GetNearestEnemy(
                transform.position, 0.0f, Mathf.Infinity);

            if (nextEnemy)
            {
                Enemy nextEnemyScript = nextEnemy.GetComponent<Enemy>();

                Destructible nextEnemyDestructible = nextEnemy.GetComponent<Destructible>();
                // Registers the full damage as pending on the new enemy, as the launcher does for
                // the first target.
                nextEnemyDestructible.AddFutureDamage(damage);
                
                SetTarget(nextEnemyScript);

                // Appending the current position makes the rebuilt spline bend from where the
                // missile was when it switched targets.
                startPath.Add(new PointWithTime()
                {
                    point = transform.position,
                    time = 99.0f
                });
            }
        }

        void Start()
        {
            // Update relies on this cached transform for direction, so it must not run before
            // Start.
            myTransform = transform;
        }

        public void SetStartPath(List<Vector3> _path)
        {
            // Launcher position gets time 0 and the control point gets time 1.
            List<PointWithTime> pointTimes = new List<PointWithTime>();
            for (int i = 0; i < _path.Count; i++)
            {
                pointTimes.Add(new PointWithTime()
                {
                    point = _path[i],
                    time = i
                });
            }

            startPath = pointTimes;

            // A trail is taken from the pool for each launch; OnDisable detaches it and drops the
            // reference.
            GameObject trailObject = PooledObjectManager.GetManagedObjectById(MissileTrail.ID, 
                transform.position, transform.rotation);
            this.trail = trailObject.GetComponent<Trail>();
        }

        void OnEnable()
        {
            // Resets timing and target for reuse from the pool; the old path is cleared so a
            // reused missile does not follow a previous flight.
            destructionTime = 5.0f;
            elapsedTime = 0.0f;
            target = null;
            if (startPath != null)
            {
                startPath.Clear();
            }
        }

        void OnDisable()
        {
            // Removes the explosion handler so a later explosion of the old target does not reach
            // this missile while it sits in the pool.
            if (target)
            {
                Destructible destructible = target.GetComponent<Destructible>();
                destructible.OnExplosion -= OnExplosion;
            }

            target = null;

            if (trail)
            {
                // Detaches the trail before the reference is dropped, so the next launch takes a
                // new trail.
                trail.Detach();
            }

            trail = null;
        }

        void Update()
        {
            // Pauses on a zero or negative TimeManager.TimeScale, even for missiles flagged
            // unconstrained.
            if (TimeManager.TimeScale <= 0.0f)
            {
                return;
            }

            float dt = Time.deltaTime;
            if (isTimeScaleUnconstrained)
            {
                dt *= TimeManager.UnconstrainedTimeScale;
            }
            else
            {
                dt *= TimeManager.TimeScale;
            }

            // Total scaled time since enable; position comes from the whole distance along the new
            // spline, not from a step added to the last position.
            elapsedTime += dt;

            // Also runs on the first frame when the launcher found no enemy, so a missile launched
            // without a target can still get one.
            if (target == null)
            {
                GameObject nextEnemy = EnemyManager.Instance.GetNearestEnemy(
                    transform.position, 0.0f, Mathf.Infinity);

                if (nextEnemy)
                {
                    Enemy nextEnemyScript = nextEnemy.GetComponent<Enemy>();

                    Destructible nextEnemyDestructible = nextEnemy.GetComponent<Destructible>();
                    nextEnemyDestructible.AddFutureDamage(damage);
                    
                    SetTarget(nextEnemyScript);

                    startPath.Add(new PointWithTime()
                    {
                        point = transform.position,
                        time = 99.0f
                    });
                }
            }


            if (target)
            {
                // Works on a copy so the target's moving position is never stored in startPath.
                List<PointWithTime> actualPath = new List<PointWithTime>();

                for (int i = 0; i < startPath.Count; i++)
                {
                    actualPath.Add(startPath[i]);
                }
                
                actualPath.Add(new PointWithTime()
                {
                    point = target.transform.position,
                    time = 99.0f
                });
                
                // The spline is rebuilt every frame because the target moves; the curve always
                // ends at the target's current position.
                List<SplinePoint> splinePoints = SplineUtil.GetEquidistantPoints(actualPath, 1.0f, 0.5f);
                
                splineIterator = new SplineIterator(splinePoints);
                // For example, 0.25 seconds at speed 80 places the missile 20 units along the
                // curve from the launcher.
                splineIterator.Increase(elapsedTime*speed, true);
                endReached = splineIterator.EndReached;
                
                // Once the end is reached the heading is left unchanged and only the position is
                // set, to the spline point.
                if (!endReached)
                {
                    // Direction from the current position to the new spline point; its normalized
                    // value is kept for straight flight later.
                    Vector3 newDirection = (splineIterator.Position - myTransform.position);
                    lastDirection = newDirection.normalized;
                    transform.rotation = Quaternion.LookRotation(lastDirection, Vector3.up);
                }
                transform.position = (splineIterator.Position);
            }
            else
            {
                destructionTime -= dt;
                
                if (destructionTime < 0.0f || GameUtil.IsOutOfScreenDestroyable(mainCamera, transform.position))
                {
                    // Release does not end this Update, so the missile is still moved and its
                    // trail fed during this frame.
                    PooledObjectManager.ReleaseManagedObject(gameObject);
                }
                
                List<PointWithTime> actualPath = new List<PointWithTime>();

                for (int i = 0; i < startPath.Count; i++)
                {
                    actualPath.Add(startPath[i]);
                }
                
                List<SplinePoint> splinePoints = SplineUtil.GetEquidistantPoints(actualPath,1.0f,0.5f);
                
                splineIterator = new SplineIterator(splinePoints);
                splineIterator.Increase(elapsedTime*speed, true);
                endReached = splineIterator.EndReached;
                
                // Follows the start path until its end, then continues straight at the same speed
                // along the last heading.
                if (!splineIterator.EndReached)
                {
                    Vector3 newDirection = (splineIterator.Position - myTransform.position);
                    lastDirection = newDirection.normalized;
                    transform.position = (splineIterator.Position);
                    transform.rotation = Quaternion.LookRotation(lastDirection, Vector3.up);
                }
                else
                {
                    myTransform.position += lastDirection*speed*dt;
                    myTransform.rotation = Quaternion.LookRotation(lastDirection, Vector3.up);
                }
            }
            
            if (trail)
            {
                // The trail gets a position on every frame the missile moves.
                trail.AddPosition(transform.position);
            }
        }

        void OnTriggerEnter(Collider collider)
        {
            // Only the current target's collider counts as a hit; other colliders are passed
            // through, and nothing is hit while target is null.
            if (target && collider.gameObject.GetInstanceID() == target.gameObject.GetInstanceID())
            {
                PooledObjectManager.ReleaseManagedObject(gameObject);
                // Damage goes to the nearest IDamageable found from the hit collider upward.
                IDamageable d = GameUtil.GetNextParentComponent<IDamageable>(collider.gameObject);
                if (d != null)
                {
                    d.AddDamage(damage, damageType, true, deathContext);
                }
            }
        }

#region Sanity Check Interface
        /// <summary>
        /// Needs a trigger collider and a kinematic rigidbody without gravity; a wrong layer only
        /// logs a warning and does not fail the check.
        /// </summary>
        public bool DoSanityCheck()
        {
            bool result = true;

            Collider col = GetComponent<Collider>();
            if (!col)
            {
                Debug.LogWarning( "Projectile has no collider attached!", gameObject);
                result = false;
            }
            else if (!col.isTrigger)
            {
                Debug.LogWarning( "Projectile Collider has to be a Trigger!", gameObject);
                result = false;
            }

            // Sanity checks for physics layer
            if (gameObject.layer != LayerMask.NameToLayer("Projectile") &&
                gameObject.layer != LayerMask.NameToLayer("EnemyProjectile"))
            {
                Debug.LogWarning( "Projectile has to be in Layer Projectile or in Layer EnemyProjectile!", gameObject);
            }

            // Sanity checks for rigidbody
            Rigidbody rb = GetComponent<Rigidbody>();
            if (!rb)
            {
                Debug.LogWarning( "Projectile has no Rigid Body attached!", gameObject);
                result = false;
            }
            else
            {
                if (!rb.isKinematic)
                {
                    Debug.LogWarning("Projectiole Rigidbody has to be kinematic!", gameObject);
                    result = false;
                }

                if (rb.useGravity)
                {
                    Debug.LogWarning("Projectile Rigidbody should not use Gravity!", gameObject);
                    result = false;
                }
            }
            
            return result;
        }
#endregion

        public List<PrefetchInfo> GetPrefetchObjects()
        {
            // One trail per missile is prepared in the pool.
            return new List<PrefetchInfo>() {
                new PrefetchInfo() { Prefab = this.MissileTrail, Count = 1 }
            };
        }
    }
}
