using UnityEngine;
using System;
using System.Collections.Generic;

namespace aldetor
{    
    /// <summary>
    /// This script allows us to apply damage to the object that has this
    /// script attached. It fires a "KilledEvent", which can be used by
    /// other aspects of our game (such as the hud)
    /// </summary>
    public class Destructible : MonoBehaviour, ISanityCheck, balancing.IBalancingAware, IDamageable, IExplodable, IPrefetchable
    {
        /// <summary>
        /// These are the maximums. UpdateBalancing may overwrite them from the balancing provider
        /// each time the object is enabled.
        /// </summary>
        public float Health = 0f;
        public float Shield = 0f;
        public float ShieldRegeneration = 0f;

        public string ExplosionNode;
        public QualityAwareExplosion ExplosionPrefab;

        /// <summary>
        /// Not reset in OnEnable, so the flag stays set when a pooled object is reused.
        /// </summary>
        [HideInInspector]
        public bool Invincible = false;

        /// <summary>
        /// Whether the object has already been destroyed.
        /// </summary>
        protected bool destructed = false;

        /// <summary>
        /// Events that broadcast when enemy is hit, killed or recharges shield.
        /// </summary>
        public event Action<float> HealthChanged;
        public event Action<float> ShieldChanged;
        public event Action<float> DamageReceived; // broadcast the damage received (after shield reduction atm)

        /// <summary>
        /// Event that contains functions that should be called when destructible runs out of health.
        /// </summary>
        public event OnDestructionDelegate OnDestruction;
        public event OnDestructionDelegate OnExplosion;
        public event Action<GameObject> OnDamage;

        private OneTimeExplosion explosion = null;

        private Vector3 explosionRotation = Vector3.zero;

        private PlayerShield attachedShield = null;

        //! contains all renderers this component disabled on explosion max
        private List<MeshRenderer> disabledRenderers = new List<MeshRenderer>();
        private List<Collider> disabledColliders = new List<Collider>();
        private List<SpriteRenderer> disabledSpriteRenderers = new List<SpriteRenderer>();
        private List<SkinnedMeshRenderer> disabledSkinnedMeshRenderers = new List<SkinnedMeshRenderer>();

        public void SetShieldAbility(PlayerShield shield)
        {
            attachedShield = shield;
        }

        // some weapon are immediatly reducing health (e.g. laser teller aim mode) - they use this method to lock the
        // weapons since the actual received damage won't have any influence - as long as the "real" damage doesn't occur
        // they have to tell us about how much damage to expect
        public void AddFutureDamage(float _damage)
        {
            // Not clamped. AddDamage with _wasFutureDamage subtracts the same raw amount later.
            futureDamage += _damage;
        }

        private float futureDamage = 0f;    // damage that will be received (but hasn't been received yet)
                                            // not only used to lock weapons as it is intended but as a pool value
                                            // to decrease damage by the amount of damage received since it would still
                                            // be received after the weapon is locked

        private float currentHealth = 0f;

        public float CurrentHealth
        {
            get { return currentHealth; }
        }

        public float MaxHealth
        {
            get { return Health; }
        }

        private float currentShield = 0f;

        public float CurrentShield
        {
            get { return currentShield; }
        }

        public float MaxShield
        {
            get { return Shield; }
        }

        public bool WeaponLocked
        {
            get {
                // Example: 50 health with 50 pending future damage counts as locked before any hit
                // has landed.
                return currentHealth - futureDamage <= 0f;
            }
        }

        public bool PartlyWeaponLocked
        {
            get {
                return futureDamage > 0f;
            }
        }

        public bool IsDestructed
        {
            get {
                return destructed;
            }
        }

