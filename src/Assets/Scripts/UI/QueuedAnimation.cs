/*
 * Runs queued animation steps strictly one after another. Each step is a delegate that returns
 * true when it is done. Update drives only the current step, and Skip forces every remaining step
 * to its end value.
 */
using UnityEngine;
using System.Collections.Generic;

using aldetor.util;

namespace aldetor.ui {
	/**
	 * Helper class to queue UI animation. Return true in the animate delegate, 
	 * when the animation has completed.
	 */
	public class QueuedAnimation {

		public delegate bool processAnimDelegate(float _dt, bool _skip);

		private List<processAnimDelegate> anims = new List<processAnimDelegate>();

		/// <summary>
		/// Index of the running step. It never resets, so steps queued after the queue has finished
		/// run on later Updates.
		/// </summary>
		private int animIdx = 0;

		public void QueueAnim(float _from, float _to, float _duration, SplineEasing _easing, 
				System.Action<float, bool> _fn) {

			ValueEasing easing = new ValueEasing(_from, _to, _duration, _easing);

			processAnimDelegate delegateFn = (float _dt, bool _skip) => {
				if (_skip) {
					_fn(_to, true);
					return true;
				}

				easing.Increase(_dt);

				_fn(easing.Current, easing.EndReached);

				return easing.EndReached;
			};
			anims.Add(delegateFn);
		}

		public void Wait(float _duration, System.Action _fn) {
			float counter = 0f;

			processAnimDelegate waitFn = (float _dt, bool _skip) => {
				if (_skip) {
					_fn();
					return true;
				}

				counter += _dt;
				if (counter >= _duration) {
					_fn();
					return true;
				}

				return false;
			};
			anims.Add(waitFn);
		}


		public void Update(float _dt) {
			if (animIdx < anims.Count) {
				 if (anims[animIdx].Invoke(_dt, false)) {
					// The next step starts on the following Update; time left over from this frame
					// is not carried into it.
					animIdx++;
				}
			}
		}

		public void Skip() {
			while (animIdx < anims.Count) {
				anims[animIdx].Invoke(0f, true);
				animIdx++;
			}
		}

	}

}
