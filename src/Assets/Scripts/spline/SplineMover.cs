using UnityEngine;

namespace aldetor {
	/// <summary>
	/// Moves a transform along a spline each frame, scaled by TimeManager.TimeScale. The step is
	/// time on timed splines and distance otherwise.
	/// </summary>
	public class SplineMover : MonoBehaviour {
		/**
		 * if true, then the moved object will start moving
		 * at the beginning
		 */
		public bool AutoStart	= true;
		/**
		 * if true, the object will not meet its orientation according to
		 * the spline's orientation.
		 */
		[HideInInspector]
		public bool IgnoreRotation;
		/**
		 * if this spline is set, it will be used on start to move
		 * this object
		 */
		public Spline EditorSpline;
		/**
		 * if false, the moved object won't be moved relative to the player - so the object
		 * gets static relative to the world.
		 */
		public bool RelativeMovement = true;

		public delegate void MovementDoneDelegate(GameObject obj);
		public event MovementDoneDelegate MovementDone;

		/**
		 * The given spline that will be used for movement
		 */
		private Spline spline;
		/**
		 * the object that will be moved
		 */
		private Transform movedObject;
		/**
		 * the current evaluator for the path
		 */
		private SplineIteratorBehaviour mv;
		/**
		 * flag that indicates if it's on or off
		 */
		private bool active;
		/**
		 * whether the movement is relative or absolute
		 */
		private bool relative;
		/**
		 * the player in case if we are in relative mode
		 */
		private PlayerShip player;

		/// <summary>
		/// Re-enabling restores spline-driven rotation unless IgnoreRotation is set again.
		/// </summary>
		private void OnDisable() {
			this.IgnoreRotation = false;
		}

		private void Start() {
			if (EditorSpline != null) {
				SetSpline(EditorSpline, transform, Vector3.zero);
			}
		}

		/**
		 * sets the moving spline and the moved object
		 */
		public void SetSpline(Spline _spline, Transform _object, Vector3 _relativeMovement) {
			// A new iterator on every call restarts from the spline's first point.
			this.mv = new SplineIteratorBehaviour(_spline);
			this.movedObject = _object;
			this.spline = _spline;
			// With AutoStart off, nothing here sets active, so the object is placed but not moved.
			if (AutoStart) { 
				this.active = true;
			}
			// RelativeMovement is read only here; later changes apply on the next SetSpline.
			this.relative = RelativeMovement;

			applyPosition();
		}

		private void applyPosition() {
			movedObject.position = mv.Position;
			if (!IgnoreRotation) { 
				movedObject.rotation = mv.Alignment;
			}
			if (relative) { 
				// Relative mode needs the spline to have a parent and a current player. The
				// parent's offset is swapped for the ship position.
				movedObject.position -= spline.transform.parent.position; // remove initial transformation
				movedObject.position += LevelManager.Instance.Player.ShipPosition; // add movement amount
			} 
		}

		/**
		 * perform the movement actions - moves the given object
		 */
		private void Update() {

			if (active) {
				float dt = Time.deltaTime * TimeManager.TimeScale;
				mv.Increase(dt, true);

				// The end position is never applied; the object keeps last frame's position when
				// MovementDone fires.
				if (mv.EndReached) {
					active = false;
					if (MovementDone != null) {
						MovementDone(movedObject.gameObject);
					}
				} else {
					applyPosition();
				}
			}
		}
	}
}
