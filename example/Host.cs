// The host's part that Unity does: sets up configs, scenes and the first scene; the commands a user (or a test) gives between frames.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
	public static class Host
	{
		/// <summary>The fixed frame step in seconds.</summary>
		public const float Step = 1f / 30f;

		/// <summary>Resets the engine, registers config assets (game server on 127.0.0.1:_port, a Live build if _live) and scenes, and loads the first
		/// scene (built on the next Engine.Step): "LoadingScene", or the legacy "MainMenu" if _mainMenu.</summary>
		public static void Setup(int _port, bool _live, bool _mainMenu = false)
		{
			Engine.Reset();
			Configs.Register(_port, _live);
			Scenes.Register();
			SceneManager.LoadScene(_mainMenu ? "MainMenu" : "LoadingScene");
		}

		/// <summary>Invokes the active, interactable Button on the active GameObject named _name ("PARENT/NAME": the one with a parent, or
		/// a parent's parent..., of that name, where several share a name); false if there is none.</summary>
		public static bool Click(string _name)
		{
			int slash = _name.LastIndexOf('/');
			string parent = slash < 0 ? null : _name.Substring(0, slash), name = _name.Substring(slash + 1);
			foreach (var b in Object.FindObjectsOfType<Button>())
				if (b.name == name && (parent == null || Under(b.transform, parent)) && b.isActiveAndEnabled && b.IsInteractable())
				{
					b.onClick.Invoke();
					return true;
				}
			return false;
		}

		static bool Under(Transform _t, string _parent) => _t.parent != null && (_t.parent.name == _parent || Under(_t.parent, _parent));

		/// <summary>Sets the active, interactable Slider (value), Toggle (on unless 0) or Dropdown (index) named _name, as a drag or a pick
		/// would; false if there is none.</summary>
		public static bool Set(string _name, float _value)
		{
			foreach (var s in Object.FindObjectsOfType<Selectable>())
				if (s.name == _name && s.isActiveAndEnabled && s.IsInteractable())
				{
					if (s is Slider slider) slider.value = _value;
					else if (s is Toggle toggle) toggle.isOn = _value != 0;
					else if (s is Dropdown dropdown) dropdown.value = (int)_value;
					else continue;
					return true;
				}
			return false;
		}

		/// <summary>Puts a finger on the screen at (_x, _y) pixels, or moves it there.</summary>
		public static void Touch(float _x, float _y) => Input.SetTouch(new Vector2(_x, _y));

		public static void Release() => Input.ReleaseTouch();

		/// <summary>Puts a finger on the active GameObject named _from, moves it to the one named _to over ten frames and lifts it (the EventSystem
		/// turns this into drag events); false if either is missing.</summary>
		public static bool Drag(string _from, string _to)
		{
			Transform from = null, to = null;
			foreach (var t in Object.FindObjectsOfType<Transform>())
			{
				if (from == null && t.name == _from) from = t;
				if (to == null && t.name == _to) to = t;
			}
			if (from == null || to == null) return false;
			for (int i = 0; i <= 10; i++)
			{
				Input.SetTouch(Vector3.Lerp(from.position, to.position, i / 10f));
				Engine.Step(Step);
			}
			Input.ReleaseTouch();
			Engine.Step(Step);
			return true;
		}

		/// <summary>The texts of active Text components ("Name: text"), the active Buttons ("[Name]") and the values of active Sliders,
		/// Toggles and Dropdowns ("Name = value"), in hierarchy order.</summary>
		public static List<string> Show()
		{
			var lines = new List<string>();
			foreach (var t in Object.FindObjectsOfType<Transform>())
				if (t.parent == null) Show(t, lines);
			return lines;
		}

		static void Show(Transform _t, List<string> _lines)
		{
			if (!_t.gameObject.activeInHierarchy) return;
			var b = _t.GetComponent<Button>();
			if (b != null && b.isActiveAndEnabled) _lines.Add("[" + b.name + "]");
			var text = _t.GetComponent<Text>();
			if (text != null && text.isActiveAndEnabled && !string.IsNullOrEmpty(text.text)) _lines.Add(text.name + ": " + text.text);
			var s = _t.GetComponent<Selectable>();
			if (s is Slider slider && s.isActiveAndEnabled) _lines.Add(s.name + " = " + slider.value.ToString(CultureInfo.InvariantCulture));
			if (s is Toggle toggle && s.isActiveAndEnabled) _lines.Add(s.name + " = " + (toggle.isOn ? "on" : "off"));
			if (s is Dropdown dropdown && s.isActiveAndEnabled) _lines.Add(s.name + " = " + dropdown.value);
			for (int i = 0; i < _t.childCount; i++) Show(_t.GetChild(i), _lines);
		}
	}
}
