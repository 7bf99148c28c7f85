/*
 * Fires the BurstProjectileWeapon components handed over by GameUtil.OnAllComponents for one
 * burst, then switches each weapon off once it reports that burst done.
 */
namespace aldetor
{
	public class ConsumableWeaponAbility : ConsumableAbility
	{
		public override void Activate()
		{
			GameUtil.OnAllComponents<BurstProjectileWeapon>(gameObject, true, (_wpn) =>
			{
				_wpn.BurstCompleted += onBurstCompleted;
				_wpn.ActivateWeapon();
			});
		}

		private void onBurstCompleted(BurstProjectileWeapon _weapon)
		{
			_weapon.DeactivateWeapon();
			// Unsubscribing here means a later Activate adds exactly one handler again, instead of
			// stacking a second call on the same weapon.
			_weapon.BurstCompleted -= onBurstCompleted;
		}

		public override void Deactivate()
		{

		}

		public override bool IsActive()
		{
			return false;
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
			return AbilityType.Missile;
		}
	}
}
