/*
 * Shows or hides a drone's flare, mesh and line renderers around its WarpIn and WarpOut
 * animations, and calls a callback once the animation stops. Only one callback is pending at a
 * time, so a new warp replaces one that has not yet fired. Visuals are hidden from Awake and again
 * only after WarpOut's animation finishes.
 */
using System;
using UnityEngine;

namespace aldetor
{
	public class LaserDrone : MonoBehaviour
	{
		private Animation animationComp;
		private Action animationEndedCallback;
		private bool isFadingOut;

		void Awake()
		{
			animationComp = GetComponent<Animation>();
			GameUtil.ChangeBehavoiurState<LensFlare>(gameObject, false);
			GameUtil.ChangeRendererState<MeshRenderer>(gameObject, false);
			GameUtil.ChangeRendererState<LineRenderer>(gameObject, false);
		}

		void Update()
		{
			if (this.animationEndedCallback != null)
			{
				if (!this.animationComp.isPlaying)
				{
					if (this.isFadingOut)
					{
						isFadingOut = false;
						GameUtil.ChangeBehavoiurState<LensFlare>(gameObject, false);
						GameUtil.ChangeRendererState<MeshRenderer>(gameObject, false);
						GameUtil.ChangeRendererState<LineRenderer>(gameObject, false);
					}
					// The callback is cleared before it runs, so it can start another warp and
					// store a new callback.
					Action cb = this.animationEndedCallback;
					this.animationEndedCallback = null;
					cb();
				}
			}

		}

		public void WarpIn(Action _callback)
		{
			isFadingOut = false;
			GameUtil.ChangeBehavoiurState<LensFlare>(gameObject, true);
			GameUtil.ChangeRendererState<MeshRenderer>(gameObject, true);
			GameUtil.ChangeRendererState<LineRenderer>(gameObject, true);

			this.animationEndedCallback = _callback;
			this.animationComp.Play("WarpIn");
		}

		public void WarpOut(Action _callback)
		{
			this.isFadingOut = true;
			this.animationEndedCallback = _callback;
			this.animationComp.Play("WarpOut");
		}
	}

}
