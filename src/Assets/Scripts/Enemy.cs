/*
 * Drives an enemy's presentation and scoring around its Destructible. Awake caches the
 * Destructible and registers the renderers' materials with MaterialManager. OnEnable resets
 * per-life state and subscribes to the Destructible's damage and explosion events, and OnDisable
 * unsubscribes. Damage starts a short hit-colour flash. Explosion adds this enemy's balancing
 * points to the level. Update tracks a smoothed velocity relative to the player's ship, and
 * SetLevel pushes a new level and category into the balancing provider that balancing-aware
 * children read back.
 */
using UnityEngine;
using aldetor.util;

using aldetor.balancing;

namespace aldetor
{	
	/// <summary>
	/// Represents an enemy of the game and co-handles it's behaviour.
	/// </summary>
	public class Enemy : MonoBehaviour, ISanityCheck, aldetor.balancing.IBalancingProvider
	{
		// The destructible component of this enemy
		private Destructible destructible;
		/// <summary>
		/// Set in OnEnable and cleared in OnDisable, so pooled or disabled enemies are not
		/// selectable.
		/// </summary>
		private bool active;
		
		public bool FreeFloating = false;
		
		public BalancingFormula DestructionPoints = new BalancingFormula();
		public float CollectableStarDistribution = 1.0f;

		private Vector3 lastPosition = Vector3.zero;
		private bool lastPositionValid = false;
		
		/// <summary>
		/// Set on explosion; stops the speed estimate so the tumbling wreck does not change the
		/// reported speed.
		/// </summary>
		bool exploded = false;
        /// <summary>
        /// Renderer refs for custom shader.
        /// </summary>
        [Header("Renderer")]
        public Renderer[] renderer = null;
        /// <summary>
        /// One registered material id per entry of renderer, filled in Awake in the same order.
        /// </summary>
        private int[] materialIds;
		
		private Vector3 speed = Vector3.zero;
		
		private Vector3 floatingRotation = Vector3.zero;

        private bool highlighted = false;

        int level = 1;

        bool hitColor = false;
        ValueEasing hitColorEasing = null;

        public aldetor.balancing.EnemyBalancingProvider balancing;

        private int materialId;
        private MeshRenderer rendererComp;

        /// <summary>
        /// Explicit interface implementation; returns the level last passed to SetLevel, or 1 if it
        /// was never called.
        /// </summary>
        int aldetor.balancing.IBalancingProvider.GetLevel() { return level; }

		public Vector3 Speed {
			get {
				return speed;
			}
		}
        /// <summary>
        /// Requires Awake to have found a Destructible, otherwise this throws.
        /// </summary>
        public bool IsSelectable
        {
            get { return active && !destructible.IsDestructed; }
        }

        public float Points
        {
            get {
                // Reads the points from the balancing provider; an enemy without PointsBalancing
                // is worth 0.
                aldetor.balancing.PointsBalancing points = this.balancing.GetBalancing<aldetor.balancing.PointsBalancing>();
                if (points != null) {
                    return points.GetPoints();
                }
                return 0;

            }
        }

        public void SetHighlightMode(bool _on)
        {
            highlighted = _on;
            updateMaterial();
        }

        /// <summary>
        /// Uses the single child MeshRenderer when no renderer array is assigned. It must match the
        /// branch taken in Awake, which filled either materialId or materialIds.
        /// </summary>
        private void updateMaterial()
        {
            if(renderer == null || renderer.Length == 0) { 
                rendererComp.sharedMaterial = MaterialManager.Instance.GetEnemyMaterial(materialId, highlighted, hitColor);
            } else { 
                for(int i = 0; i < renderer.Length; i++)
                {
                    renderer[i].sharedMaterial = MaterialManager.Instance.GetEnemyMaterial(materialIds[i], highlighted, hitColor);
                }
			}
        }

		/// <summary>
		/// The 0.1 second flash ends when the easing reaches its end; the material is then rebuilt
		/// without the hit colour.
		/// </summary>
		private void Update()
		{
			float deltaTime = Time.deltaTime * TimeManager.TimeScale;

            if (hitColorEasing != null) {
                hitColorEasing.Increase(deltaTime);
                if (hitColorEasing.EndReached) {
                    hitColorEasing = null;
                    hitColor = false;
                    updateMaterial();
                }
            }
            // Position is measured relative to the player's ship, so Speed is the speed as seen
            // from the player rather than in world space.
            Vector3 currentPosition = transform.position - LevelManager.Instance.Player.ShipPosition;
			
			// Skipped on the first frame after enabling, while time is stopped, and after
			// exploding, so no velocity is computed from a stale or missing lastPosition.
			if(lastPositionValid && TimeManager.TimeScale > 0.0f && !exploded) { 
				Vector3 positionDelta = (currentPosition - lastPosition);
				Vector3 velocity = positionDelta / deltaTime;

				// smooth a little bit, so the speed is not changed totally immediatly (usually the speed is calculated
				// over multiple frames)
				speed = Vector3.Lerp(speed, velocity, 0.5f * TimeManager.TimeScale);
			}
			lastPosition = currentPosition;
			lastPositionValid = true;
		}

		void Awake()
		{
			destructible = GetComponent<Destructible>();
			if(renderer == null || renderer.Length == 0) {
				rendererComp = GetComponentInChildren<MeshRenderer>();
				materialId = MaterialManager.Instance.RegisterEnemyMaterial(rendererComp.sharedMaterial);
			} else {
				materialIds = new int[renderer.Length];
				for(int i = 0; i < renderer.Length; i++) {
					materialIds[i] = MaterialManager.Instance.RegisterEnemyMaterial(renderer[i].sharedMaterial);
				}
			}
		}

		/// <summary>
		/// Runs after Awake, so destructible is already set when the handlers are added. The reset
		/// lets pooled enemies start each life clean.
		/// </summary>
		void OnEnable()
		{
			active = true;
			exploded = false;
			lastPositionValid = false;
			speed = Vector3.zero;
			hitColor = false;
			hitColorEasing = null;
			updateMaterial();
			destructible.OnDamage += onDamage;
			destructible.OnExplosion += onExplosion;
		}

		void OnDisable()
		{
			active = false;
			destructible.OnDamage -= onDamage;
			destructible.OnExplosion -= onExplosion;
		}

		// flash in the hit color for a moment
		private void onDamage(GameObject _obj)
		{
			hitColor = true;
			hitColorEasing = new ValueEasing(0f, 1f, 0.1f, SplineEasing.Linear);
			updateMaterial();
		}

		private void onExplosion(GameObject _obj)
		{
			exploded = true;
			LevelManager.Instance.AddPoints(Points);
		}

		/// <summary>
		/// Sets the balancing level and the mission category and lets the balancing aware components re-read it.
		/// </summary>
		public void SetLevel(int _level, MissionCategory _category)
		{
			level = _level;
			balancing.SetCategory(_category);
			balancing.SetGlobalLevel(_level);
			// Setting the category and global level first lets balancing-aware components such as
			// Destructible read the new values when notified.
			GameUtil.NotifyBalancingAware(gameObject);
		}

		public BalancingProvider GetBalancing()
		{
			return balancing;
		}

		public bool DoSanityCheck()
		{
			bool result = true;
			if(gameObject.layer != LayerMask.NameToLayer("Enemy")) {
				Debug.LogWarning("An Enemy should be in Physics-Layer 'Enemy'.", gameObject);
				result = false;
			}
			if(!GetComponent<Destructible>()) {
				Debug.LogWarning("An Enemy needs a Destructible!", gameObject);
				result = false;
			}
			return result;
		}
	}
}