        /// <summary>
        /// Rotates the wreck once destroyed, otherwise regenerates the shield.
        /// </summary>
        private void LateUpdate()
        {
            // Spins the wreck by explosionRotation in degrees per second of scaled time.
            if (destructed) {
                transform.rotation *= Quaternion.Euler(explosionRotation * Time.deltaTime * TimeManager.TimeScale);
            } else {
                // Regenerates ShieldRegeneration per scaled second and clamps to 0..Shield.
                // ShieldChanged is skipped when Shield is 0, since it divides by Shield.
                currentShield += Time.deltaTime * TimeManager.TimeScale * ShieldRegeneration;
                currentShield = Mathf.Clamp(currentShield, 0f, Shield);
                if (ShieldChanged != null && Shield > 0f) ShieldChanged(currentShield / Shield);
            }
        }

        /// <summary>
        /// Uses the nearest IBalancingProvider in the parents. Any missing piece keeps the
        /// inspector value. It then refills health and shield to their maximums.
        /// </summary>
        public void UpdateBalancing()
        {
            balancing.IBalancingProvider balancingProvider =
                GameUtil.GetNextParentComponent<balancing.IBalancingProvider>(gameObject);

            if (balancingProvider != null) {
                balancing.BalancingProvider provider = balancingProvider.GetBalancing();
                if (provider != null) {
                    balancing.HealthBalancing healthBalancing = provider.GetBalancing<balancing.HealthBalancing>();
                    if (healthBalancing != null) {
                        Health = healthBalancing.GetHealth();
                    }

                    balancing.ShieldBalancing shieldBalancing = provider.GetBalancing<balancing.ShieldBalancing>();
                    if (shieldBalancing != null) {
                        Shield = shieldBalancing.GetMaxShield();
                        ShieldRegeneration = shieldBalancing.GetShieldRegeneration();
                    }
                }
            }

            // Runs even without a provider, so every call is a full heal.
            currentHealth = Health;
            currentShield = Shield;
        }

        /// <summary>
        /// Pooled objects come back through OnEnable. All death state, and everything the last
        /// explosion disabled, is restored here.
        /// </summary>
        private void OnEnable()
        {
            deathDataSet = false;
            deathContext = null;
            deathDamageType = DamageType.Collision;
            futureDamage = 0f;

            destructed = false;
            for (int i = 0; i < disabledRenderers.Count; i++) {
                disabledRenderers[i].enabled = true;
            }
            disabledRenderers.Clear();

            for (int i = 0; i < disabledSpriteRenderers.Count; i++) {
                disabledSpriteRenderers[i].enabled = true;
            }
            disabledSpriteRenderers.Clear();

            for (int i = 0; i < disabledColliders.Count; i++) {
                disabledColliders[i].enabled = true;
            }
			disabledColliders.Clear();
			
			for (int i = 0; i < disabledSkinnedMeshRenderers.Count; i++) {
				disabledSkinnedMeshRenderers[i].enabled = true;
			}
			disabledSkinnedMeshRenderers.Clear();
			
			explosion = null;
            // Last, so the object returns at full health and shield.
            UpdateBalancing();
        }

        private void OnDisable()
        {
            // An explosion still running when this is disabled is unsubscribed first, so it cannot
            // call back, and then returned to the pool.
            if (explosion != null) {
                // Explosion is a child, so no need to destroy.
                explosion.ExplosionDone -= OnExplosionDone;
                explosion.ExplosionMax -= OnExplosionMax;
                PooledObjectManager.ReleaseManagedObject(explosion.gameObject);
                explosion = null;
            }
        }

        public void AddShield(float _amount)
        {
            // A negative amount lowers the shield. The result stays within 0..Shield.
            currentShield = Mathf.Clamp(currentShield + _amount, 0f, Shield);
        }

        private bool deathDataSet = false;
        private DamageType deathDamageType = DamageType.Collision;
        public DamageType DeathDamageType
        {
            get { return deathDamageType; }
        }

        private DeathContext deathContext = null;
        public DeathContext DeathContext
        {
            get {
                return deathContext;
            }
        }


