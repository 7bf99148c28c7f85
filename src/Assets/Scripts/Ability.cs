/*
 * Base for player abilities that are paid for with energy through a UI button. Configure must
 * supply the energy source and cost, and SetButton must attach the button, before Update runs,
 * because Update uses both every frame. Awake finds the touch controller. A click spends the cost,
 * and only if the spend succeeds does it activate the ability and resume the game.
 */
using UnityEngine;
using aldetor.ui;

namespace aldetor
{
    public abstract class Ability : MonoBehaviour
    {
        private AbilityButton button;
        private int energyCost;

        private EnergyGenerator energyGenerator;

        private TouchController touchController;

        private void Awake()
        {
            touchController = FindObjectOfType<TouchController>();
        }

        public void SetButton(AbilityButton _button)
        {
            button = _button;
            button.Clicked += onButtonClicked;
        }

        private void onButtonClicked()
        {
            if (energyGenerator.UseEnergy(energyCost))
            {
                Activate();
                touchController.ResumeGame();
            }
        }

        public int EnergyCost
        {
            get { return energyCost; }
        }

        public void Update()
        {
            // The button stays usable only while enough energy is stored and the ability isn't
            // already running, so a second purchase can't start mid-effect.
            button.SetActive(energyGenerator.Energy >= energyCost && !IsActive());
        }

        public void Configure(AbilityConfig _config, EnergyGenerator _energyGenerator)
        {
            energyGenerator = _energyGenerator;
            energyCost = _config.EnergyCost;
        }

        public abstract void Activate();
        public abstract void Deactivate();
        public abstract bool IsActive();
        public abstract float GetTimeLeft();
        public abstract float GetDuration();
        public abstract AbilityType GetAbilityType();
    }
}
