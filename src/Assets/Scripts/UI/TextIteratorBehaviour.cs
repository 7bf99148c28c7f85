/*
 * Types text out over time. SetText starts a TextIterator, and Update advances it one step per
 * Speed seconds and copies its current text into the Text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace aldetor {
	public class TextIteratorBehaviour : MonoBehaviour {

		public float Speed = 0.1f;

		private TextIterator textIterator;

		private Text textComponent;

		private float elapsedTime;

		private void OnEnable() {
			textComponent = GetComponent<Text>();
		}

		private void Update() {
			if (textIterator != null) {
				elapsedTime += Time.deltaTime;

				// A long frame runs several steps: with Speed 0.1 and a 0.25 s frame, two steps
				// run and 0.05 s carries over. Speed must be above zero for this loop to end.
				while (elapsedTime > Speed) {
					textIterator.next();
					elapsedTime -= Speed;
				}

				textComponent.text = textIterator.Current;
				if (textIterator.EndReached) {
					textIterator = null;
				}
			}
		}

		public void SetText(string _text) {
			textIterator = new TextIterator(_text);
			textComponent.text = string.Empty;
		}
	}

}
