/*
 * On activation, adds a heal amount taken from the player's balancing to the player's Destructible
 * shield.
 */
using UnityEngine;

namespace aldetor
{
	public class HealAbility : ConsumableAbility
	{
		private float HealValue;


		public override void Activate()
		{
			PlayerShip player = LevelManager.Instance.Player;
			// Read afresh on every activation, so a balancing change applies to the next heal.
			HealValue = player.GetBalancing().GetBalancing<aldetor.balancing.HealAbilityBalancing>().GetHeal();
			Destructible destructible = player.GetComponent<Destructible>();
			if (destructible)
			{
				destructible.AddShield(HealValue);
			}
		}

		void Update()
		{
			base.Update();
		}

		public override void Deactivate()
		{

		}

		public override bool IsActive()
		{
			// Reports true whenever the player's ShieldPercent has reached 1, regardless of
			// whether Activate ran.
			return LevelManager.Instance.Player.ShieldPercent >= 1;
		}

		public override float GetTimeLeft()
		{
			return 0;
		}

		public override float GetDuration()
		{
			return 0;
		}

		public override AbilityType GetAbilityType()
		{
			return AbilityType.Heal;
		}

	}

}
