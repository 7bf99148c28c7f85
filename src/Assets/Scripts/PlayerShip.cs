/*
 * Controls the player's ship as it travels along the level spline. Each frame it advances a path
 * iterator by time-scaled Speed and places the ship at the path position plus a damped,
 * viewport-clamped offset rotated by the path alignment. It also banks the model from the gap that
 * remains between the target offset and the displayed offset. OnEnable subscribes to the
 * Destructible's damage, explosion and destruction events, and OnDisable unsubscribes from them.
 * The intro runs StartIdleAnimation and then StopIdleAnimation, whose easings speed the ship up
 * and bring its offset home before weapons and touch movement are switched on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using aldetor.util;
using aldetor.balancing;

namespace aldetor
{
    public class PlayerShip : MonoBehaviour, ISanityCheck, IBalancingAware, IBalancingProvider, IPrefetchable
    {
        /// <summary>
        /// The default speed of the ship.
        /// </summary>
        [HideInInspector]
        public float DefaultSpeed;

        /// <summary>
        /// The player ships model transform.
        /// Use this to distinct between real player ship positions and model-transform.
        /// </summary>
        public Transform ShipModelTransform;

        /// <summary>
        /// This is a pooled prefab spawned by ActivateShield; its UniqueId identifies it to
        /// PooledObjectManager and to prefetching.
        /// </summary>
        public PlayerShield ShieldPrefab;

        public GameObject JetStream;

        /// <summary>
        /// Cached destructible component.
        /// </summary>
        private Destructible destructibleComp;

        private PlayerShield attachedShield;

        /// <summary>
        /// While true, Update overwrites shipOffset from idleAnimationEasing, so player movement
        /// has no effect.
        /// </summary>
        private bool idleAnimation;

        private ValueEasing idleAnimationEasing;

        /// <summary>
        /// This is non-null only during the intro. Its Current value is used as the path speed per
        /// second, easing from 20 times Speed down to Speed.
        /// </summary>
        private ValueEasing introFading;

        /// <summary>
        /// This is non-null only during the intro. It eases shipOffset back to (0,0,10), and when
        /// it ends, weapons and touch ship movement are enabled.
        /// </summary>
        private Vector3Easing introShipOffsetEasing;

        /// <summary>
        /// Set when the intro speed easing ends; until then Update does not advance the path by
        /// Speed.
        /// </summary>
        private bool isMoving;

        /// <summary>
        /// Player ship configration container.
        /// </summary>
        private PlayerBalancingProvider balancing;

        #region IBalancingAware
        /// <summary>
        /// This must be called before any of the level setters below, which all dereference
        /// balancing.
        /// </summary>
        public void SetBalancing(PlayerBalancingProvider _balancingProvider)
        {
            balancing = _balancingProvider;
        }

        public BalancingProvider GetBalancing()
        {
            return balancing;
        }

        public void SetHealthLevel(int _level)
        {
            balancing.SetLevel<HealthBalancing>(_level);
        }

        public void SetShieldLevel(int _level)
        {
            balancing.SetLevel<ShieldBalancing>(_level);
        }

        public void SetEnergyGeneratorLevel(int _level)
        {
            balancing.SetLevel<EnergyGeneratorBalancing>(_level);
        }
        public void SetMagnetLevel (int _level)
        {
            balancing.SetLevel<MagnetBalancing>(_level);
        }

        public void SetWeaponLevel(WeaponType _type, int _level)
        {
            balancing.SetWeaponLevel(_type, _level);
        }

        /// <summary>
        /// Ability types other than Heal, Bomb and TimeShift are ignored.
        /// </summary>
        public void SetAbilityLevel(ConsumableAbilityConfig _ability, int _level)
        {
            if (_ability.Type == ConsumableAbilityType.Heal)
            {
                balancing.SetLevel<HealAbilityBalancing>(_level);
            }

            else if (_ability.Type  == ConsumableAbilityType.Bomb)
            {
                balancing.SetLevel<BombAbilityBalancing>(_level);
            }
            else if (_ability.Type == ConsumableAbilityType.TimeShift)
            {
                balancing.SetLevel<TimeShiftAbilityBalancing>(_level);
            }
        }

        #endregion

        /// <summary>
        /// The minimum offset.
        /// </summary>
        public Vector3 minOffset = Vector3.zero;

        /// <summary>
        /// The maximum offset.
        /// </summary>
        public Vector3 maxOffset = Vector3.zero;

        /// <summary>
        /// The z factor.
        /// </summary>
        public float zFactor = 1f;

        /// <summary>
        /// The damping.
        /// </summary>
        [HideInInspector]
        public float Damping = 1f;

        /// <summary>
        /// The max roll.
        /// </summary>
        public float maxRoll = 25f;

        /// <summary>
        /// The max tilt.
        /// </summary>
        public float maxTilt = 5f;

        /// <summary>
        /// Distance per second of scaled game time along the path; OnEnable resets it to
        /// DefaultSpeed.
        /// </summary>
        [HideInInspector]
        public float Speed;

        private EnergyGenerator energyGenerator = new EnergyGenerator();

        public PlayerShield AttachedShield
        {
            get { return attachedShield; }
        }

        public bool HasSchieldAttached
        {
            get { return attachedShield != null; }
        }

        /// <summary>
        /// A shield must be attached; otherwise attachedShield is null, so check HasSchieldAttached
        /// first.
        /// </summary>
        public float ShieldPercentage
        {
            get { return attachedShield.Progress; }
        }

        /// <summary>
        /// Gets a value indicating whether this ship is alive.
        /// </summary>
        /// <value><c>true</c> if is alive; otherwise, <c>false</c>.</value>
        public bool IsAlive
        {
            get
            {
                return !destructibleComp.IsDestructed;
            }
        }

        /// <summary>
        /// Gets the health percent.
        /// </summary>
        /// <value>The health percent.</value>
        public float HealthPercent
        {
            get
            {
                return destructibleComp.CurrentHealth / destructibleComp.MaxHealth;
            }
        }

        /// <summary>
        /// Gets the shield percent.
        /// </summary>
        /// <value>The shield percent.</value>
        public float ShieldPercent
        {
            get
            {
                return destructibleComp.CurrentShield / destructibleComp.MaxShield;
            }
        }

        /// <summary>
        /// The graph path where we walk along.
        /// </summary>
        private SplineIteratorBehaviour path;

        /// <summary>
        /// Roll and tilt are target bank angles in degrees, recomputed every Update from the offset
        /// gap; the model is slerped toward them.
        /// </summary>
        private float roll;

        private float tilt;

        /// <summary>
        /// The start position.
        /// </summary>
        private Vector3 startPosition = new Vector3(0f, 0f, 10f);

        /// <summary>
        /// The ship position.
        /// </summary>
        private Vector3 shipPosition = Vector3.zero;

        /// <summary>
        /// The ship offset.
        /// </summary>
        private Vector3 shipOffset = new Vector3(0f, 0f, 10f);

        /// <summary>
        /// The lens flare.
        /// </summary>
        private LensFlare lensFlare;

        /// <summary>
        /// The actual ship offset.
        /// </summary>
        private Vector3 shipOffsetReal = new Vector3(0f, 0f, 10f);

        /// <summary>
        /// Actions that need to be called a position in the path is reached.
        /// </summary>
        private TimedAction positionAction = new TimedAction();

        /// <summary>
        /// Gets the ship position.
        /// </summary>
        /// <value>The ship position.</value>
        public Vector3 ShipPosition
        {
            get
            {
                return shipPosition;
            }
        }

        /// <summary>
        /// Forwarded from the path iterator; ParallaxMovingPlane adds this to its position every
        /// frame.
        /// </summary>
        public Vector3 ShipDeltaPosition
        {
            get
            {
                return path.DeltaPosition;
            }
        }

        public float FlownPathDistance
        {
            get
            {
                return path.Distance;
            }
        }

        public DamageType DeathReason
        {
            get
            {
                return destructibleComp.DeathDamageType;
            }
        }

        public DeathContext DeathContext
        {
            get
            {
                return destructibleComp.DeathContext;
            }
        }

        public void MakeInvincible()
        {
            destructibleComp.Invincible = true;
        }

        public Vector3 CurrentShipOffset
        {
            get
            {
                return shipOffsetReal;
            }
        }

        public EnergyGenerator EnergyGenerator
        {
            get
            {
                return energyGenerator;
            }
        }

        public float MaxEnergyUsage
        {
            get
            {
                return maxEnergyUsage;
            }
        }

        /// <summary>
        /// Only a higher value is stored, so MaxEnergyUsage is the peak ever reported.
        /// </summary>
        public void SetEnergyUsage(float _energy)
        {
            if ( maxEnergyUsage < _energy)
            {
                maxEnergyUsage = _energy;
            }
        }

        private float maxEnergyUsage;

        private float magnetism;

        public float Magnetism
        {
            get { return magnetism; }
        }

        /// <summary>
        /// Gives a sideways camera shift in proportion to the displayed x offset, e.g. x = 5 gives
        /// 1.2065 to the right.
        /// </summary>
        public Vector3 CameraOffset
        {
            get
            {
                // eye position factor and camera relation to playership factor
                return Vector3.right * shipOffsetReal.x * 0.2413f;
            }
        }

        /// <summary>
        /// Cached transform for speed access.
        /// </summary>
        private Transform myTransform;

        /// <summary>
        /// The elapsed time.
        /// </summary>
        private float elapsedTime;

        /// <summary>
        /// Initialize.
        /// </summary>
        void Start()
        {
            // initialize members
            myTransform = gameObject.transform;
        }

        /// <summary>
        /// UpdateBalancing also calls Reset on the generator, and its values replace whatever was
        /// set here.
        /// </summary>
        public void SetEnergyGenerator(float _maxEnergy, float _regeneration)
        {
            energyGenerator.Reset(_maxEnergy, _regeneration);
        }



        public void AddPositionAction(float _position, Action _action)
        {
            positionAction.AddAction(_position, _action);
        }

        /// <summary>
        /// This changes the target offset, not the displayed one; Update's damping moves the
        /// displayed offset toward it.
        /// </summary>
        public void MoveShipBy(Vector3 movement)
        {
            shipOffset += movement;
            clampShipOffset();
        }

        /// <summary>
        /// If the target point (path position plus offset) projects outside the viewport, it is
        /// replaced by the point where a ray through the nearest in-view position hits the y = 0
        /// plane. For example, a projection of (1.3, 0.5) is clamped to (1, 0.5), so the target
        /// lands on the plane below the right edge at mid-height.
        /// </summary>
        private void clampShipOffset()
        {
            Vector3 projected = Camera.main.WorldToViewportPoint(ShipPosition + shipOffset);

            if (projected.x < 0f || projected.y < 0f || projected.x > 1f || projected.y > 1f)
            {
                Vector2 viewportClamped = new Vector2(Mathf.Clamp01(projected.x), Mathf.Clamp01(projected.y));
                Ray ray = Camera.main.ViewportPointToRay(viewportClamped);

                float distance = 0f;
                Plane levelPlane = new Plane(Vector3.up, Vector3.zero);
                levelPlane.Raycast(ray, out distance);

                Vector3 point = ray.origin + ray.direction * distance;

                shipOffset = point - ShipPosition;
            }
        }

        public void SetShipOffset(Vector3 movement)
        {
            shipOffset = movement;
            clampShipOffset();
        }

        /// <summary>
        /// Warp player in given distance.
        /// </summary>
        /// <param name="_jump">Jump.</param>
        public void Warp(float _jump)
        {
            // The path and the position-action timeline jump by the same distance, so scheduled
            // actions stay aligned with how far the ship has flown.
            path.Increase(_jump, true);
            positionAction.Increase(_jump, true);
        }

        public void DeactivateWeapons()
        {
            var weapons = GetComponentsInChildren<IWeapon>();

            for (int i = 0; i < weapons.Length; ++i)
            {
                weapons[i].DeactivateWeapon(false);
            }
            // Collision damage to the ship is suspended together with the weapons, and
            // ActivateWeapons restores it. Damage the ship deals to what it hits is not affected.
            ignoreCollisionDamage = true;
        }

        public void ActivateWeapons()
        {
            var weapons = GetComponentsInChildren<IWeapon>();
            for (int i = 0; i < weapons.Length; ++i)
            {
                weapons[i].ActivateWeapon(false);
            }
            ignoreCollisionDamage = false;
        }

        /// <summary>
        /// Update the specified player variables.
        /// </summary>
        void Update()
        {
            // Path travel uses game time scaled by TimeManager. Energy, damping and model rotation
            // use UnconstrainedTimeScale, and the intro easings use raw deltaTime.
            var deltaTime = Time.smoothDeltaTime * TimeManager.TimeScale;

            elapsedTime += deltaTime;

            energyGenerator.Update (Time.deltaTime * TimeManager.UnconstrainedTimeScale);

            if (introShipOffsetEasing != null)
            {
                introShipOffsetEasing.Increase(Time.deltaTime);
                shipOffset = introShipOffsetEasing.Current;

                if (introShipOffsetEasing.EndReached)
                {
                    introShipOffsetEasing = null;

                    // The intro ends here: weapons come on and the TouchController, which must
                    // exist in the scene, switches to moving the ship.
                    GameUtil.SetWeaponStateRecursive(gameObject, true, true);

                    var touchController = FindObjectOfType<TouchController>();
                    touchController.SwitchMode(TouchMode.ShipMovement);
                }
            }

            if (introFading != null)
            {
                introFading.Increase(Time.deltaTime);

                // During the intro the path advances by the easing's current value used as a
                // per-second speed, e.g. with Speed 3 it starts at 60 and eases down to 3.
                path.Increase(Time.deltaTime * introFading.Current, true);
                positionAction.Increase(Time.deltaTime * introFading.Current, false);

                if (introFading.EndReached)
                {
                    introFading = null;
                    isMoving = true;
                }
            }

            if (idleAnimation)
            {
                idleAnimationEasing.Increase(Time.deltaTime);

                // For the idle sway, the eased value is used as a sideways offset of up to 5
                // units, with z fixed at 20.
                shipOffset = new Vector3(idleAnimationEasing.Current * 5f, 0f, 20f);

                if (idleAnimationEasing.EndReached)
                {
                    // At each end the easing restarts in the opposite direction with a random
                    // duration from 3 to 4, so the ship keeps swinging; the first leg runs from 0
                    // to 1.
                    if (idleAnimationEasing.Current > 0f)
                    {
                        idleAnimationEasing = new ValueEasing(1f, -1f, UnityEngine.Random.Range(3f, 4f), SplineEasing.QuadInOut);
                    }
                    else
                    {
                        idleAnimationEasing = new ValueEasing(-1f, 1f, UnityEngine.Random.Range(3f, 4f), SplineEasing.QuadInOut);
                    }
                }
            }

            if (isMoving)
            {
                path.Increase(deltaTime * Speed, true);
                if (positionAction != null)
                {
                    positionAction.Increase(deltaTime * Speed, false);
                }
            }

            // update player position
            shipPosition = path.Position;

            // initiate change towards desired ship offset

            shipOffsetReal = Vector3.Lerp(shipOffsetReal, shipOffset, Mathf.Clamp01(Damping * Time.deltaTime * TimeManager.UnconstrainedTimeScale));

            // The gap between the target and displayed offsets drives the bank. Each axis is
            // clamped to ±0.4 and scaled to ±1, e.g. delta.x = 0.2 gives rollFactor 0.5 and, with
            // maxRoll 25, a roll of -12.5 degrees.
            Vector3 delta = shipOffset - shipOffsetReal;

            float rollFactor = Mathf.Clamp(delta.x, -0.4f, 0.4f) / 0.4f;
            float tiltFactor = Mathf.Clamp(delta.z, -0.4f, 0.4f) / 0.4f;

            // update roll by movement on x

            if (delta.x > 0.01f)
            {
                roll = -maxRoll * rollFactor;
            }

            else if (delta.x < -0.01f)
            {
                roll = -maxRoll * rollFactor;
            }

            else
            {
                // A gap within ±0.01 on x counts as settled, so the bank target drops to zero
                // instead of keeping a tiny residual roll.
                roll = 0f;
            }

            // update tilt by movement on z
            if (delta.z > 0.01f)
            {
                // Tilt follows the same rule on z but without the sign flip, so a gap toward
                // positive z pitches the model by up to +maxTilt.
                tilt = maxTilt * tiltFactor;
            }

            else if (delta.z < -0.01f)
            {
                tilt = maxTilt * tiltFactor;
            }

            else
            {
                tilt = 0f;
            }

            // Update direction of ship position
            myTransform.position = shipPosition + Quaternion.Euler(getOrientation()) * shipOffsetReal;
            // The ship root takes the path orientation. Its offset was rotated into that frame
            // above, so sideways movement follows the curves of the path.
            myTransform.rotation = Quaternion.Euler(getOrientation());

            // rotate player ship by yaw, pitch, roll
            ShipModelTransform.rotation = Quaternion.Slerp(ShipModelTransform.rotation, Quaternion.Euler(new Vector3(tilt, 0f, roll) + getOrientation()), 4.0f * Time.smoothDeltaTime * TimeManager.UnconstrainedTimeScale);
        }

        /// <summary>
        /// Gives the Euler angles of the path's current alignment, used as the base frame for the
        /// offset and for model rotation.
        /// </summary>
        public Vector3 getOrientation()
        {
            return path.Alignment.eulerAngles;
        }

        /// <summary>
        /// Returns what path.Increase yields for the distance with its second argument false,
        /// optionally adding the current displayed offset rotated by the current orientation.
        /// </summary>
        public Vector3 getPositionInDistance (float _distance, Boolean _withOffset = true)
        {
            if (_withOffset) {
                return path.Increase(_distance, false) + Quaternion.Euler (getOrientation ()) * shipOffsetReal;
            } else {
                return path.Increase(_distance, false);
            }
        }

        /// <summary>
        /// A CollisionDamage found from the other collider's object damages this ship, unless
        /// weapons are deactivated or it is marked DoNotCollide. Any Destructible found there,
        /// unless marked DoNotCollide, takes MaxHealth + 1 damage, more than it can hold even at
        /// full health.
        /// </summary>
        public void OnTriggerEnter(Collider collider)
        {
            // check for collision damage component
            var collisionDamage = GameUtil.GetNextParentComponent<CollisionDamage>(collider.gameObject);

            var doNotCollide = false;
            if (collisionDamage)
            {
                if (collisionDamage.DoNotCollide)
                {
                    doNotCollide = true;
                }

                if (!ignoreCollisionDamage && !doNotCollide)
                {
                    destructibleComp.AddDamage(collisionDamage.DamageOnCollision, DamageType.Collision, false, collisionDamage.DeathContext);
                }
            }

            var collidingDestructible = GameUtil.GetNextParentComponent<Destructible> (collider.gameObject);

            if (collidingDestructible != null && !doNotCollide) {
                collidingDestructible.AddDamage (collidingDestructible.MaxHealth + 1, DamageType.Collision, false, DeathContext.PlayerContext);
            }
        }

        /// <summary>
        /// Raises the enable event.
        /// </summary>
        private void OnEnable()
        {
            // Speed is set back to DefaultSpeed every time the ship is enabled.
            Speed = DefaultSpeed;

            destructibleComp = GetComponent<Destructible>();
            if (!destructibleComp)
            {
                Debug.LogError("Player Ship needs a Destructible Component.", gameObject);
            }

            // Handlers added here are removed in OnDisable, so enable and disable cycles do not
            // stack subscriptions.
            destructibleComp.OnDestruction += OnShipDestruction;
            destructibleComp.OnExplosion += OnShipExplosion;

            destructibleComp.OnDamage += onShipDamage;
            destructibleComp.DamageReceived += onDamageReceived;

            // Logs each descendant whose name starts with standard_weapon, together with its world
            // position.
            List<Transform> wList = GetHelperObjects("standard_weapon");
            for (int i = 0; i < wList.Count; i++)
            {
                Debug.Log(wList[i].name + " " + wList[i].position);
            }

            // This needs an object tagged LevelPath that has a Spline. Each enable builds a new
            // iterator, replacing the previous one.
            var spline = GameObject.FindGameObjectWithTag("LevelPath").GetComponent<Spline>();
            path = new SplineIteratorBehaviour (spline, false);

            //initialize Lensflare
            lensFlare = GetComponentInChildren<LensFlare>();
            // A LensFlare child is required; it stays hidden until WarpOut shows it.
            lensFlare.gameObject.SetActive(false);
        }

        private void onDamageReceived(float _damage)
        {
            PointsManager.Instance.AddReceivedDamage(_damage);
        }

        private void onShipDamage (GameObject _gameObject)
        {
            // This needs a HudController in the scene to signal the hit.
            var hudController = FindObjectOfType<HudController> ();
            hudController.IndicateDamage ();
        }

        /// <summary>
        /// Raises the disable event.
        /// </summary>
        private void OnDisable()
        {
            destructibleComp.OnDestruction -= OnShipDestruction;
            destructibleComp.OnExplosion -= OnShipExplosion;
            destructibleComp.OnDamage -= onShipDamage;
            destructibleComp.DamageReceived -= onDamageReceived;
        }

        /// <summary>
        /// Raises the ship explosion event.
        /// </summary>
        private void OnShipExplosion(GameObject _gameObject)
        {
            // On explosion the ship stops firing and its exhaust particles, and the level manager
            // is told; OnShipDestruction sends a separate death notice.
            DeactivateWeapons();
            DeactivateJetStream();
            LevelManager.Instance.OnPlayerExplosion();
        }

        /// <summary>
        /// Activates the shield.
        /// </summary>
        public void ActivateShield(PlayerShieldType _type, float _duration)
        {
            if (ShieldPrefab)
            {
                // The shield is taken from the pool by the prefab's UniqueId. It is parented
                // without keeping its world pose, so its zero spawn position becomes the ship's
                // local origin.
                var shieldObj = PooledObjectManager.GetManagedObjectById(ShieldPrefab.GetComponent<UniqueId>().ID, Vector3.zero, Quaternion.identity);

                shieldObj.transform.SetParent(transform, false);

                attachedShield = shieldObj.GetComponent<PlayerShield>();
                attachedShield.Configure(_type, _duration);
                attachedShield.AttachToShip(this);

                // register for deactivation
                attachedShield.ShieldExhausted += DeactivateShield;
            }
        }

        /// <summary>
        /// Deactivates the shield.
        /// </summary>
        private void DeactivateShield()
        {
            // The shield is unsubscribed, detached and cleared from the field before it goes back
            // to the pool, so HasSchieldAttached is already false when it is released.
            attachedShield.ShieldExhausted -= DeactivateShield;

            // destroy shield
            var shield = attachedShield;
            shield.DetachFromShip(this);
            attachedShield = null;

            PooledObjectManager.ReleaseManagedObject(shield.gameObject);
        }

        /// <summary>
        /// Deactivates the jet stream.
        /// </summary>
        private void DeactivateJetStream()
        {
            if (JetStream)
            {
                var particleSystems = JetStream.GetComponentsInChildren<ParticleSystem>();
                for (int i = 0; i < particleSystems.Length; ++i)
                {
                    particleSystems[i].Stop();
                }
            }
        }

        /// <summary>
        /// Raises the ship destruction event.
        /// </summary>
        private void OnShipDestruction(GameObject _gameObject)
        {
            LevelManager.Instance.OnPlayerDeath();
        }

        /// <summary>
        /// Searches all descendants depth-first, excluding this object, for names that start with
        /// the prefix. Each parent comes before its children, and siblings are visited in index
        /// order.
        /// </summary>
        public List<Transform> GetHelperObjects(string _namePrefix)
        {
            List<Transform> childList = new List<Transform>();
            getHelperObjectsInChilds(transform, _namePrefix, ref childList);

            return childList;
        }

        private void getHelperObjectsInChilds(Transform _obj, string _namePrefix, ref List<Transform> _childList)
        {
            for (int i = 0; i < _obj.childCount; i++)
            {
                Transform child = _obj.GetChild(i);

                if (child.name.StartsWith(_namePrefix))
                {
                    _childList.Add(child);
                }

                getHelperObjectsInChilds(child, _namePrefix, ref _childList);
            }
        }

        public void WarpOut()
        {
            lensFlare.gameObject.SetActive(true);

            // Change all Shaders to Alpha
            MeshRenderer[] meshRendererComp = GetComponentsInChildren<MeshRenderer>();
            // Accessing .material gives each renderer its own material instance, so switching
            // shaders here does not change shared materials.
            Shader alphaShader = Shader.Find("aldetor/Default (Alpha)");

            for (int i = 0; i < meshRendererComp.Length; i++)
            {
                // Shaders whose name already contains Alpha are left unchanged.
                if (!meshRendererComp[i].material.shader.name.Contains("Alpha"))
                {
                    meshRendererComp[i].material.shader = alphaShader;
                }
            }

            Animation anim = GetComponent<Animation>();
            anim.Play("WarpOut");

            DeactivateWeapons();
            DeactivateJetStream();
        }

        public void WarpIn()
        {
            // Change all Shaders to Alpha
            MeshRenderer[] meshRendererComp = GetComponentsInChildren<MeshRenderer>();
            Shader alphaShader = Shader.Find("aldetor/Default (Alpha)");

            for (int i = 0; i < meshRendererComp.Length; i++)
            {
                // Unlike WarpOut, this switches every renderer without checking the shader name.
                meshRendererComp[i].material.shader = alphaShader;
            }

            Animation anim = GetComponent<Animation>();
            anim.Play("WarpIn");

            // Weapons are re-enabled as soon as the WarpIn animation starts, not when it finishes.
            ActivateWeapons();
        }

        /// <summary>
        /// The check passes only if a Collider exists and is not a trigger; each failure is logged
        /// as a warning.
        /// </summary>
        public bool DoSanityCheck()
        {
            bool result = true;

            var collider = GetComponent<Collider>();

            if (!collider)
            {
                Debug.LogWarning("PlayerShip needs a Collider attached!", gameObject);
                result = false;
            }
            else if (collider.isTrigger)
            {
                Debug.LogWarning("PlayerShip Collider should not be a trigger!", gameObject);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Gets the prefetch objects for the player ship.
        /// </summary>
        /// <returns>The prefetch objects.</returns>
        public List<PrefetchInfo> GetPrefetchObjects()
        {
            var prefetchList = new List<PrefetchInfo>();

            if (ShieldPrefab)
            {
                // One pooled shield instance is requested for the prefab that ActivateShield
                // spawns.
                prefetchList.Add(new PrefetchInfo() { Prefab = ShieldPrefab.GetComponent<UniqueId>(), Count = 1});
            }

            return prefetchList;
        }

        private bool ignoreCollisionDamage;

        /// <summary>
        /// The player ship always reports level 0.
        /// </summary>
        public int GetLevel()
        {
            return 0;
        }

        public void UpdateBalancing()
        {
            // Energy capacity, regeneration and magnetism are reloaded from the provider found by
            // GameUtil.GetNextParentComponent from this object.
            var balancingProvider = GameUtil.GetNextParentComponent<IBalancingProvider>(gameObject);
            var energyGen = balancingProvider.GetBalancing().GetBalancing<EnergyGeneratorBalancing>();
            energyGenerator.Reset(energyGen.GetMaxEnergy(), energyGen.GetEnergyRegeneration());

            var magnet = balancingProvider.GetBalancing().GetBalancing<MagnetBalancing>();
            magnetism = magnet.GetMagnet();
        }

        /// <summary>
        /// Starts the pre-launch sway, which Update drives from idleAnimationEasing.
        /// </summary>
        public void StartIdleAnimation()
        {
            idleAnimation = true;
            idleAnimationEasing = new ValueEasing(0f, 1f, 2f, SplineEasing.QuadInOut);
        }

        public void StopIdleAnimation()
        {
            idleAnimation = false;

            // Ends the sway and starts both intro easings. Path speed goes from 20 times Speed
            // down to Speed over 2, with regular movement resuming when that ends. The offset goes
            // from the displayed offset to (0,0,10) over 1 with BackOut overshoot, and its end
            // enables weapons and touch control.
            introFading = new ValueEasing(Speed * 20, Speed, 2f, SplineEasing.ExpoOut);

            introShipOffsetEasing = new Vector3Easing(shipOffsetReal, new Vector3(0f, 0f, 10f), 1f, SplineEasing.BackOut);
        }

    }
}
