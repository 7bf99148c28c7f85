/*
 * Plays a currency reward sequence through a QueuedAnimation. After CurrencyDelay seconds the "+N"
 * label bounces in, then the total counts up, then the close button fades in and becomes clickable
 * only at the end. SetCurrency must be called before Start, because Start reads these values to
 * build the labels and the animation ranges.
 */
using UnityEngine;
using UnityEngine.UI;

using aldetor.util;
using aldetor.ui;


namespace aldetor {
	public class FullScreenCurrencyReward : MonoBehaviour {

		public System.Action CloseButtonClicked;

		public Button CloseButton;

		public Text CurrencyText;

		public Text AdditionalCurrency;

		private int origCurrency;
		/// <summary>
		/// This amount is used if SetCurrency has not been called before Start.
		/// </summary>
		private int addCurrency = 800;

		public float CurrencyDelay;

		private bool waiting = true;

		private float elapsedTime;

		private ValueEasing currencyEasing;

		private CanvasGroup addCurrencyCanvasGroup;

		private CanvasGroup buttonCanvasGroup;

		private QueuedAnimation queuedAnim = new QueuedAnimation();

		private void Start() {
			buttonCanvasGroup = CloseButton.GetComponent<CanvasGroup>();
			buttonCanvasGroup.alpha = 0f;
			CloseButton.interactable = false;
			CloseButton.onClick.AddListener(onCloseButtonClicked);

			CurrencyText.text = origCurrency.ToString();
			AdditionalCurrency.text = "+ "+addCurrency;
			addCurrencyCanvasGroup = AdditionalCurrency.GetComponent<CanvasGroup>();
			addCurrencyCanvasGroup.alpha = 0f;

			queuedAnim.Wait(CurrencyDelay, () => { });

			queuedAnim.QueueAnim(0f, 1f, 0.4f, SplineEasing.BounceOut, (float val, bool _) => {
				addCurrencyCanvasGroup.alpha = val;
				// A scale of 2 - val shrinks the label from double size to normal size as it
				// appears.
				AdditionalCurrency.transform.localScale = new Vector3(2f-val, 2f-val, 1f);
			});
			queuedAnim.QueueAnim(origCurrency, origCurrency + addCurrency, 1f, SplineEasing.Linear, (float _val, bool _finished) => {
				// Example: 1000 plus 800 counts from 1000 to 1800 over one second, rounded to
				// whole numbers.
				CurrencyText.text = Mathf.RoundToInt(_val).ToString();
			});

			queuedAnim.QueueAnim(0f, 1f, 0.3f, SplineEasing.Linear, (float _val, bool _finished) => {
				buttonCanvasGroup.alpha = _val;
				if (_finished) {
					CloseButton.interactable = true;
				}
			});
		}

		public void SetCurrency(int _current, int _add) {
			origCurrency = _current;
			addCurrency = _add;
		}

		private void onCloseButtonClicked() {
			if (CloseButtonClicked != null) {
				CloseButtonClicked();
			}
		}

		private void Update() {
			queuedAnim.Update(Time.deltaTime);
		}
	}
}
