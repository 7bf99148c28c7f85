/*
 * Places a screen-space health bar above a Destructible and sizes its fill to the remaining
 * health. SetTarget binds a target and subscribes to its explosion, and Update then follows the
 * target each frame. OnEnable resets the bar's state and OnDisable unsubscribes, so one bar can be
 * reused for another target.
 */
using UnityEngine;
using UnityEngine.UI;

using aldetor;
using aldetor.util;

public class EnemyHealthBar : MonoBehaviour {

	public RectTransform Bar;

	private Destructible target;

	private MeshRenderer meshRenderer;

	private RectTransform rectTransform;

	private CanvasGroup canvasGroup;

	private ValueEasing alphaEasing;

	private float yOffset;

	private Camera mainCamera;

	private void Awake() {
		mainCamera = Camera.main;
		rectTransform = GetComponent<RectTransform>();
		canvasGroup = GetComponent<CanvasGroup>();
	}

	/// <summary>
	/// Resets to an unbound, invisible bar at full width.
	/// </summary>
	private void OnEnable() {
		target = null;
		meshRenderer = null;
		yOffset = 0f;
		alphaEasing = null;
		canvasGroup.alpha = 0f;
		rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 100f);
		Bar.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 100f);
	}

	private void Update() {
		float dt = Time.deltaTime * TimeManager.TimeScale;

		if (target) {
			if (alphaEasing != null) {
				alphaEasing.Increase(dt);
				canvasGroup.alpha = alphaEasing.Current;
			} else if (target.CurrentHealth < target.MaxHealth) {
				alphaEasing = new ValueEasing(0f, 1f, 0.5f, EasingEquations.Linear);
			}

			Vector3 position = target.gameObject.transform.position;

			//Calculate Y-Offset depending on mesh dimensions.
			Vector3 extents = meshRenderer.bounds.extents;
			// Moves the offset gradually toward the mesh's half-height instead of jumping. At 60
			// fps with a time scale of 1, one frame closes about 0.4% of the gap.
			yOffset = Mathf.Lerp(yOffset, extents.y, 0.25f * Time.deltaTime * TimeManager.TimeScale);

			Vector3 outPos = mainCamera.WorldToScreenPoint(position + new Vector3(0f, yOffset, 0f));
			transform.position = outPos;

			float size = 100f;
			rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size);
			// Example: 30 of 100 health gives a fill width of 30.
			Bar.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size * (target.CurrentHealth / target.MaxHealth));
		}
	}

	public void SetTarget(Destructible _destructible) {
		target = _destructible;
		meshRenderer = target.gameObject.GetComponentInChildren<MeshRenderer>();
		yOffset = meshRenderer.bounds.extents.y;

		_destructible.OnExplosion += OnExplosion;
	}

	private void OnDisable() {
		if (target != null) {
			target.OnExplosion -= OnExplosion;
		}
	}

	private void OnExplosion(GameObject _gameObject) {
		// An easing from 0 to 0 drops alpha to zero on the next Update and keeps it there.
		alphaEasing = new ValueEasing(0f, 0f, 0.1f, EasingEquations.Linear);
	}

}
