/*
 * Runs the game's UI as three separate stacks: full screens, overlays and story overlays, each on
 * its own canvas layer with one live instance per stack. Public push and pop calls become
 * CommandBlob entries in a queue. processQueue runs them one at a time, and each *_int method
 * fades out the live instance and, on push, saves its serialized state into its stack entry. The
 * method then destroys that instance, instantiates the next prefab, fades it in, and calls a
 * continuation that clears isProcessing and starts the next command. Update routes Escape to the
 * top entry's back callback and drives the black fader easing.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using aldetor.ui;
using aldetor.util;

namespace aldetor
{
	public class ScreenController : MonoBehaviour
	{
		/// <summary>
		/// Raised from NotifyScreenChanged once a push or pop has finished its fade-in, so
		/// listeners see the new instance already shown.
		/// </summary>
		public event Action ScreenChanged;

		/// <summary>
		/// Counts stack entries, and the top entry belongs to the live screen. The lists are
		/// created in Start, so these counts can be read only after Start has run.
		/// </summary>
		public int ScreenCount
		{
			get  { return screenStack.Count; }
		}

		public int OverlayCount
		{
			get { return overlayStack.Count; }
		}

		/// <summary>
		/// One value per public queued operation; processQueue picks the *_int method to run from
		/// it.
		/// </summary>
		public enum CommandType
		{
			PopOverlay,
			PushOverlay,
			PopScreen,
			PushScreen,
			PopStoryOverlay,
			PushStoryOverlay
		}

		/// <summary>
		/// A queued request. Pop commands leave Prefab and Data null.
		/// </summary>
		public class CommandBlob
		{
			public CommandType Type;
			public IScreen Prefab;
			public object Data;
		}

		/// <summary>
		/// Made active by BlockClicks while a transition runs, and inactive again by AllowClicks.
		/// </summary>
		public GameObject ClickBlocker;
		/// <summary>
		/// Found or added in Start; HideScreenController and ShowScreenController only change its
		/// alpha.
		/// </summary>
		private CanvasGroup mainCanvasGroup;

		[Header("Layers")]
		public CanvasGroup BlackFader;
		public RectTransform HudLayer;
		public RectTransform ScreenLayer;
		public RectTransform TutorialScreenLayer;
		public RectTransform OverlayLayer;
		public RectTransform StoryLayer;
		public RectTransform InGameOverlayLayer;
		public RectTransform LoadingPopupLayer;
		public RectTransform ConnectionPopupLayer;

		[Header("Prefabs")]
		public LoadingPopup LoadingPopup;
		/// <summary>
		/// Instance created in Start only when both LoadingPopup and LoadingPopupLayer are
		/// assigned; the loading-screen methods use it without a check.
		/// </summary>
		private LoadingPopup loadingPopup;
		public InGameOverlaysController InGameOverlaysPrefab;
		public TopMenuHud TopMenuHudPrefab;
		private TopMenuHud topMenuHud;
		public BottomMenuHud BottomMenuHudPrefab;
		private BottomMenuHud bottomMenuHud;
		public IScreen DefaultScreen;
		public IScreen ExitGameOverlay;
		public UnstableConnectionPopup ConnectionPopupPrefab;
		private UnstableConnectionPopup connectionPopup;
		public ServerErrorPopup ServerErrorPrefab;
		private ServerErrorPopup serverErrorPopup;

		/// <summary>
		/// The live screen built from the top entry of screenStack. The stack keeps prefabs, config
		/// data and saved state, not live instances.
		/// </summary>
		private IScreen currentScreen;
		private List<ScreenStackEntry> screenStack;

		private IScreen currentOverlay;
		private List<ScreenStackEntry> overlayStack;

		/// <summary>
		/// Pushes replace the current story overlay instead of stacking on it. Traced through push
		/// and pop, storyOverlayStack never holds more than one entry.
		/// </summary>
		private IScreen currentStoryOverlay;
		private List<ScreenStackEntry> storyOverlayStack;

		/// <summary>
		/// Non-null only while BlackFader is fading. A new fade replaces both the easing and the
		/// callback, so the earlier callback never runs.
		/// </summary>
		private ValueEasing mainAlphaEasing;
		private Action mainAlphaEasingCallback;

		/// <summary>
		/// True from the moment a command is dequeued until its transition calls its continuation;
		/// commands issued meanwhile wait in queuedCommands.
		/// </summary>
		private bool isProcessing;
		private Queue<CommandBlob> queuedCommands = new Queue<CommandBlob>();

		/// <summary>
		/// Called on Escape only when no overlay is open, at most one screen is stacked and the
		/// Android exit branch does not apply.
		/// </summary>
		private List<Action> backButtonListeners = new List<Action>();

		public void AddBackButtonListener(Action _action)
		{
			backButtonListeners.Add(_action);
		}

		public void RemoveBackButtonListener(Action _action)
		{
			backButtonListeners.Remove(_action);
		}

		private void NotifyScreenChanged()
		{
			if (ScreenChanged != null) ScreenChanged();
		}


		/// <summary>
		/// Set in Awake and cleared in OnDestroy; back-button callbacks reach the queue through it.
		/// </summary>
		private static ScreenController instance;
		public static ScreenController Instance { get { return instance; } }

		void Awake()
		{
			instance = this;
		}

		void OnDestroy()
		{
			instance = null;
		}

		// Use this for initialization
		void Start()
		{
			// Start order matters: the stacks must exist before PushScreen runs at the end, and
			// clicks are allowed before the first push blocks them again.
			mainCanvasGroup = GetComponent<CanvasGroup>();
			if (!mainCanvasGroup) mainCanvasGroup = gameObject.AddComponent<CanvasGroup>();

			if(LoadingPopup != null && LoadingPopupLayer != null)
			{
				var g = (GameObject)GameObject.Instantiate(LoadingPopup.gameObject, Vector3.zero, Quaternion.identity);
				g.transform.SetParent(LoadingPopupLayer, false);
				loadingPopup = g.GetComponent<LoadingPopup>();
			}

			screenStack = new List<ScreenStackEntry>();
			overlayStack = new List<ScreenStackEntry>();
			storyOverlayStack = new List<ScreenStackEntry>();

			if (InGameOverlaysPrefab != null && InGameOverlayLayer != null)
			{
				var g = (GameObject)GameObject.Instantiate(InGameOverlaysPrefab.gameObject, Vector3.zero, Quaternion.identity);
				g.transform.SetParent(InGameOverlayLayer, false);
			}

			if (TopMenuHudPrefab)
			{
				var g = (GameObject)GameObject.Instantiate(TopMenuHudPrefab.gameObject, TopMenuHudPrefab.transform.position, TopMenuHudPrefab.transform.rotation);
				g.transform.SetParent(HudLayer, false);
				topMenuHud = g.GetComponent<TopMenuHud>();
			}

			if (BottomMenuHudPrefab)
			{
				var g = (GameObject)GameObject.Instantiate(BottomMenuHudPrefab.gameObject, BottomMenuHudPrefab.transform.position, BottomMenuHudPrefab.transform.rotation);
				g.transform.SetParent(HudLayer, false);
				bottomMenuHud = g.GetComponent<BottomMenuHud>();
			}

			// Invoke finds the method by its name string, so FadeInAll must keep that name; the
			// HUDs fade in 0.1 s after Start.
			Invoke("FadeInAll", 0.1f);

			AllowClicks();

			if (DefaultScreen)
			{
				PushScreen(DefaultScreen);
			}
		}

		public void ShowConnectionPopup()
		{
			// The connectionPopup check keeps at most one popup alive at a time.
			if(ConnectionPopupLayer != null && ConnectionPopupPrefab != null && connectionPopup == null)
			{
				var g = (GameObject)GameObject.Instantiate(ConnectionPopupPrefab.gameObject, Vector3.zero, Quaternion.identity);
				g.transform.SetParent(ConnectionPopupLayer, false);
				connectionPopup = g.GetComponent<UnstableConnectionPopup>();
			}
		}

		public void HideConnectionPopup()
		{
			// Destroy takes effect at the end of the frame. After that, Unity's equality makes
			// connectionPopup compare equal to null, so a later ShowConnectionPopup can build a
			// new one.
			if(connectionPopup != null)
			{
				GameObject.Destroy(connectionPopup.gameObject);
			}
		}

		/// <summary>
		/// Shares ConnectionPopupLayer with the connection popup. Only one error popup is created
		/// while the field still refers to a live object.
		/// </summary>
		public void ShowErrorPopup()
		{
			if(serverErrorPopup == null)
			{
				var g = (GameObject)GameObject.Instantiate(ServerErrorPrefab.gameObject, Vector3.zero, Quaternion.identity);
				g.transform.SetParent(ConnectionPopupLayer, false);
				serverErrorPopup = g.GetComponent<ServerErrorPopup>();
			}
		}

		/// <summary>
		/// Starts from the fader's current alpha, so a fade interrupted at 0.4 continues linearly
		/// from 0.4 to 1 over _duration seconds instead of jumping.
		/// </summary>
		public void FadeScreenToBlack(float _duration, Action _cb)
		{
			mainAlphaEasing = new ValueEasing(BlackFader.alpha, 1f, _duration, SplineEasing.Linear);
			mainAlphaEasingCallback = _cb;
		}

		public void FadeScreenToBlack(Action _cb)
		{
			FadeScreenToBlack(0.5f, _cb);
		}

		/// <summary>
		/// Always takes 0.5 s, starting from whatever alpha the fader has now.
		/// </summary>
		public void FadeScreenToTransparent(Action _cb = null)
		{
			mainAlphaEasing = new ValueEasing(BlackFader.alpha, 0f, 0.5f, SplineEasing.Linear);
			mainAlphaEasingCallback = _cb;
		}

		public void HideScreenController()
		{
			mainCanvasGroup.alpha = 0f;
		}

		public void ShowScreenController()
		{
			mainCanvasGroup.alpha = 1f;
		}

		public void BlockClicks()
		{
			if (ClickBlocker != null) ClickBlocker.SetActive(true);
		}

		public void AllowClicks()
		{
			if (ClickBlocker != null) ClickBlocker.SetActive(false);
		}

		private void FadeInAll()
		{
			FadeTop(true);
			FadeBottom(true);
		}

		public void FadeTop(bool _in)
		{
			if(topMenuHud)
			{
				if (_in) topMenuHud.FadeIn(); else topMenuHud.FadeOut();
			}
		}

		public void FadeBottom(bool _in)
		{
			if (bottomMenuHud)
			{
				if (_in) bottomMenuHud.FadeIn(); else bottomMenuHud.FadeOut();
			}
		}

		/// <summary>
		/// These six helpers call _cb at once, synchronously, when nothing is current, so the
		/// transition chains still reach their next step on an empty stack.
		/// </summary>
		private void FadeOutCurrentScreen(Action _cb)
		{
			if (currentScreen != null) currentScreen.FadeOut(_cb);
			else _cb();
		}

		private void FadeInCurrentScreen(Action _cb)
		{
			if (currentScreen != null) currentScreen.FadeIn(_cb);
			else _cb();
		}

		private void FadeOutCurrentOverlay(Action _cb)
		{
			if (currentOverlay != null) currentOverlay.FadeOut(_cb);
			else _cb();
		}

		private void FadeInCurrentOverlay(Action _cb)
		{
			if (currentOverlay != null) currentOverlay.FadeIn(_cb);
			else _cb();
		}

		private void FadeOutCurrentStoryOverlay(Action _cb)
		{
			if (currentStoryOverlay != null) currentStoryOverlay.FadeOut(_cb);
			else _cb();
		}

		private void FadeInCurrentStoryOverlay(Action _cb)
		{
			if (currentStoryOverlay != null) currentStoryOverlay.FadeIn(_cb);
			else _cb();
		}

		public void AddToTutorialScreenTransform(Transform _transform)
		{
			_transform.SetParent(TutorialScreenLayer, false);
		}

		/// <summary>
		/// Runs only one command at a time. Each branch's continuation clears isProcessing and
		/// calls processQueue again, which drains the queue in FIFO order. cblob is local, so a
		/// continuation that runs synchronously and dequeues the next command cannot change which
		/// later branch matches.
		/// </summary>
		private void processQueue()
		{
			if(!isProcessing && queuedCommands.Count > 0)
			{
				isProcessing = true;

				var cblob = queuedCommands.Dequeue();
				if(cblob.Type == CommandType.PushScreen)
				{
					PushScreen_int(cblob.Prefab, cblob.Data, () => {
						isProcessing = false;
						processQueue();
					});
				}
				if (cblob.Type == CommandType.PopScreen)
				{
					PopScreen_int(() => {
						isProcessing = false;
						processQueue();
					});
				}
				if (cblob.Type == CommandType.PushOverlay)
				{
					PushOverlay_int(cblob.Prefab, cblob.Data, () => {
						isProcessing = false;
						processQueue();
					});
				}
				if (cblob.Type == CommandType.PopOverlay)
				{
					PopOverlay_int(() => {
						isProcessing = false;
						processQueue();
					});
				}
				if (cblob.Type == CommandType.PushStoryOverlay)
				{
					PushStoryOverlay_int(cblob.Prefab, cblob.Data, () => {
						isProcessing = false;
						processQueue();
					});
				}
				if (cblob.Type == CommandType.PopStoryOverlay)
				{
					PopStoryOverlay_int(() => {
						isProcessing = false;
						processQueue();
					});
				}
			}
		}

		/// <summary>
		/// Enqueues the request and starts it at once if nothing is running; otherwise it runs
		/// after the earlier commands finish.
		/// </summary>
		public void PushStoryOverlay(IScreen _screenPrefab, object _data = null)
		{
			var cblob = new CommandBlob();
			cblob.Type = CommandType.PushStoryOverlay;
			cblob.Prefab = _screenPrefab;
			cblob.Data = _data;

			queuedCommands.Enqueue(cblob);
			processQueue();
		}

		public void PopStoryOverlay()
		{
			var cblob = new CommandBlob();
			cblob.Type = CommandType.PopStoryOverlay;
			cblob.Prefab = null;
			cblob.Data = null;

			queuedCommands.Enqueue(cblob);
			processQueue();
		}

		public void PushScreen(IScreen _screenPrefab, object _data = null)
		{
			var cblob = new CommandBlob();
			cblob.Type = CommandType.PushScreen;
			cblob.Prefab = _screenPrefab;
			cblob.Data = _data;

			queuedCommands.Enqueue(cblob);
			processQueue();
		}

		/// <summary>
		/// Public, but calling it directly skips the queue and isProcessing, so it can overlap a
		/// transition already running.
		/// </summary>
		public void PushScreen_int(IScreen _screenPrefab, object _data, Action _next)
		{
			BlockClicks();
			FadeOutCurrentScreen(() => 
			{
				if (currentScreen != null)
				{
					// The outgoing screen's state goes into its own entry, which is the top one,
					// before the object is destroyed. PopScreen_int later passes it to Deserialize
					// on a fresh instance.
					var serializedData = currentScreen.Serialize();
					screenStack[screenStack.Count-1].serializedData = serializedData;
					Destroy(currentScreen.gameObject);
					currentScreen = null;
				}

				// The tutorial is notified with the prefab before the instance exists.
				TutorialManager.Instance.OnScreen(_screenPrefab);

				var g = (GameObject)GameObject.Instantiate(_screenPrefab.gameObject, _screenPrefab.transform.position, _screenPrefab.transform.rotation);
				g.transform.SetParent(ScreenLayer, false);
				var s = g.GetComponent<IScreen>();
				// Init receives _data. The same object is stored as config so a later pop can
				// rebuild this screen with identical input.
				s.Init(_data);

				currentScreen = s;

				var e = new ScreenStackEntry();
				e.screen = _screenPrefab;
				e.serializedData = null;
				// Escape on this screen goes back through the queue, not straight to
				// PopScreen_int.
				e.backButtonCallback = ()=> { Instance.PopScreen(); };
				e.config = _data;

				screenStack.Add(e);

				// Show runs before the fade-in. Clicks stay blocked until the fade-in calls back.
				currentScreen.Show();
				FadeInCurrentScreen(() => { 
					AllowClicks();
					NotifyScreenChanged();
					_next();
				});
			});
		}

		/// <summary>
		/// Replaces the Escape behaviour of the top overlay entry only. It needs at least one
		/// overlay, and the change stays with that entry if other overlays are pushed above it.
		/// </summary>
		public void OverwriteOverlayBackButtonCallback(Action _callback)
		{
			overlayStack[overlayStack.Count-1].backButtonCallback = _callback;
		}



		public void PopScreen()
		{
			var cblob = new CommandBlob();
			cblob.Type = CommandType.PopScreen;
			cblob.Prefab = null;
			cblob.Data = null;

			queuedCommands.Enqueue(cblob);
			processQueue();
		}

		/// <summary>
		/// With a single screen on Android and an exit overlay set, the pop becomes a push of
		/// ExitGameOverlay. _next is handed on so the queue resumes after the overlay appears.
		/// </summary>
		public void PopScreen_int(Action _next)
		{
			BlockClicks();
			if (screenStack.Count == 1 && ExitGameOverlay != null && Application.platform == RuntimePlatform.Android)
			{
				PushOverlay_int(ExitGameOverlay, null, _next);
			}
			else
			{
				FadeOutCurrentScreen(() =>
				{
					if (currentScreen != null)
					{
						Destroy(currentScreen.gameObject);
						currentScreen = null;
					}

					// Example: with stack [A, B], B's entry is removed, and A is rebuilt from its
					// prefab with A's config and the state saved when B was pushed.
					if (screenStack.Count > 0) screenStack.RemoveAt(screenStack.Count - 1);

					if (screenStack.Count > 0)
					{
						var s = screenStack[screenStack.Count - 1].screen;

						TutorialManager.Instance.OnScreen(s);

						var g = (GameObject)GameObject.Instantiate(s.gameObject, s.transform.position, s.transform.rotation);
						g.transform.SetParent(ScreenLayer, false);
						var screen = g.GetComponent<IScreen>();
						// Init must come before Deserialize so the restored state is applied on
						// top of the initial setup.
						screen.Init(screenStack[screenStack.Count - 1].config);
						screen.Deserialize(screenStack[screenStack.Count-1].serializedData);

						currentScreen = screen;

						screen.Show();
					}

					// An empty stack brings the HUDs back. FadeInCurrentScreen then calls back at
					// once because currentScreen is null.
					if (screenStack.Count == 0) FadeInAll();

					FadeInCurrentScreen(() =>
					{
						AllowClicks();

						if (screenStack.Count == 0 && DefaultScreen != null)
						{
							// When the last screen was popped, DefaultScreen is pushed and _next
							// goes with it, so the queue waits for that push. NotifyScreenChanged
							// is then raised by the push.
							PushScreen_int(DefaultScreen, null, _next);
						}
						else
						{
							NotifyScreenChanged();
							_next();
						}
					});
				});
			}

		}

		/// <summary>
		/// Both commands are queued, so the pop's transition fully ends before the push starts.
		/// </summary>
		public void PopAndPushOverlay(IScreen _screenPrefab, object _data = null)
		{
			PopOverlay();
			PushOverlay(_screenPrefab, _data);
		}

		public void PushOverlay(IScreen _screenPrefab, object _data = null)
		{
			var cblob = new CommandBlob();
			cblob.Type = CommandType.PushOverlay;
			cblob.Prefab = _screenPrefab;
			cblob.Data = _data;

			queuedCommands.Enqueue(cblob);
			processQueue();
		}

		/// <summary>
		/// Works like PushScreen_int on OverlayLayer, except the tutorial manager is not notified.
		/// </summary>
		public void PushOverlay_int(IScreen _screenPrefab, object _data, Action _next)
		{
			BlockClicks();
			FadeOutCurrentOverlay(() =>
			{
				if (currentOverlay != null)
				{
					var serializedData = currentOverlay.Serialize();
					overlayStack[overlayStack.Count-1].serializedData = serializedData;
					Destroy(currentOverlay.gameObject);
					currentOverlay = null;
				}

				var g = (GameObject)GameObject.Instantiate(_screenPrefab.gameObject, _screenPrefab.transform.position, _screenPrefab.transform.rotation);
				g.transform.SetParent(OverlayLayer, false);
				var s = g.GetComponent<IScreen>();
				s.Init(_data);

				currentOverlay = s;

				var e = new ScreenStackEntry();
				e.screen = _screenPrefab;
				e.serializedData = null;
				e.backButtonCallback = () => { Instance.PopOverlay(); };

				e.config = _data;
				overlayStack.Add(e);

				currentOverlay.Show();
				FadeInCurrentOverlay(() => { 
					AllowClicks();
					NotifyScreenChanged();
					_next();
				});
			});
		}

		public void PopOverlay()
		{
			var cblob = new CommandBlob();
			cblob.Type = CommandType.PopOverlay;
			cblob.Prefab = null;
			cblob.Data = null;

			queuedCommands.Enqueue(cblob);
			processQueue();
		}

		public void PopOverlay_int(Action _next)
		{
			BlockClicks();
			// The entry is removed before the fade-out. The fade and destroy use currentOverlay,
			// not the stack, so this order does not affect them.
			if (overlayStack.Count > 0) overlayStack.RemoveAt(overlayStack.Count - 1);
			FadeOutCurrentOverlay(() =>
			{
				if(currentOverlay != null)
				{
					Destroy(currentOverlay.gameObject);
					currentOverlay = null;
				}

				if (overlayStack.Count > 0)
				{
					var s = overlayStack[overlayStack.Count-1].screen;

					var g = (GameObject)GameObject.Instantiate(s.gameObject, s.transform.position, s.transform.rotation);
					g.transform.SetParent(OverlayLayer, false);
					var screen = g.GetComponent<IScreen>();
					screen.Init(overlayStack[overlayStack.Count - 1].config);
					screen.Deserialize(overlayStack[overlayStack.Count-1].serializedData);

					currentOverlay = screen;

					screen.Show();


				}

				FadeInCurrentOverlay(() =>
				{
					AllowClicks();
					NotifyScreenChanged();
					_next();
				});
			});
		}

		public void PushStoryOverlay_int(IScreen _screenPrefab, object _data, Action _next)
		{
			BlockClicks();
			FadeOutCurrentStoryOverlay(() =>
			{
				// The old story overlay is saved into its entry, destroyed, and its entry removed,
				// so the new entry takes its place rather than stacking on it.
				if (currentStoryOverlay != null)
				{
					var serializedData = currentStoryOverlay.Serialize();
					storyOverlayStack[storyOverlayStack.Count-1].serializedData = serializedData;
					Destroy(currentStoryOverlay.gameObject);
					currentStoryOverlay = null;

					if (storyOverlayStack.Count > 0) storyOverlayStack.RemoveAt(storyOverlayStack.Count - 1);
				}

				var g = (GameObject)GameObject.Instantiate(_screenPrefab.gameObject, _screenPrefab.transform.position, _screenPrefab.transform.rotation);
				g.transform.SetParent(StoryLayer, false);
				var s = g.GetComponent<IScreen>();
				s.Init(_data);

				currentStoryOverlay = s;

				var e = new ScreenStackEntry();
				e.screen = _screenPrefab;
				e.serializedData = null;
				e.backButtonCallback = () => { Instance.PopStoryOverlay(); };

				e.config = _data;
				storyOverlayStack.Add(e);

				currentStoryOverlay.Show();
				FadeInCurrentStoryOverlay(() => { 
					AllowClicks();
					NotifyScreenChanged();
					_next();
				});
			});
		}

		/// <summary>
		/// Removes the only story entry there can be, so after the fade-out the rebuild branch
		/// finds the stack empty and no story overlay is shown.
		/// </summary>
		public void PopStoryOverlay_int(Action _next)
		{
			BlockClicks();
			if (storyOverlayStack.Count > 0) storyOverlayStack.RemoveAt(storyOverlayStack.Count - 1);
			FadeOutCurrentStoryOverlay(() =>
			{
				if(currentStoryOverlay != null)
				{
					Destroy(currentStoryOverlay.gameObject);
					currentStoryOverlay = null;
				}

				if (storyOverlayStack.Count > 0)
				{
					var s = storyOverlayStack[storyOverlayStack.Count-1].screen;

					var g = (GameObject)GameObject.Instantiate(s.gameObject, s.transform.position, s.transform.rotation);
					g.transform.SetParent(StoryLayer, false);
					var screen = g.GetComponent<IScreen>();
					screen.Init(storyOverlayStack[storyOverlayStack.Count - 1].config);
					screen.Deserialize(storyOverlayStack[storyOverlayStack.Count-1].serializedData);

					currentStoryOverlay = screen;

					screen.Show();
				}

				FadeInCurrentStoryOverlay(() =>
				{
					AllowClicks();
					NotifyScreenChanged();
					_next();
				});
			});
		}

		/// <summary>
		/// True only with more than one screen stacked. Overlays and story overlays are not
		/// counted.
		/// </summary>
		public bool BackPossible
		{
			get { return screenStack.Count > 1; }
		}

		/// <summary>
		/// Always queues a screen pop, even with an overlay open. Escape in Update handles the top
		/// overlay first instead.
		/// </summary>
		public void DoBackButton()
		{
			PopScreen();
		}

		public void ShowLoadingScreen()
		{
			ShowLoadingScreen("Please Wait", string.Empty);
		}

		/// <summary>
		/// Reset runs before FadeIn so a popup reused after HideLoadingScreen starts over with the
		/// new texts.
		/// </summary>
		public void ShowLoadingScreen(string _header, string _text)
		{
			loadingPopup.SetText(_header, _text);
			loadingPopup.Reset();
			loadingPopup.FadeIn();
		}

		public void HideLoadingScreen()
		{
			loadingPopup.FadeOut();
		}

		// Update is called once per frame
		void Update()
		{
			// Escape priority is: the top overlay's callback, then the top screen's callback when
			// more than one screen is stacked, then the Android exit overlay, then the listeners.
			// Story overlays are never consulted.
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				if (overlayStack.Count > 0)
				{
					var e = overlayStack[overlayStack.Count - 1];
					e.backButtonCallback();
				}
				else if (screenStack.Count > 1)
				{
					var e = screenStack[screenStack.Count-1];
					e.backButtonCallback();
				}
				else if (screenStack.Count == 1 && ExitGameOverlay != null && Application.platform == RuntimePlatform.Android)
				{
					PushOverlay(ExitGameOverlay);
				}
				else
				{
					// Listeners run in the order they were added.
					for(int i=0; i<backButtonListeners.Count; i++)
					{
						backButtonListeners[i]();
					}
				}
			}

			// Each frame advances the easing by deltaTime and copies its value to the fader.
			if(mainAlphaEasing!=null)
			{
				mainAlphaEasing.Increase(Time.deltaTime);
				BlackFader.alpha = mainAlphaEasing.Current;
				if(mainAlphaEasing.EndReached)
				{
					// The easing and the callback are cleared before the callback runs, so a
					// callback that starts a new fade is not wiped out by this cleanup.
					mainAlphaEasing = null;
					var ccb = mainAlphaEasingCallback;
					mainAlphaEasingCallback = null;
					if (ccb != null) ccb();
				}
			}
		}
	}
}