        /// <summary>
        /// Applies damage to our object, destroying the target
        /// if it has taken too much damage.
        /// </summary>
        /// <param name="_damage"></param>
        /// <param name="_wasFutureDamage"></param>
        public void AddDamage(float _damage, DamageType _damageType, bool _wasFutureDamage, DeathContext _deathContext)
        {
            // kind of safety check - output somewhere
            if (!isActiveAndEnabled) {
                return;
            }

            // don't take more damage once we are already destructed
            if (destructed) {
                return;
            }

            // don't take damage if marked as invincible.
            if (Invincible) {
                return;
            }

            float damage = _damage;

            // Reduced only after the early returns, so a pending hit that lands while inactive,
            // destroyed or invincible stays counted in futureDamage.
            if (_wasFutureDamage) {
                // Subtracts the raw amount, before any shield absorbs it.
                futureDamage -= _damage;
            }

            if (attachedShield != null) {
                // The attached shield sees the raw damage. If it absorbs all of it nothing else
                // happens, not even DamageReceived.
                damage = attachedShield.AbsorbDamage(_damage, _damageType);
                if (damage <= 0f) {
                    return;
                }
            }
            
            // reduce shield
            float reductionShield = Mathf.Min(damage, currentShield); // reduce shield but not more than we have available
            float reductionRest = damage - reductionShield;
            currentShield -= reductionShield;

            currentHealth -= reductionRest;

            if (reductionShield > 0f && ShieldChanged != null) {
                // reductionShield > 0 means currentShield was above 0. Since currentShield stays
                // within 0..Shield, Shield is above 0 here.
                ShieldChanged(currentShield / Shield);
            }

            if (reductionRest > 0f && HealthChanged != null) {
                HealthChanged(currentHealth / Health);
            }

            if (currentHealth <= 0f) {
                // Later hits are rejected by the destructed check above, so the death data is set
                // once per life.
                if (!deathDataSet) {
                    // first damage was lethal, take this for statistics
                    deathDamageType = _damageType;
                    deathContext = _deathContext;
                    deathDataSet = true;
                }

                // Destroy object and start effects.
                Vector3 position = transform.position;

                // Place explosion a little bit closer to the camera (so it's at least always visible)
                Vector3 toCamera = (Camera.main.transform.position - position).normalized;
                position += toCamera * 1f;

                GameObject go = PooledObjectManager.GetManagedObjectById(
                    ExplosionPrefab.GetExplosion(QualityManager.Instance.ExplosionQuality).ID, 
                    position, Quaternion.identity);

                // Parented to the wreck so it moves and spins with it and OnDisable can find it.
                go.transform.SetParent(transform, true);
                explosion = go.GetComponent<OneTimeExplosion>();
                // OnExplosionMax hides the renderers; OnExplosionDone raises OnDestruction.
                explosion.ExplosionDone += OnExplosionDone;
                explosion.ExplosionMax += OnExplosionMax;

                if (explosion && explosion.CameraShake) {
                    float distance = (go.transform.position - Camera.main.transform.position).magnitude;
                    float minDistance = 30f;
                    float maxDistance = 100f;

                    // Full shake within 30 units, none beyond 100, linear in between. At 65 units
                    // the scale is 0.5.
                    float scale = 1f - Mathf.Clamp01((distance - minDistance) / (maxDistance-minDistance));
                    Camera.main.GetComponent<FlightCamera>().Shake(explosion.ShakeIntensity * scale);
                }

                // Set before OnExplosion, so handlers already see IsDestructed as true.
                destructed = true;
                // Random spin of up to 100 degrees per second on x and y, applied in LateUpdate.
                explosionRotation = new Vector3(
                    UnityEngine.Random.Range(-100f, 100f), 
                    UnityEngine.Random.Range(-100f, 100f), 
                    0f);

                // Colliders go off at once so the wreck takes no more hits; renderers stay on
                // until ExplosionMax. Everything disabled is remembered so OnEnable can turn it
                // back on.
                Collider[] colliders = GetComponentsInChildren<Collider>();
                for (int i = 0; i < colliders.Length; i++) {
                    colliders[i].enabled = false;
                    disabledColliders.Add (colliders[i]);
                }

                if (OnExplosion != null) {
                    OnExplosion(this.gameObject);
                }
            } else { // (currentHealth <= 0f)
                if (OnDamage != null) OnDamage(this.gameObject);
            }

            // Reports the amount after the attached shield but before this object's own shield,
            // including for the lethal hit.
            if (DamageReceived != null) DamageReceived(damage); 
        }

