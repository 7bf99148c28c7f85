using UnityEngine;

namespace aldetor
{
	/// <summary>
	/// The time shift consumable: slows the game time (enemies and their projectiles) by its time factor for its duration, while the
	/// ship keeps its pace (TimeShiftAbilityBalancing at the ship's time shift level); the HUD shows the time left.
	/// </summary>
	public class TimeShiftAbility : ConsumableAbility
	{
		private float duration;
		private float timeLeft;
		private TimeManager timeManager;
		private HudController hud;

		public override void Activate()
		{
			aldetor.balancing.TimeShiftAbilityBalancing shift = LevelManager.Instance.Player.GetBalancing().GetBalancing<aldetor.balancing.TimeShiftAbilityBalancing>();
			duration = timeLeft = shift.GetDuration();

			timeManager = FindObjectOfType<TimeManager>();
			timeManager.SetGeneralTimeFactor(shift.GetTimeFactor(), 0.3f);
			hud = FindObjectOfType<HudController>();
			hud.SwitchTimeShiftMode(true);
			hud.TimeShiftStats.SetVisibility(true);
		}

		void Update()
		{
			base.Update();

			if (timeLeft > 0)
			{
				timeLeft -= Time.deltaTime * TimeManager.UnconstrainedTimeScale;
				hud.TimeShiftStats.SetValue(Mathf.Max(0, timeLeft) / duration);
				if (timeLeft <= 0)
				{
					Deactivate();
				}
			}
		}

		public override void Deactivate()
		{
			timeLeft = 0;
			timeManager.ResetGeneralTimeFactor(0.3f);
			hud.SwitchTimeShiftMode(false);
			hud.TimeShiftStats.SetVisibility(false);
		}

		public override bool IsActive()
		{
			return timeLeft > 0;
		}

		public override float GetTimeLeft()
		{
			return timeLeft;
		}

		public override float GetDuration()
		{
			return duration;
		}

		public override AbilityType GetAbilityType()
		{
			return AbilityType.TimeShift;
		}
	}
}
