/*
 * Prints the bound EnergyGenerator's energy as "current / max" every frame; the label is left
 * untouched until Bind is called.
 */
using UnityEngine;
using UnityEngine.UI;


namespace aldetor
{
	public class EnergyUI : MonoBehaviour
	{
		public Text EnergyLabel;

		private EnergyGenerator energyGenerator;

		public void Bind(EnergyGenerator _energyGenerator)
		{
			energyGenerator = _energyGenerator;
		}

		void Update()
		{
			if (energyGenerator != null)
			{
				EnergyLabel.text = energyGenerator.Energy + " / " + energyGenerator.MaxEnergy;
			}
		}
	}
}
