// The scenes and prefabs Unity would load: builders registered in Engine.Scenes, prefabs kept under one inactive root.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using aldetor;
using aldetor.ui;

namespace Example
{
	public static class Scenes
	{
		/// <summary>
		/// The transform of the inactive "Prefabs" root. It stays null until Register runs, and
		/// every builder that calls Go with prefabs as the parent depends on it.
		/// </summary>
		internal static Transform prefabs;
		/// <summary>
		/// These four fields are filled by BuildPrefabs and read by Controller and LoadingScene, so
		/// BuildPrefabs must run before any scene builder calls Controller.
		/// </summary>
		static StartupScreen startupScreen;
		static LoadingPopup loadingPopup;
		static UnstableConnectionPopup connectionPopup;
		static ServerErrorPopup serverErrorPopup;

		/// <summary>
		/// The prefab root and the shared prefabs are created first. Only then are the scene
		/// builders registered and the other classes' Register methods called, since they parent
		/// their prefabs to this root.
		/// </summary>
		public static void Register()
		{
			var root = new GameObject("Prefabs");
			// Children of an inactive root are inactive in the hierarchy, so the prefab components
			// stay dormant even though Go leaves each child active itself.
			root.SetActive(false);
			// DontDestroyOnLoad keeps the prefab root alive across scene loads.
			Object.DontDestroyOnLoad(root);
			prefabs = root.transform;
			BuildPrefabs();

			Engine.Scenes["LoadingScene"] = LoadingScene;
			// Three scene names are mapped to the same Standby builder through chained assignment.
			Engine.Scenes["StandbyScene"] = Engine.Scenes["ErrorScreen"] = Engine.Scenes["RefreshScreen"] = Standby;
			Hangar.Register();
			Mission.Register();
			Tutorial.Register();
			MainMenuScene.Register();
		}

		/// <summary>A UI GameObject (with a RectTransform) under _parent, or an inactive root when _parent is null (set active once wired).</summary>
		internal static GameObject Go(string _name, Transform _parent)
		{
			var g = new GameObject(_name);
			// Passing false for worldPositionStays keeps the new object's local position, rotation
			// and scale unchanged under the parent.
			if (_parent != null) g.transform.SetParent(_parent, false);
			else g.SetActive(false);
			// Adding a RectTransform replaces the plain Transform, so g.transform returns the
			// RectTransform from then on.
			g.AddComponent<RectTransform>();
			return g;
		}

		/// <summary>
		/// Each call makes a new GameObject, so two calls with the same name produce two separate
		/// objects.
		/// </summary>
		internal static T Go<T>(string _name, Transform _parent) where T : Component => Go(_name, _parent).AddComponent<T>();

		internal static TextIteratorBehaviour Typing(string _name, Transform _parent)
		{
			var t = Go<Text>(_name, _parent).gameObject.AddComponent<TextIteratorBehaviour>();
			// Sets the text iterator's Speed to 0.02.
			t.Speed = 0.02f;
			return t;
		}

		/// <summary>
		/// An overlay under prefabs whose only wired child is a Button named _button.
		/// </summary>
		internal static SimpleOverlay Simple(string _name, string _button)
		{
			var o = Go<SimpleOverlay>(_name, prefabs);
			o.Button = Go<Button>(_button, o.transform);
			return o;
		}

		static void BuildPrefabs()
		{
			// The server button is built first because the selection overlay keeps its GameObject,
			// not the Button component, as ServerSelectionButton.
			var button = Go<Button>("ServerButton", prefabs);
			Go<Text>("Label", button.transform);

			var selection = Go<ServerSelectionOverlay>("ServerSelectionOverlay", prefabs);
			selection.ButtonGroup = Go("ButtonGroup", selection.transform).transform;
			selection.ServerSelectionButton = button.gameObject;
			selection.DeleteButton = Go<Button>("DeleteButton", selection.transform);
			selection.ServerNotSupportedOverlay = Simple("ServerNotSupportedOverlay", "OKButton");

			var auth = Go<ClientAuthenticationErrorOverlay>("ClientAuthenticationErrorOverlay", prefabs);
			auth.UserIdLabel = Go<Text>("UserIdLabel", auth.transform).gameObject.AddComponent<LocalizedText>();
			auth.UserIdLabel.Text = "User ##1##";
			auth.RetryButton = Go<Button>("RetryButton", auth.transform);
			auth.NewUserButton = Go<Button>("NewUserButton", auth.transform);

			// The selection and authentication overlays must exist before this point, because the
			// startup screen stores references to both.
			startupScreen = Go<StartupScreen>("StartupScreen", prefabs);
			var s = startupScreen.transform;
			startupScreen.spinner = Go<Spinner>("Spinner", s);
			startupScreen.spinner.UI = startupScreen.spinner.gameObject.AddComponent<CanvasGroup>();
			startupScreen.text = Typing("Text", s);
			startupScreen.PlayButton = Go<Button>("PlayButton", s);
			startupScreen.ServerSelection = selection;
			startupScreen.ClientNotSupportedOverlay = Simple("ClientNotSupportedOverlay", "UpdateButton");
			startupScreen.ClientAuthenticationOverlay = auth;
			startupScreen.TutorialLevel = Configs.Tutorial;
			startupScreen.LoadingTexts = new[] { "Connecting to the fleet" };

			loadingPopup = Go<LoadingPopup>("LoadingPopup", prefabs);
			loadingPopup.BackgroundImage = Go<Image>("Background", loadingPopup.transform);
			loadingPopup.MessageBox = Go<CanvasGroup>("MessageBox", loadingPopup.BackgroundImage.transform);
			loadingPopup.Header = Go<Text>("Header", loadingPopup.MessageBox.transform);
			loadingPopup.Text = Go<Text>("Text", loadingPopup.MessageBox.transform);
			// The chained assignment sets both ease times to 0.2 seconds.
			loadingPopup.EaseInTime = loadingPopup.EaseOutItme = 0.2f;

			connectionPopup = Go<UnstableConnectionPopup>("UnstableConnectionPopup", prefabs);
			connectionPopup.TextLabel = Typing("Text", connectionPopup.transform);
			connectionPopup.UnknownText = new[] { "Connection unstable..." };
			connectionPopup.InternetDownText = new[] { "No internet connection." };
			connectionPopup.GameDownText = new[] { "The game server does not answer." };
			connectionPopup.waitTime = 2f;

			serverErrorPopup = Go<ServerErrorPopup>("ServerErrorPopup", prefabs);
			serverErrorPopup.RestartButton = Go<Button>("RestartButton", serverErrorPopup.transform);
		}

