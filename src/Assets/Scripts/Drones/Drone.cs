/*
 * Runs a drone that, once warped in, locks onto the nearest enemy, turns toward it and damages it
 * through a LineRenderer beam whose width eases in and out. Awake builds a local-space beam of two
 * points running 120 units forward, starts it at zero width, and hides the flare and renderers.
 * WarpIn shows them and enables targeting. WarpOut eases the width back to zero and plays the out
 * animation; Update then hides the visuals and fires the callback once. The widthEasing object is
 * shared between drawing and damage, so a target takes damage only after the beam has fully
 * widened.
 */
using System;
using UnityEngine;

namespace aldetor
{
	public class Drone : MonoBehaviour
	{
		public float MinBeamTime;
		public float LaserWidth;
		public Material LaserMaterial;

		private Animation animationComp;
		private LineRenderer lineRenderer;
		/// <summary>
		/// Holds the callback set by WarpOut; Update fires it once, after the animation component
		/// stops playing.
		/// </summary>
		private Action animationEndsCallback;
		private Destructible lockedEnemy = null;
		/// <summary>
		/// Damage per second of scaled time, because Update multiplies it by deltaTime before
		/// applying it.
		/// </summary>
		private float damage = 0;

		private bool isFadingOut = false;
		private bool active = false;

		private util.ValueEasing widthEasing;

		void Awake()
		{
			this.animationComp = GetComponent<Animation>();
			this.lineRenderer = GetComponent<LineRenderer>();

			if (!this.lineRenderer)
			{
				lineRenderer = gameObject.AddComponent<LineRenderer>();
			}

			lineRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
			lineRenderer.receiveShadows = false;
			lineRenderer.useLightProbes = false;
			lineRenderer.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;

			this.lineRenderer.useWorldSpace = false;
			this.lineRenderer.sharedMaterial = this.LaserMaterial;
			// The beam starts at zero width, so it stays invisible until a target raises the
			// easing toward LaserWidth.
			this.lineRenderer.SetWidth(0, 0);

			Vector3[] vertices = new Vector3[2];
			vertices[0] = Vector3.zero;
			vertices[1] = Vector3.forward * 120;

			this.lineRenderer.SetVertexCount(2);
			this.lineRenderer.SetPositions(vertices);

			this.widthEasing = new util.ValueEasing(0, 0, 0, util.EasingEquations.Linear);

			GameUtil.ChangeBehavoiurState<LensFlare>(gameObject, false);
			GameUtil.ChangeRendererState<LineRenderer>(gameObject, false);
			GameUtil.ChangeRendererState<MeshRenderer>(gameObject, false);
		}

		void Start()
		{

		}

		void Update()
		{
			// Scaling by TimeManager.TimeScale makes slow motion slow the width easing and the
			// damage rate alike.
			float deltaTime = Time.deltaTime * TimeManager.TimeScale;

			if (this.widthEasing != null)
			{
				this.widthEasing.Increase(deltaTime);
				float val = this.widthEasing.Current;
				this.lineRenderer.SetWidth(val, val);
			}

			if (this.animationEndsCallback != null)
			{
				if (!this.animationComp.isPlaying)
				{
					if (this.isFadingOut)
					{
						isFadingOut = false;
						GameUtil.ChangeBehavoiurState<LensFlare>(gameObject, false);
						GameUtil.ChangeRendererState<LineRenderer>(gameObject, false);
						GameUtil.ChangeRendererState<MeshRenderer>(gameObject, false);
					}
					// The field is cleared before the call, so a callback that starts another warp
					// can set a new callback without it being wiped.
					Action callback = this.animationEndsCallback;
					this.animationEndsCallback = null;
					callback();
				}
			}

			if (lockedEnemy != null && lockedEnemy.IsDestructed)
			{
				lockedEnemy = null;
				// Starts from the current width, so the beam shrinks to zero over 0.2 s without
				// jumping.
				widthEasing = new util.ValueEasing(widthEasing.Current, 0, 0.2f, util.EasingEquations.Linear);
			}

			if (active && lockedEnemy == null)
			{
				// Search targets
				GameObject nearestEnemy = EnemyManager.Instance.GetNearestEnemy(transform.position);
				if (nearestEnemy)
				{
					Destructible dest = nearestEnemy.GetComponent<Destructible>();
					if (dest)
					{
						lockedEnemy = dest;
						// Widens from whatever width is current up to LaserWidth over 0.2 s.
						widthEasing = new util.ValueEasing(widthEasing.Current, LaserWidth, 0.2f, util.EasingEquations.Linear);
					}
				}
			}

			if (lockedEnemy)
			{
				Vector3 direction = (lockedEnemy.transform.position - transform.position);
				Quaternion rot = Quaternion.LookRotation(direction, Vector3.up);
				// The fixed factor closes half the remaining angle each frame at TimeScale 1, so
				// turn speed depends on frame rate.
				transform.rotation = Quaternion.Lerp(transform.rotation, rot, 0.5f * TimeManager.TimeScale);

				if (Vector3.Angle((transform.rotation * Vector3.forward), direction) < 5f)
				{
					// Damage starts only once the easing reports exactly LaserWidth, which means
					// after the 0.2 s widen has finished and the aim is within 5 degrees.
					if (widthEasing.Current == LaserWidth)
					{
						// With damage 10 and a scaled deltaTime of 0.016, the target takes 0.16
						// this frame.
						lockedEnemy.AddDamage(deltaTime * damage, DamageType.Laser, false, DeathContext.PlayerContext);
					}
				}
			}
		}

		public void SetDamage(float _damage)
		{
			this.damage = _damage;
		}

		public void WarpIn()
		{
			active = true;
			GameUtil.ChangeBehavoiurState<LensFlare>(gameObject, true);
			GameUtil.ChangeRendererState<LineRenderer>(gameObject, true);
			GameUtil.ChangeRendererState<MeshRenderer>(gameObject, true);

			// Clearing the lock makes the next Update search for a target afresh.
			this.lockedEnemy = null;

			this.animationComp.Play("WarpIn");
		}

		public void WarpOut(Action _callback)
		{
			active = false;
			this.widthEasing = new util.ValueEasing(widthEasing.Current, 0, 0.2f, util.EasingEquations.Linear);

			this.isFadingOut = true;
			this.animationEndsCallback = _callback;
			this.animationComp.Play("WarpOut");
		}

	}

}
