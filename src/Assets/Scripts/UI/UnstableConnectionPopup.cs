/*
 * Cycles a label through a text array, one entry every waitTime seconds, with the array chosen
 * from shownState. A single web request sets state: an error gives InternetDown and success gives
 * GameDown. Until the request finishes, state stays Unknown.
 */
namespace aldetor.ui
{
	using UnityEngine;

	public class UnstableConnectionPopup : MonoBehaviour
	{
		public enum State
		{
			Unknown,
			InternetDown,
			GameDown,
		}

		public TextIteratorBehaviour TextLabel;
		

		public string[] UnknownText;
		public string[] InternetDownText;
		public string[] GameDownText;

		public float waitTime;

		private float timeToNextText;
		private int textIdx;

		private State state;
		private State shownState;

		private WWW googleRequest;

		void Start()
		{
			this.textIdx = 0;
			this.googleRequest = new WWW("http://www.google.com");
		}

		void Update()
		{
			this.timeToNextText -= Time.deltaTime;
			if(this.timeToNextText < 0.0f)
			{
				// Adding waitTime rather than resetting keeps the cadence; timeToNextText starts
				// at zero, so the first line shows on the first frame.
				this.timeToNextText += waitTime;
				string[] theText = this.UnknownText;

				if(this.shownState == State.GameDown)
					theText = GameDownText;

				if(this.shownState == State.InternetDown)
					theText = InternetDownText;

				TextLabel.SetText(theText[this.textIdx]);
				this.textIdx++;
				if(this.textIdx >= theText.Length)
				{
					this.textIdx = 0;
					// The shown message set only switches after the current array has been shown
					// in full, never partway through.
					this.shownState = this.state;
				}
			}

			if(googleRequest != null && googleRequest.isDone)
			{
				Debug.Log("GOOGLE ERROR :" + googleRequest.error + "<");
				if(googleRequest.error != null)
				{
					this.state = State.InternetDown;
				}
				else
				{
					this.state = State.GameDown;
				}

				googleRequest.Dispose();
				googleRequest = null;
			}
		}
	}
}
