/*
 * Colors one level pip according to a State, and in Blink state toggles it between the Off and On
 * colors in Update.
 */
using UnityEngine;
using UnityEngine.UI;

namespace aldetor.ui.shiplevel
{
	public class LevelPoint : MonoBehaviour
	{
		public Color Off;
		public Color On;
		public Color Maxed;
		public float BlinkTime;

		private Image image;

		public enum State 
		{
			Off,
			On,
			Blink,
			Max
		}
		private State state;

		private bool blinkState;
		private float elapsedTime;

		private void Awake()
		{
			image = GetComponent<Image>();
		}

		public void SetState(State _state)
		{
			state = _state;
			if(state == State.Off)
			{
				image.color = Off;
			}
			if(state == State.On)
			{
				image.color = On;
			}
			if(state == State.Max)
			{
				image.color = Maxed;
			}
			if(state == State.Blink)
			{
				// Blink always starts dark, with a fresh timer.
				image.color = Off;
				blinkState = false;
				elapsedTime = 0;
			}
		}

		private void Update()
		{
			if(state == State.Blink)
			{
				elapsedTime += Time.deltaTime;
				if(elapsedTime >= BlinkTime)
				{
					// Subtracting instead of resetting keeps the overshoot: with BlinkTime 0.5 and
					// 0.6 s elapsed, the next toggle comes 0.4 s later.
					elapsedTime -= BlinkTime;
					blinkState = !blinkState;
					if(blinkState)
					{
						image.color = On;
					}
					else
					{
						image.color = Off;
					}
				}
			}
		}


	}
}
