/*
 * Keeps a static game time scale made of two factors, each eased toward a target by this
 * component's Update. TimeScale multiplies the unconstrained scale by a general factor, e.g. 0.5 ×
 * 0.8 = 0.4. Setting a new target replaces any running easing and starts from the current value.
 */
using aldetor.util;
using UnityEngine;

namespace aldetor {
    public class TimeManager : MonoBehaviour {
	
	private ValueEasing currentEasing;
	
	/// <summary>
	/// Starts at 0 until a SetTimeScale call or an easing sets it.
	/// </summary>
	private static float timeScale;
	private static float generalTimeFactor = 1f;
	private ValueEasing generalTimeFactorEasing;
	
	public static float GameSpeed = 1f;
	public static float TacticSpeed = 0.05f;
	public static float PauseSpeed = 0f;
	
	public static float UnconstrainedTimeScale {
		get {
			return timeScale;
		}
	}
	
	public static float TimeScale {
		get {
			return UnconstrainedTimeScale * generalTimeFactor;
		}
	}
	
	/// <summary>
	/// Easings only advance while an instance of this component is updating; each easing is dropped
	/// once it reaches its end value.
	/// </summary>
	private void Update() {
		if(currentEasing != null) {
			currentEasing.Increase(Time.deltaTime);
			timeScale = currentEasing.Current;
			if(currentEasing.EndReached) {
				currentEasing = null;
			}
		}
		
		if(generalTimeFactorEasing != null) {
			generalTimeFactorEasing.Increase(Time.deltaTime);
			generalTimeFactor = generalTimeFactorEasing.Current;
			if(generalTimeFactorEasing.EndReached) {
				generalTimeFactorEasing = null;
			}
		}
	}
	
	public void SetTimeScale(float _value, float _duration) {
		currentEasing = new ValueEasing(UnconstrainedTimeScale, _value, _duration, EasingEquations.CubicEaseOut);
	}
	
	public void SetGeneralTimeFactor(float _value, float _duration) {
		generalTimeFactorEasing = new ValueEasing(generalTimeFactor, _value, _duration, EasingEquations.CubicEaseOut);
	}
	
	public void ResetGeneralTimeFactor(float _duration) {
		generalTimeFactorEasing = new ValueEasing(generalTimeFactor, 1f, _duration, EasingEquations.CubicEaseIn);
	}
	
	/// <summary>
	/// Jumps at once and cancels any easing of the scale, so a running ease cannot overwrite the
	/// value on the next frame.
	/// </summary>
	public void SetTimeScale(float _value) {
		currentEasing = null;
		timeScale = _value;
	}
	
	
	
}
}
