/*
 * Turns the first screen touch into game input. It follows one finger through down, pressed and
 * up, and skips touches over UI. In Game mode it switches time between game and tactic speed,
 * raises click and next-touch events, and moves the player's ship. Free mode offsets the ship to
 * the touched ground point, while Follow mode moves it by the amplified drag. Intro mode only
 * raises Touched on touch down. Pause, resume and ignore methods set flags that Update reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace aldetor
{
	public class TouchController : MonoBehaviour
	{
		private List<GameObject> selectedObjects = new List<GameObject> ();

		private Vector2 lastTouch = Vector2.zero;

		TimeManager timeManager;

		bool ignoreCurrentFrame = false;

		TouchMode mode;

		public GameObject SelectionPrefab;

		public event Action <Vector2> Clicked;
		public event Action Touched;

		public event Action OnNextTouch;
		public event Action OnNextTouchUp;

		private HudController hudController;

		/// <summary>
		/// -1 means no finger is tracked; only a touch that begins while none is tracked gets
		/// adopted.
		/// </summary>
		int currentFinger = -1;

		bool ignoreTouches = false;
		bool ignoreNextTouchUp = false;

		bool paused = false;

		/// <summary>
		/// Seconds the tracked finger has been held; a release under 0.2 s counts as a click.
		/// </summary>
		float timeSindTouchDown = 0;

		bool ignoreCurrentTouch = false;

		/// <summary>
		/// Start replaces this with the stored preference.
		/// </summary>
		TouchControllMode touchControlMode = TouchControllMode.Free;

		public bool isGameActive = false;

		/// <summary>
		/// Once set, releases no longer drop to tactic speed or fade in abilities; nothing here
		/// clears it.
		/// </summary>
		bool dontModifyTime = false;

		Camera mainCamera;

		public void DontModifyTime()
		{
			dontModifyTime = true;
		}

		// Use this for initialization
		void Awake ()
		{
			mainCamera = Camera.main;
		}

		void Start ()
		{
			timeManager = GameObject.FindObjectOfType <TimeManager> ();
			hudController = GameObject.FindObjectOfType <HudController> ();

			if (LocalDataManager.Instance.UseFreeControlMode ())
				touchControlMode = TouchControllMode.Free;
			else
				touchControlMode = TouchControllMode.Follow; 	
		}

		public void SetTouchControlMode (TouchControllMode _mode)
		{
			touchControlMode = _mode;
		}

		public void SwitchMode (TouchMode _mode)
		{
			if (_mode == TouchMode.Targeting) {
				// The next Update returns early, so no input is read in that frame.
				ignoreCurrentFrame = true;
			}

			if (_mode == TouchMode.Game) {
				isGameActive = true;
			}

			mode = _mode;
		}

		public void PauseGameTutorial ()
		{
			timeManager.SetTimeScale (TimeManager.PauseSpeed, 0.3f);

			// Stops the current touch's release from changing speed and blocks ship movement until
			// the next touch down clears it.
			ignoreCurrentTouch = true;

			hudController.FadeInAbilities ();

			paused = true;
		}

		public void ResumeGameTutorial ()
		{
			timeManager.SetTimeScale (TimeManager.GameSpeed, 0.3f);

			ignoreCurrentTouch = false;
		}

		public void ResumeGame ()
		{
			timeManager.SetTimeScale (TimeManager.GameSpeed, 0.3f);

			// The next release is skipped once; the flag is cleared on that Up in Game mode when
			// not over UI.
			ignoreNextTouchUp = true;

			hudController.FadeOutAbilities ();
		}

		public void IgnoreTouches ()
		{
			ignoreTouches = true;
		}

		public void EnableTouches ()
		{
			ignoreTouches = false;
		}

		// Update is called once per frame
		void Update ()
		{
			if (ignoreCurrentFrame) {
				ignoreCurrentFrame = false;
				return;
			}

			TouchState state = TouchState.None;
			Vector2 currentTouch = Vector2.zero;
			Vector2 delta = Vector2.zero;

			if (Input.touchCount > 0) {
				// Only the first touch is read; other fingers are ignored.
				var touch = Input.touches [0];

				// Down when a touch begins and none is tracked; Pressed while the tracked finger
				// moves or rests; Up when it ends or is canceled, which frees the tracker.
				if (currentFinger == -1 && touch.phase == TouchPhase.Began) {
					currentFinger = touch.fingerId;
					state = TouchState.Down;
					lastTouch = touch.position;
					timeSindTouchDown = 0;
				} else if (touch.fingerId == currentFinger && (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)) {
					state = TouchState.Pressed;
					timeSindTouchDown += Time.deltaTime;
				} else if (touch.fingerId == currentFinger && (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)) {
					state = TouchState.Up;
					currentFinger = -1;
				}

				if (state != TouchState.None) {
					currentTouch = touch.position;
					// Movement since the stored position; on Down it is zero because lastTouch was
					// just set.
					delta = currentTouch - lastTouch;
				}
			}

			// Ground plane at y = 0 facing up, used to turn screen points into world positions.
			Plane playerPlane = new Plane (Vector3.up, Vector3.zero);

			// From here on lastTouch holds this frame's position, so Clicked receives the release
			// point.
			lastTouch = currentTouch;

			bool uiHandledView = false;
			if (state != TouchState.None) {
				PointerEventData eventDataCurrentPosition = new PointerEventData (EventSystem.current);
				eventDataCurrentPosition.position = currentTouch;

				List<RaycastResult> results = new List<RaycastResult> ();

				EventSystem.current.RaycastAll (eventDataCurrentPosition, results);

				// Any UI hit under the touch blocks both the game and intro handling for this
				// frame.
				if (results.Count > 0) {
					uiHandledView = true;
				}
			}

			if (!ignoreTouches) {
				if (mode == TouchMode.Game && !uiHandledView) {

					// Touch down restores game speed, hides abilities, clears the per-touch ignore
					// and turns movement on.
					if (state == TouchState.Down) {
						ignoreCurrentTouch = false;

						timeManager.SetTimeScale (TimeManager.GameSpeed, 0.3f);

						hudController.FadeOutAbilities ();

						if (OnNextTouch != null) {
							OnNextTouch ();
						}

						isGameActive = true;
					}

					// On release, unless ignored, it slows to tactic speed, fires OnNextTouchUp,
					// and fires Clicked if the touch was held under 0.2 s (0.15 s fires, 0.25 s
					// does not). It then stops movement.
					if (state == TouchState.Up && !ignoreCurrentTouch && !ignoreNextTouchUp) {
						if (!dontModifyTime) {
							timeManager.SetTimeScale (TimeManager.TacticSpeed, 0.3f);
							hudController.FadeInAbilities ();
						}

						if (OnNextTouchUp != null) {
							OnNextTouchUp ();
						}

						if (timeSindTouchDown < 0.2f) {
							if (Clicked != null)
								Clicked (lastTouch);
						}

						isGameActive = false;
					}

					// Uses up the one-shot skip set by ResumeGame.
					if (state == TouchState.Up && ignoreNextTouchUp) {
						ignoreNextTouchUp = false;
					}

					// The ship moves only during an active touch, with a player present and
					// outside PlayerDead mode.
					if (LevelManager.Instance.Player && !ignoreCurrentTouch && isGameActive && mode != TouchMode.PlayerDead) {
						if (touchControlMode == TouchControllMode.Free) {
							if (state != TouchState.None) {
								Vector3 playerScreenPos = mainCamera.WorldToScreenPoint (LevelManager.Instance.Player.transform.position);
								Vector2 touch = lastTouch;

								Ray r = mainCamera.ScreenPointToRay (touch);

								float distance;

								playerPlane.Raycast (r, out distance);

								// Point where the touch ray meets the ground plane.
								Vector3 pos = r.origin + r.direction * distance;

								// Free mode: the offset runs from ShipPosition to the touched
								// point.
								LevelManager.Instance.Player.SetShipOffset (pos - LevelManager.Instance.Player.ShipPosition);
							}
						} else {
							if (state != TouchState.None) {
								Vector3 playerScreenPos = mainCamera.WorldToScreenPoint (LevelManager.Instance.Player.transform.position);
								Vector2 touch = new Vector2 (playerScreenPos.x, playerScreenPos.y);

								// Follow mode: the drag is scaled by 1.5 around the ship's screen
								// position, so a 10-pixel drag aims 15 pixels away.
								touch += delta * 1.5f;

								Ray r = mainCamera.ScreenPointToRay (touch);

								float distance;

								playerPlane.Raycast (r, out distance);

								Vector3 pos = r.origin + r.direction * distance;

								// Moves by the gap between that ground point and the player's
								// current position.
								LevelManager.Instance.Player.MoveShipBy (pos - LevelManager.Instance.Player.transform.position);
							}
						}
					}
				}

				// Intro mode reacts only to a touch down that is not over UI.
				if (mode == TouchMode.Intro && state == TouchState.Down && !uiHandledView) {
					if (Touched != null) {
						Touched ();
					}
				}
			}
		}
	}
}
