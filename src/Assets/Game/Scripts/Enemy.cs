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
		private bool active;
		
		public bool FreeFloating = false;
		
		public BalancingFormula DestructionPoints = new BalancingFormula();
		public float CollectableStarDistribution = 1.0f;

		private Vector3 lastPosition = Vector3.zero;
		private bool lastPositionValid = false;
		
		bool exploded = false;
        /// <summary>
        /// Renderer refs for custom shader.
        /// </summary>
        [Header("Renderer")]
        public Renderer[] renderer = null;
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

        int aldetor.balancing.IBalancingProvider.GetLevel() { return level; }

		public Vector3 Speed {
			get {
				return speed;
			}
		}
        public bool IsSelectable
        {
            get { return active && !destructible.IsDestructed; }
        }

        public float Points
        {
            get {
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
            Vector3 currentPosition = transform.position - LevelManager.Instance.Player.ShipPosition;
			
			if(lastPositionValid && TimeManager.TimeScale > 0.0f && !exploded) { 
				Vector3 speedDelta = (currentPosition - lastPosition);
				Vector3 speedAsObject = speedDelta / deltaTime;

				// smooth a little bit, so the speed is not changed totally immediatly (usually the speed is calculated
				// over multiple frames)
				speed = Vector3.Lerp(speed, speedAsObject, 0.5f * TimeManager.TimeScale);
			}
			lastPosition = currentPosition;
			lastPosition Valid_placeholder_removed = true;
		}
	}
}
