/*
 * Bottom menu bar that wires four buttons so each pushes its assigned screen onto ScreenController
 * with no config, and plays fade clips on an Animation component it adds itself. A visible flag
 * keeps repeated FadeIn or FadeOut calls from replaying the same clip. Start subscribes to
 * ship-selection and inventory events on the manager singletons and OnDestroy removes those
 * handlers. An inventory change is routed through the ship-selection handler with the currently
 * selected ship.
 */
using UnityEngine;
using UnityEngine.UI;

using aldetor.util;


namespace aldetor
{

	public class BottomMenuHud : MonoBehaviour
	{
		[Header("Buttons")]
		public Button ShopButton;
		public Button InventoryButton;
		public Button MissionsButton;
		public Button LevelButton;

		[Header("Screens")]
		public IScreen MissionScreen;
		public IScreen InventoryScreen;
		public IScreen ShopScreen;
		public IScreen LevelScreen;

		[Header("Animations")]
		public AnimationClip FadeInClip;
		public AnimationClip FadeOutClip;
		private Animation animationComp;
		private bool visible;

		private void Awake()
		{
			// The Animation is created here and both clips are registered under their own names,
			// which Play looks up later; both clip fields must be assigned, since their names are
			// read here.
			animationComp = gameObject.AddComponent<Animation>();
			animationComp.AddClip(FadeInClip, FadeInClip.name);
			animationComp.AddClip(FadeOutClip, FadeOutClip.name);
		}

		void Start()
		{
			ShopButton.onClick.AddListener(onShopButtonClicked);
			InventoryButton.onClick.AddListener(onInventoryButtonClicked);
			MissionsButton.onClick.AddListener(onMissionsButtonClicked);
			LevelButton.onClick.AddListener(onLevelButtonClicked);

			// These handlers are removed in OnDestroy; otherwise the managers would keep calling
			// into a destroyed component.
			PlayerShipManager.Instance.SelectedShipChanged += onSelectedShipChanged;
			InventoryManager.Instance.InventoryChanged += onInventoryChanged;
		}

		private void onLevelButtonClicked()
		{
			// A screen left unassigned makes its button do nothing; the same check guards all four
			// buttons.
			if (LevelScreen != null)
			{
				ScreenController.Instance.PushScreen(LevelScreen, null);
			}
		}

		private void OnDestroy()
		{
			PlayerShipManager.Instance.SelectedShipChanged -= onSelectedShipChanged;
			InventoryManager.Instance.InventoryChanged -= onInventoryChanged;
		}

		private void onInventoryChanged()
		{
			// Reuses the ship handler with the current selection, so an inventory change and a
			// ship change refresh the same way.
			onSelectedShipChanged(PlayerShipManager.Instance.SelectedShip);
		}

		private void onSelectedShipChanged(ShipConfig _shipConfig)
		{

		}

		public void FadeIn()
		{
			if (!visible)
			{
				// The flag flips as soon as the clip starts, so a FadeOut called during a fade-in
				// plays at once.
				animationComp.Play(FadeInClip.name);
				visible = true;
			}
		}

		public void FadeOut()
		{
			if (visible)
			{
				animationComp.Play(FadeOutClip.name);
				visible = false;
			}
		}

		private void onMissionsButtonClicked()
		{
			if (MissionScreen != null)
			{
				ScreenController.Instance.PushScreen(MissionScreen, null);
			}
		}

		private void onInventoryButtonClicked()
		{
			if (InventoryScreen != null)
			{
				ScreenController.Instance.PushScreen(InventoryScreen, null);
			}
		}

		private void onShopButtonClicked()
		{
			if (ShopScreen != null)
			{
				ScreenController.Instance.PushScreen(ShopScreen, null);
			}
		}
	}

}
