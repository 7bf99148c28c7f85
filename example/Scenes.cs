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
		static Transform prefabs;
		static StartupScreen startupScreen;
		static LoadingPopup loadingPopup;
		static UnstableConnectionPopup connectionPopup;
		static ServerErrorPopup serverErrorPopup;

		public static void Register()
		{
			var root = new GameObject("Prefabs");
			root.SetActive(false);
			Object.DontDestroyOnLoad(root);
			prefabs = root.transform;
			BuildPrefabs();

			Engine.Scenes["LoadingScene"] = LoadingScene;
			Engine.Scenes["StandbyScene"] = Engine.Scenes["ErrorScreen"] = Engine.Scenes["RefreshScreen"] = Standby;
		}

		/// <summary>A UI GameObject (with a RectTransform) under _parent, or an inactive root when _parent is null (set active once wired).</summary>
		static GameObject Go(string _name, Transform _parent, bool _ui = true)
		{
			var g = new GameObject(_name);
			if (_parent != null) g.transform.SetParent(_parent, false);
			else g.SetActive(false);
			if (_ui) g.AddComponent<RectTransform>();
			return g;
		}

		static T Go<T>(string _name, Transform _parent, bool _ui = true) where T : Component => Go(_name, _parent, _ui).AddComponent<T>();

		static Text Label(string _name, Transform _parent, string _text)
		{
			var t = Go<Text>(_name, _parent);
			t.text = _text;
			return t;
		}

		static Button Btn(string _name, Transform _parent, string _label)
		{
			var b = Go<Button>(_name, _parent);
			Label("Label", b.transform, _label);
			return b;
		}

		static TextIteratorBehaviour Typing(string _name, Transform _parent)
		{
			var t = Go<Text>(_name, _parent).gameObject.AddComponent<TextIteratorBehaviour>();
			t.Speed = 0.02f;
			return t;
		}

		static SimpleOverlay Simple(string _name, string _text, string _button, string _label)
		{
			var o = Go<SimpleOverlay>(_name, prefabs);
			Label("Text", o.transform, _text);
			o.Button = Btn(_button, o.transform, _label);
			return o;
		}

		static void BuildPrefabs()
		{
			var button = Btn("ServerButton", prefabs, "");

			var selection = Go<ServerSelectionOverlay>("ServerSelectionOverlay", prefabs);
			Label("Header", selection.transform, "Select a server");
			selection.ButtonGroup = Go("ButtonGroup", selection.transform).transform;
			selection.ServerSelectionButton = button.gameObject;
			selection.DeleteButton = Btn("DeleteButton", selection.transform, "Delete local data");
			selection.ServerNotSupportedOverlay = Simple("ServerNotSupportedOverlay", "The server is too old for this client.", "OKButton", "OK");

			var auth = Go<ClientAuthenticationErrorOverlay>("ClientAuthenticationErrorOverlay", prefabs);
			Label("Header", auth.transform, "Authentication failed");
			auth.UserIdLabel = Go<Text>("UserIdLabel", auth.transform).gameObject.AddComponent<LocalizedText>();
			auth.UserIdLabel.Text = "User ##1##";
			auth.RetryButton = Btn("RetryButton", auth.transform, "Retry");
			auth.NewUserButton = Btn("NewUserButton", auth.transform, "New user");

			startupScreen = Go<StartupScreen>("StartupScreen", prefabs);
			var s = startupScreen.transform;
			startupScreen.spinner = Go<Spinner>("Spinner", s);
			startupScreen.spinner.UI = startupScreen.spinner.gameObject.AddComponent<CanvasGroup>();
			startupScreen.text = Typing("Text", s);
			startupScreen.PlayButton = Btn("PlayButton", s, "Play");
			startupScreen.ServerSelection = selection;
			startupScreen.ClientNotSupportedOverlay = Simple("ClientNotSupportedOverlay", "This version is too old. Please update the game.", "UpdateButton", "Update");
			startupScreen.ClientAuthenticationOverlay = auth;
			startupScreen.TutorialLevel = Configs.Tutorial;
			startupScreen.LoadingTexts = new[] { "Connecting to the fleet", "Loading hangar", "Fuelling ships" };

			loadingPopup = Go<LoadingPopup>("LoadingPopup", prefabs);
			loadingPopup.BackgroundImage = Go<Image>("Background", loadingPopup.transform);
			loadingPopup.MessageBox = Go<CanvasGroup>("MessageBox", loadingPopup.BackgroundImage.transform);
			loadingPopup.Header = Label("Header", loadingPopup.MessageBox.transform, "");
			loadingPopup.Text = Label("Text", loadingPopup.MessageBox.transform, "");
			loadingPopup.EaseInTime = loadingPopup.EaseOutItme = 0.2f;

			connectionPopup = Go<UnstableConnectionPopup>("UnstableConnectionPopup", prefabs);
			connectionPopup.TextLabel = Typing("Text", connectionPopup.transform);
			connectionPopup.UnknownText = new[] { "Connection unstable..." };
			connectionPopup.InternetDownText = new[] { "No internet connection." };
			connectionPopup.GameDownText = new[] { "The game server does not answer." };
			connectionPopup.waitTime = 2f;

			serverErrorPopup = Go<ServerErrorPopup>("ServerErrorPopup", prefabs);
			Label("Text", serverErrorPopup.transform, "A server error occurred.");
			serverErrorPopup.RestartButton = Btn("RestartButton", serverErrorPopup.transform, "Restart");
		}

		static void LoadingScene()
		{
			var cam = Go<Camera>("Main Camera", null, false);
			cam.gameObject.tag = "MainCamera";
			var events = Go<EventSystem>("EventSystem", null, false);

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
			sc.ClickBlocker = Go<ClickBlocker>("ClickBlocker", t).gameObject;
			sc.LoadingPopup = loadingPopup;
			sc.ConnectionPopupPrefab = connectionPopup;
			sc.ServerErrorPrefab = serverErrorPopup;
			sc.DefaultScreen = startupScreen;

			var lc = Go<LoadingCanvas>("LoadingCanvas", null);
			var l = lc.transform;
			lc.FadePanel = Go<CanvasGroup>("FadePanel", l);
			lc.InfoFadePanel = Go<CanvasGroup>("InfoFadePanel", l);
			lc.InfoPanels = new[] {
				Label("Hint1", lc.InfoFadePanel.transform, "Tip: collect stars to earn credits.").gameObject,
				Label("Hint2", lc.InfoFadePanel.transform, "Tip: upgrade your ship in the hangar.").gameObject };
			lc.spinner = Go<Spinner>("Spinner", l);
			lc.spinner.UI = lc.spinner.gameObject.AddComponent<CanvasGroup>();
			lc.ContinueButton = Btn("ContinueButton", l, "Continue");
			lc.ContinueButton.gameObject.AddComponent<CanvasGroup>();

			foreach (var g in new[] { cam.gameObject, events.gameObject, canvas.gameObject, lc.gameObject }) g.SetActive(true);
		}

		static void Standby()
		{
			Go<StandbyScreen>("StandbyScreen", null, false).gameObject.SetActive(true);
		}
	}
}
