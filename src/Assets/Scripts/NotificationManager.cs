/*
 * Schedules and cancels local notifications through a Java helper class, and acts only on Android;
 * on every other platform each call does nothing. ScheduleLocalNotifications first checks the
 * player's notification setting. It then asks HangarManager how many seconds the pending upgrades
 * need and schedules one reminder for that delay.
 */
using UnityEngine;

namespace aldetor
{
	public class NotificationManager
	{
		private static NotificationManager instance;

		public NotificationManager () {}

		public static NotificationManager Instance
		{
			get
			{
				if (instance == null) 
				{
					instance = new NotificationManager ();
				}
				return instance;
			}
		}

		public void ScheduleLocalNotifications()
		{
			// The setting counts as allowed when it was never stored.
			if (LocalDataManager.Instance.AreNotificationsAllowed ()) {
				// Schedule Upgrade Notification
				int waitFor = HangarManager.Instance.GetTimeForPendingUpgrades ();
				if (waitFor > 15) {		// Only if we will wait for more than 15 seconds.
					this.ScheduleNotification (waitFor, "Upgrades completed", "Continue your fight against the evil forces...");
				}
			}
		}

		public void CancelAllNotifications()
		{
			if (Application.platform == RuntimePlatform.Android) {
				this.CancelAllNotifications_Android ();
			}
		}

		private void CancelAllNotifications_Android()
		{
			AndroidJavaClass notificationHelper = new AndroidJavaClass ("com.altavo.hyperforce.notifications.NotificationHelper");
			notificationHelper.CallStatic ("CancelAllNotifications");
		}

		public void ScheduleNotification(int _seconds, string _title, string _text)
		{
			if (Application.platform == RuntimePlatform.Android) {
				this.scheduleNotification_Android (_seconds, _title, _text);
			}
		}

		/// <summary>
		/// Passes the delay in seconds, the title and the text straight to the helper's static
		/// ScheduleNotification method.
		/// </summary>
		private void scheduleNotification_Android(int _seconds, string _title, string _text)
		{
			AndroidJavaClass notificationHelper = new AndroidJavaClass ("com.altavo.hyperforce.notifications.NotificationHelper");
			notificationHelper.CallStatic ("ScheduleNotification", _seconds, _title, _text);
		}

	}

}
