/*
 * A tutorial overlay screen that fades a dimmed background and a scaling popup in and out, and
 * calls the Config's ClickedCallback when its dismissal condition is met. Modal_Blocking waits for
 * a click on the background button. Modal_Nonblocking waits either for the TutorialManager button
 * matching waitForTutorialId or, with no id, for any touch or CloseFromExternal. Timed fires once
 * Duration runs out. Each path calls the callback and then nulls it, so a given Config's callback
 * fires at most once.
 */
namespace aldetor.ui
{
	using UnityEngine;
	using UnityEngine.UI;
	using System.Collections.Generic;

	public class TutorialOverlay : IScreen
	{
		public enum TutorialOverlayMode
		{
			Modal_Blocking,
			Modal_Nonblocking,
			Timed,
		}

		public class Config
		{
			public System.Action ClickedCallback;
		}

		public Button		BackgroundCatcher;
		public RectTransform	PopupTransform;
		public TutorialOverlayMode Mode = TutorialOverlayMode.Modal_Blocking;
		public float Duration;
		/// <summary>
		/// An empty id makes the nonblocking mode react to any touch instead of to a named tutorial
		/// button.
		/// </summary>
		public string waitForTutorialId = "";
		public bool BlockTouchOnPopup = false;


		[Header("Animation")]
		public float FadeTime;
		public aldetor.util.SplineEasing FadeInEasing;
		public aldetor.util.SplineEasing FadeOutEasing;

		private System.Action animEndedCallback;

		private aldetor.util.ValueEasing alphaEasing;
		private CanvasGroup canvasGroup;
		private CanvasGroup popupCanvasGroup;

		private Config config;

		/// <summary>
		/// Set by CloseFromExternal and not reset here; in the nonblocking touch mode it counts as
		/// a touch on every later frame.
		/// </summary>
		private bool externalTouch = false;

		void Start()
		{			
			this.canvasGroup = BackgroundCatcher.gameObject.GetComponent<CanvasGroup>();
			if(this.canvasGroup == null)	// no canvas group? add one
			{
				this.canvasGroup = BackgroundCatcher.gameObject.AddComponent<CanvasGroup>();
			}
			this.canvasGroup.alpha = 0.0f;		

			this.popupCanvasGroup = PopupTransform.gameObject.GetComponent<CanvasGroup>();
			if(this.popupCanvasGroup == null)
			{
				this.popupCanvasGroup = PopupTransform.gameObject.AddComponent<CanvasGroup>();
			}
			this.popupCanvasGroup.alpha = 0.0f;

			if(Mode == TutorialOverlayMode.Modal_Blocking)
			{
				this.BackgroundCatcher.onClick.AddListener(this.onCloseButton);
			}
			else
			{
				// Outside Modal_Blocking the background is disabled, so it neither shows nor
				// catches clicks.
				BackgroundCatcher.gameObject.SetActive(false);
			}
			if(Mode == TutorialOverlayMode.Modal_Nonblocking && waitForTutorialId.Length > 0)
			{
				TutorialManager.Instance.TutorialButtonClicked += this.onTutorialButtonClicked;
			}
		}

		void OnDestroy()
		{
			// Must match the condition in Start so the handler is removed exactly when it was
			// added.
			if(Mode == TutorialOverlayMode.Modal_Nonblocking && waitForTutorialId.Length > 0)
			{
				TutorialManager.Instance.TutorialButtonClicked -= this.onTutorialButtonClicked;
			}
		}

		private void onTutorialButtonClicked(string _id)
		{
			if(_id == waitForTutorialId)
			{
				if(config != null && config.ClickedCallback != null)
				{
					config.ClickedCallback();
					config.ClickedCallback = null;
				}
			}
		}

		public void CloseFromExternal()
		{
			this.onCloseButton();
			externalTouch = true;
		}

		void onCloseButton()
		{
			this.BackgroundCatcher.onClick.RemoveListener(this.onCloseButton);

			if(config != null && config.ClickedCallback != null)
			{
				config.ClickedCallback();
				config.ClickedCallback = null;
			}
		}

		override public void Init(object _data)
		{		
			// Any argument that is not a Config leaves config null, and then no dismissal path
			// calls anything.
			this.config = _data as Config;
		}

		override public void Show()
		{
		}

		override public void FadeIn(System.Action _callback)
		{
			this.alphaEasing = new aldetor.util.ValueEasing(0.0f, 1.0f, this.FadeTime, this.FadeInEasing);
			this.animEndedCallback = _callback;
		}

		override public void FadeOut(System.Action _callback)
		{
			this.alphaEasing = new aldetor.util.ValueEasing(1.0f, 0.0f, this.FadeTime, this.FadeOutEasing);
			this.animEndedCallback = _callback;
		}

		// Update is called once per frame
		void Update()
		{
			if(Mode == TutorialOverlayMode.Timed)
			{
				// Counts down the public field itself, with TimeManager.TimeScale applied; the
				// fade below uses plain Time.deltaTime.
				Duration -= Time.deltaTime * TimeManager.TimeScale;
				if(Duration < 0.0f && config != null)
				{
					if(config.ClickedCallback != null)
					{
						config.ClickedCallback();
						config.ClickedCallback = null;
					}
				}
			}

			// animate popup
			if(alphaEasing != null)
			{
				this.alphaEasing.Increase(Time.deltaTime);
				// The background only reaches 75% opacity, while the popup reaches full opacity
				// and scale; both follow the same eased value.
				this.canvasGroup.alpha = 0.75f * this.alphaEasing.Current;
				this.popupCanvasGroup.alpha = this.alphaEasing.Current;
				this.PopupTransform.localScale = new Vector3(this.alphaEasing.Current, this.alphaEasing.Current, 1.0f);

				if(this.alphaEasing.EndReached)
				{
					this.alphaEasing = null;
					// The easing and callback are cleared before the call so that a callback which
					// starts another fade keeps its new state.
					System.Action tmp = this.animEndedCallback;
					this.animEndedCallback = null;
					tmp();
				}
			}

			if(Mode == TutorialOverlayMode.Modal_Nonblocking && waitForTutorialId.Length == 0)
			{
				// touch somewhere
				bool touched = false;
				Vector2 pos = new Vector2();
				if(Input.touchCount > 0)
				{
					touched = true;
					pos = Input.touches[0].position;
				}

				// Any UI raycast hit under the first touch cancels it, so touches on UI elements
				// such as the popup do not dismiss.
				if(BlockTouchOnPopup && touched == true)
				{
					UnityEngine.EventSystems.PointerEventData pdata = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
					pdata.position = pos;
					List<UnityEngine.EventSystems.RaycastResult> hits = new List<UnityEngine.EventSystems.RaycastResult>();
					UnityEngine.EventSystems.EventSystem.current.RaycastAll(pdata, hits);

					if(hits.Count > 0)
					{
						touched = false;
					}
				}

				if(touched || externalTouch )
				{
					if(config != null && config.ClickedCallback != null)
					{
						config.ClickedCallback();
						config.ClickedCallback = null;
					}
				}
			}
		}

		public override SerializableData Serialize()
		{
			return new SerializableData();
		}

		public override void Deserialize(SerializableData _data)
		{
		}
	}

}
