// The tutorial popup of every mission scene.
using UnityEngine;
using UnityEngine.UI;
using aldetor;

namespace Example
{
	public static class Tutorial
	{
		/// <summary>The TutorialPopup on its own canvas (a typed text beside a portrait on either side, and the marker it puts on an object),
		/// inactive to be activated after the TouchController it looks up.</summary>
		internal static GameObject Popup()
		{
			var canvas = Scenes.Go<Canvas>("TutorialCanvas", null);
			var popup = canvas.gameObject.AddComponent<TutorialPopup>();
			popup.Popup = Scenes.Go("Popup", canvas.transform);
			var p = popup.Popup.transform;
			popup.TutorialImageLeft = Scenes.Go<Image>("PortraitLeft", p);
			popup.TextFieldLeft = Scenes.Typing("PopupLeft", p);
			popup.TutorialImageRight = Scenes.Go<Image>("PortraitRight", p);
			popup.TextFieldRight = Scenes.Typing("PopupRight", p);
			popup.Popup.SetActive(false);
			popup.Selector = Scenes.Go<TutorialSelector>("Marker", canvas.transform);
			Scenes.Go<Text>("MarkerText", popup.Selector.transform).text = "target";
			popup.Selector.gameObject.SetActive(false);
			return canvas.gameObject;
		}
	}
}