		/// <summary>An inactive Canvas with a ScreenController: every layer, the global popups and _default as its DefaultScreen.</summary>
		internal static ScreenController Controller(IScreen _default)
		{
			var canvas = Go<Canvas>("Canvas", null);
			var sc = canvas.gameObject.AddComponent<ScreenController>();
			var t = canvas.transform;
			sc.HudLayer = Go<RectTransform>("HudLayer", t);
			sc.ScreenLayer = Go<RectTransform>("ScreenLayer", t);
			sc.TutorialScreenLayer = Go<RectTransform>("TutorialScreenLayer", t);
			sc.OverlayLayer = Go<RectTransform>("OverlayLayer", t);
			sc.StoryLayer = Go<RectTransform>("StoryLayer", t);
			sc.InGameOverlayLayer = Go<RectTransform>("InGameOverlayLayer", t);
			sc.LoadingPopupLayer = Go<RectTransform>("LoadingPopupLayer", t);
			sc.ConnectionPopupLayer = Go<RectTransform>("ConnectionPopupLayer", t);
			sc.BlackFader = Go<CanvasGroup>("BlackFader", t);
			// The fader starts fully transparent.
			sc.BlackFader.alpha = 0f;
			sc.ClickBlocker = Go<ClickBlocker>("ClickBlocker", t).gameObject;
			// These fields point at the objects built in BuildPrefabs, so they are null if
			// BuildPrefabs has not run.
			sc.LoadingPopup = loadingPopup;
			sc.ConnectionPopupPrefab = connectionPopup;
			sc.ServerErrorPrefab = serverErrorPopup;
			sc.DefaultScreen = _default;
			return sc;
		}

		/// <summary>
		/// The event system, canvas and loading canvas are all built inactive and wired first.
		/// Activating them at the end means each component's Awake and OnEnable run with its fields
		/// already filled.
		/// </summary>
		static void LoadingScene()
		{
			var events = Go<EventSystem>("EventSystem", null);
			var canvas = Controller(startupScreen);
			var lc = Loading();

			events.gameObject.SetActive(true);
			canvas.gameObject.SetActive(true);
			lc.gameObject.SetActive(true);
		}

		/// <summary>An inactive LoadingCanvas (it keeps itself across scenes): the fade and info panels, spinner and Continue button.</summary>
		internal static LoadingCanvas Loading()
		{
			var lc = Go<LoadingCanvas>("LoadingCanvas", null);
			var l = lc.transform;
			lc.FadePanel = Go<CanvasGroup>("FadePanel", l);
			lc.InfoFadePanel = Go<CanvasGroup>("InfoFadePanel", l);
			// Only one info panel is made, directly under the info fade panel.
			lc.InfoPanels = new[] { Go("InfoPanel", lc.InfoFadePanel.transform) };
			lc.spinner = Go<Spinner>("Spinner", l);
			lc.spinner.UI = lc.spinner.gameObject.AddComponent<CanvasGroup>();
			lc.ContinueButton = Go<Button>("ContinueButton", lc.InfoFadePanel.transform);
			// The continue button gets a CanvasGroup, but it is not stored in any field.
			lc.ContinueButton.gameObject.AddComponent<CanvasGroup>();
			return lc;
		}

		static void Standby()
		{
			// The standby screen is created and activated in one step, with none of its fields
			// wired.
			Go<StandbyScreen>("StandbyScreen", null).gameObject.SetActive(true);
		}
	}
}
