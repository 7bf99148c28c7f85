/*
 * Timed shield for the player ship. AttachToShip registers it as the ship's Destructible shield
 * ability, and damage through that route goes to AbsorbDamage, which blocks damage types according
 * to the configured limit; DetachFromShip clears it again. Update counts time scaled by
 * TimeManager.TimeScale. Once Duration is reached, it raises ShieldExhausted on every frame until
 * the shield is disabled. Configure has to supply the type and Duration before the shield runs.
 */
using UnityEngine;

namespace aldetor
{
    public class PlayerShield : MonoBehaviour, ISanityCheck
    {
        private PlayerShip playerShip;
        private PlayerShieldType limitType;
        /// <summary>
        /// Set only through Configure; Progress divides by it, so a zero Duration gives a
        /// non-finite Progress.
        /// </summary>
        private float Duration;
        private float timeElapsed = 0.0f;


        public float Progress
        {
            // Runs from 1 down to 0 and is not clamped; with Duration 10, elapsed 2.5 gives 0.75
            // and elapsed 11 gives -0.1.
            get { return 1.0f - timeElapsed/Duration; }
        }

        public event System.Action ShieldExhausted;

        public void Configure(PlayerShieldType _limitType, float _duration)
        {
            limitType = _limitType;
            Duration = _duration;
        }

        void OnEnable()
        {
            // A shield enabled again starts with its full duration.
            timeElapsed = 0.0f;
        }

        public void AttachToShip(PlayerShip _ship)
        {
            playerShip = _ship;

            Destructible destructible = playerShip.gameObject.GetComponent<Destructible>();
            if (destructible)
            {
                destructible.SetShieldAbility(this);
            }
        }

        public void DetachFromShip(PlayerShip _ship)
        {
            // Uses the ship stored by AttachToShip, not the argument, so it must follow an
            // AttachToShip call.
            Destructible destructible = playerShip.gameObject.GetComponent<Destructible>();
            if (destructible)
            {
                destructible.SetShieldAbility(null);
            }
            
            playerShip = null;
        }

        /// <summary>
        /// Returns the damage that gets through: Nothing blocks every type, Laser blocks only laser
        /// damage, Projectile only projectile damage; for example, a Laser shield lets 5 projectile
        /// damage through as 5.
        /// </summary>
        public float AbsorbDamage(float _damage, DamageType _damageType)
        {
            if (limitType == PlayerShieldType.Nothing)
            {
                return 0.0f;
            }
            else if (limitType == PlayerShieldType.Laser && _damageType == DamageType.Laser)
            {
                return 0.0f;
            }
            else if (limitType == PlayerShieldType.Projectile && _damageType == DamageType.Projectile)
            {
                return 0.0f;
            }

            return _damage;
        }

        void OnTriggerEnter(Collider collider)
        {
            if (playerShip != null)
            {
                // Passes contacts on to the ship, so hits on the shield collider are handled by
                // the ship's own trigger logic.
                playerShip.OnTriggerEnter(collider);
            }
        }

        void Update()
        {
            timeElapsed += Time.deltaTime * TimeManager.TimeScale;
            // Fires on every frame after Duration while any handler is subscribed, not just once.
            if (timeElapsed >= Duration && ShieldExhausted != null)
            {
                ShieldExhausted();
            }
        }

        #region Sanity Check Interface
        /// <summary>
        /// Requires the Player layer, a non-trigger collider, a kinematic rigidbody without
        /// gravity, and a UniqueId.
        /// </summary>
        public bool DoSanityCheck()
        {
            bool result = true;
            if (gameObject.layer != LayerMask.NameToLayer("Player"))
            {
                Debug.LogWarning("Shield should have either 'Player' Layer.", gameObject);
                result = false;
            }

            Collider col = GetComponent<Collider>();
            if (!col)
            {
                Debug.LogWarning( "Shield has no collider attached!", gameObject);
                result = false;
            }
            else if (col.isTrigger)
            {
                Debug.LogWarning( "Shield Collider should not be marked as Trigger!", gameObject);
                result = false;
            }
            
            // Sanity checks for rigidbody
            Rigidbody rb = GetComponent<Rigidbody>();
            if (!rb)
            {
                Debug.LogWarning( "Shield has no Rigid Body attached!", gameObject);
                result = false;
            }
            else
            {
                if (!rb.isKinematic)
                {
                    Debug.LogWarning("Shield Rigidbody has to be kinematic!", gameObject);
                    result = false;
                }
                
                if (rb.useGravity)
                {
                    Debug.LogWarning("Shield Rigidbody should not use Gravity!", gameObject);
                    result = false;
                }
            }

            UniqueId uid = GetComponent<UniqueId>();
            if (!uid)
            {
                Debug.LogWarning("Shield should have Unique Id", gameObject);
                result = false;
            }

            return result;
        }
        #endregion
    }
}
