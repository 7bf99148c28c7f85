/*
 * Lays out ability buttons in fixed slot transforms and animates the whole button group in and
 * out. The Set methods reparent a button under a slot. FadeInAbilities and FadeOutAbilities start
 * alpha and scale easings from the group's current values, and Update advances them each frame
 * until each one ends.
 */
using UnityEngine;

using aldetor.util;

namespace aldetor.ui {
	public class AbilityGroup : MonoBehaviour {

		[Header("Buttons")]
		public CanvasGroup ButtonGroup;

		public Transform Ability1;

		public Transform Ability2;

		public Transform Ability3;

		public Transform[] Consumables;

		[Header("Animation In")]

		public float FadeTimeIn;

		public SplineEasing EasingIn;

		[Header("Animation Out")]
		public float FadeTimeOut;

		public SplineEasing EasingOut;

		private ValueEasing fadeEasing;

		private ValueEasing scaleEasing;

		public Vector2 min;

		public Vector2 max;

		private TouchController touchController;


		private void Awake() {
			touchController = GameObject.FindObjectOfType<TouchController>();
		}

		private void Start() {
		}

		private void anchorObject(Transform _obj, Transform _parent) {
			// Passing false keeps the button's local layout instead of its world position; zeroing
			// localPosition then centres the button on the slot.
			_obj.SetParent(_parent, false);
			_obj.localPosition = Vector3.zero;
		}
		
		public void SetAbility1(AbilityButton _button) {
			anchorObject(_button.transform, Ability1);
		}

		public void SetAbility2(AbilityButton _button) {
			anchorObject(_button.transform, Ability2);
		}

		public void SetAbility3(AbilityButton _button) {
			anchorObject(_button.transform, Ability3);
		}

		public void SetConsumableAbility(int _idx, CountableAbilityButton _button) {
			// _idx must be a valid index into Consumables.
			anchorObject(_button.transform, Consumables[_idx]);
		}
		
		public void FadeInAbilities() {

			// In screenshot mode no easing starts, so the group keeps its current alpha and scale
			// but still becomes interactable.
			if (!CheatSettingsManager.Instance.ScreenshotMode) {
				fadeEasing = new ValueEasing(ButtonGroup.alpha,
				                             1f,
				                             FadeTimeIn, EasingIn);
				
				// Scale eases from the current x scale, so a fade-in started during a fade-out
				// continues from where that one stopped.
				scaleEasing = new ValueEasing(ButtonGroup.transform.localScale.x,
				                              1f,
				                              FadeTimeIn, EasingIn);
			}

			ButtonGroup.blocksRaycasts = true;
			ButtonGroup.interactable = true;

		}

		public void FadeOutAbilities() {
			fadeEasing = new ValueEasing(ButtonGroup.alpha, 
			                             0f, 
			                             FadeTimeOut, EasingOut);

			// The group shrinks to 0.1 rather than to zero while alpha goes to 0. Input is cut off
			// at once, not when the animation ends.
			scaleEasing = new ValueEasing(ButtonGroup.transform.localScale.x,
			                              0.1f,
			                              FadeTimeOut, EasingOut);

			ButtonGroup.blocksRaycasts = false;
			ButtonGroup.interactable = false;
		}

		private void Update() {
			// Time.deltaTime is used as it is, so these animations ignore TimeManager.TimeScale.
			if (fadeEasing != null) {
				fadeEasing.Increase(Time.deltaTime);
				
				ButtonGroup.alpha = fadeEasing.Current;
				
				if (fadeEasing.EndReached) {
					fadeEasing = null;
				}
				
			}
			
			if (scaleEasing != null) {
				scaleEasing.Increase(Time.deltaTime);

				ButtonGroup.transform.localScale = new Vector3(scaleEasing.Current, scaleEasing.Current, 1f);
			
				if (scaleEasing.EndReached) {
					scaleEasing = null;
				}
			}
		}

	}
}
