using UnityEngine;

namespace aldetor
{
	/// <summary>
	/// The player ship's energy store: regenerates per second up to its maximum and pays for abilities.
	/// </summary>
	public class EnergyGenerator
	{
		private float energy;
		private float maxEnergy;
		private float regeneration;

		public float Energy
		{
			get { return energy; }
		}

		public float MaxEnergy
		{
			get { return maxEnergy; }
		}

		/// <summary>New capacity and regeneration per second; the generator starts full.</summary>
		public void Reset(float _maxEnergy, float _regeneration)
		{
			maxEnergy = _maxEnergy;
			regeneration = _regeneration;
			energy = _maxEnergy;
		}

		public void Update(float _deltaTime)
		{
			AddEnergy(regeneration * _deltaTime);
		}

		public void AddEnergy(float _amount)
		{
			energy = Mathf.Min(maxEnergy, energy + _amount);
		}

		/// <summary>Takes _amount if that much is stored; false (and nothing taken) otherwise.</summary>
		public bool UseEnergy(float _amount)
		{
			if (energy < _amount)
			{
				return false;
			}
			energy -= _amount;
			return true;
		}
	}
}
