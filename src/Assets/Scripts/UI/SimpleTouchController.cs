/*
 * Turns the first touch into a per-frame Down, Pressed or Up state, with a position and a movement
 * delta. It follows one finger from its Began phase until that touch ends or is cancelled. A touch
 * over any UI raycast target is reported as None.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace aldetor.ui {
	public class SimpleTouchController : MonoBehaviour {

		private Vector2 lastTouch;

		private TouchState touchState;

		private Vector2 touchPosition;

		private Vector2 touchDelta;

		private int currentFinger = -1;

		private void Update() {
			touchState = TouchState.None;
			touchPosition = Vector2.zero;
			touchDelta = Vector2.zero;

			if (Input.touchCount > 0) {
				// Only the first touch in the list is examined each frame.
				Touch t = Input.touches[0];

				if (currentFinger == -1 && t.phase == TouchPhase.Began) {
					currentFinger = t.fingerId;
					touchState = TouchState.Down;
					lastTouch = t.position;
				}
				else if (t.fingerId == currentFinger && (t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary)) {
					touchState = TouchState.Pressed;
				}
				else if (t.fingerId == currentFinger && (t.phase == TouchPhase.Canceled || t.phase == TouchPhase.Ended)) {
					touchState = TouchState.Up;
					currentFinger = -1;
				}

				if (touchState != TouchState.None) {
					touchPosition = t.position;
					// On Down, lastTouch has just been set to the current position, so the delta
					// is zero.
					touchDelta = touchPosition - lastTouch;
				}

			}

			//Check for blocking ui elements.
			bool blocked = false;
			if (touchState != TouchState.None) {
				PointerEventData point = new PointerEventData(EventSystem.current);
  				point.position = touchPosition;

    			List<RaycastResult> hits = new List<RaycastResult>();
   				EventSystem.current.RaycastAll(point, hits);

   				if (hits.Count > 0) {
   					blocked = true;
   				}
			}

			//If we hit a UI object, ignore the touch.
			if (blocked) {
				// Blocking only clears the reported state. currentFinger stays set, so the tracked
				// finger still ends normally.
				touchState = TouchState.None;
			}

			// This is zero after a frame with no reported state, so a Pressed delta on the next
			// frame is measured from the origin.
			lastTouch = touchPosition;
		}

		public TouchState TouchState {
			get {
				return touchState;
			}
		}

		public Vector2 TouchPosition {
			get {
				return touchPosition;
			}
		}

		public Vector2 TouchDelta {
			get {
				return touchDelta;
			}
		}
	}
}
