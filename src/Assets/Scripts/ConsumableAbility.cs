/*
 * Base for abilities that are used up from the inventory through an on-screen button; subclasses
 * supply activation and timing. Configure sets the ship and ability config and SetButton wires the
 * click, and both must happen before Update runs. Each frame, Update enables the button only when
 * items remain and the ability is idle, and it shows the count. A click activates the ability only
 * when clicks are not being ignored, the ability is not already active and
 * InventoryManager.UseAbilityItem returns true; the game is then resumed.
 */
using UnityEngine;

namespace aldetor
{
	public abstract class ConsumableAbility : MonoBehaviour
	{
		private aldetor.ui.CountableAbilityButton button;
		private EnergyGenerator energyGenerator;
		private TouchController touchController;
		private ConsumableAbilityConfig ability;
        private ShipConfig ship;
        private bool ignoreButtons = false;

        public abstract void Activate();
		public abstract void Deactivate();
		public abstract bool IsActive();
		public abstract float GetTimeLeft();
		public abstract float GetDuration();
		public abstract AbilityType GetAbilityType();

		void Awake()
		{
			touchController = GameObject.FindObjectOfType<TouchController>();
		}

		public void SetButton(aldetor.ui.CountableAbilityButton _button)
		{
			button = _button;
			button.Clicked += onButtonClicked;
		}

        public void DisableButton()
        {
            ignoreButtons = true;
            button.ShowName();
        }

        public void EnableButton()
        {
            ignoreButtons = false;
            button.HideName();
        }

		void onButtonClicked()
		{
            if (ignoreButtons == false)
            {
                if (IsActive() == false && InventoryManager.Instance.UseAbilityItem(ship, ability))
                {
                    Activate();
                    touchController.ResumeGame();
                }
            }
		}

		public void Update()
		{
			int count = InventoryManager.Instance.GetAbilityCount(ability.id);
			button.SetActive(count > 0 && !IsActive());
			button.SetCount(count);
		}

        public void Configure(ShipConfig _ship, ConsumableAbilityConfig _ability)
        {
            ship = _ship;
            ability = _ability;
        }
	}
}