        /// <summary>
        /// At the explosion's peak, hides every mesh, sprite and skinned renderer under the object
        /// and remembers them for OnEnable.
        /// </summary>
        private void OnExplosionMax(OneTimeExplosion _explosion)
        {
            MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
            for (int i = 0; i < renderers.Length; i++) {
                renderers[i].enabled = false;
                disabledRenderers.Add(renderers[i]);
            }

            SpriteRenderer[] spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
            for (int i = 0; i < spriteRenderers.Length; i++) {
                spriteRenderers[i].enabled = false;
                disabledSpriteRenderers.Add(spriteRenderers[i]);
            }
            
            SkinnedMeshRenderer[] skinnedMeshRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();
            for (int i = 0; i < skinnedMeshRenderers.Length; i++) {
                skinnedMeshRenderers[i].enabled = false;
                disabledSkinnedMeshRenderers.Add(skinnedMeshRenderers[i]);
            }
        }


        /// <summary>
        /// Raised when the explosion finishes, later than OnExplosion.
        /// </summary>
        private void OnExplosionDone(OneTimeExplosion _explosion)
        {
            if (OnDestruction != null) {
                OnDestruction(this.gameObject);
            }
        }
        
        /// <summary>
        /// Runs every check so that each problem is logged. It returns false if any check failed.
        /// </summary>
        public bool DoSanityCheck()
        {
            bool everythingOkay = true;
            
            // we wanna identify everything that has this script attached - so in the console we can also navigate to 
            // the faulty object
            // the value will appear in the additional info that you can display in the console - BUT only if the object
            // has this script attached - which is the case for the objects that this output
            
            if(gameObject.layer != LayerMask.NameToLayer("Enemy")
            && gameObject.layer != LayerMask.NameToLayer("Player")) {
                Debug.LogWarning("GameObject " + gameObject.name + " with Destructible Component should have " +
                                 "either 'Enemy' or 'Player' Layer.", gameObject);
                everythingOkay = false;
            }
            
            Collider collider = GetComponentInChildren<Collider>();
            if(!collider) {
                Debug.LogWarning("Destructible has no collider attached!", gameObject);
                everythingOkay = false;
            }

            Rigidbody rigidBody = GetComponent<Rigidbody>();
            if(!rigidBody) {
                Debug.LogWarning("Destructible has no Rigid Body attached!", gameObject);
                everythingOkay = false;
            } else {
                if(!rigidBody.isKinematic) {
                    Debug.LogWarning("Destructible Rigidbody has to be kinematic!", gameObject);
                    everythingOkay = false;
                }
                
                if(rigidBody.useGravity) {
                    Debug.LogWarning("Destructible Rigidbody should not use Gravity!", gameObject);
                    everythingOkay = false;
                }
            }

            if(ExplosionPrefab == null) {
                Debug.LogWarning("Destructible has no Quality-Aware-Explosion Prefab assigned!", gameObject);
                everythingOkay = false;
            }
            
            return everythingOkay;
        }

        public List<PrefetchInfo> GetPrefetchObjects()
        {
            return new List<PrefetchInfo>(1){
                new PrefetchInfo() { 
                    // Picks the explosion variant for the quality set at the moment this is
                    // called.
                    Prefab = ExplosionPrefab.GetExplosion(QualityManager.Instance.ExplosionQuality), 
                    Count = 1
                }
            };
        }
    }
}
