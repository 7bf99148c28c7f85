/*
 * Stores player settings and per-server login data in Unity PlayerPrefs through a singleton that
 * is created on first use. Credential keys join a prefix and the current serverId, so SetServerId
 * must run before credentials are stored, read or reset; otherwise the keys get no server suffix.
 * Boolean settings are saved as the ints 0 and 1, and each reader picks its own default when the
 * key is missing. Every write is followed by PlayerPrefs.Save, so each change is flushed right
 * away.
 */
using UnityEngine;

namespace aldetor
{
	public class LocalDataManager
	{

		private static LocalDataManager instance = null;
		/// <summary>
		/// Suffix for the credential keys. It stays null until SetServerId is called, and that null
		/// is what IsServerSelected checks.
		/// </summary>
		private string serverId;
			
		public LocalDataManager ()
		{
			
		}

		public static LocalDataManager Instance 
		{
			get
			{
				if (instance == null) 
				{
					instance = new LocalDataManager ();
				}
				return instance;
			}
		}

		public bool IsServerSelected
		{
			get { return serverId != null; }
		}
			
		public void SetServerId (string _serverId)
		{
			serverId = _serverId;
		}

		/// <summary>
		/// Writes both values under the current server's keys. For example, serverId "eu1" gives
		/// the keys "user_eu1" and "pass_eu1".
		/// </summary>
		public void StoreUserCredentials (string _user, string _password)
		{
			PlayerPrefs.SetString ("user_" + serverId, _user);
			PlayerPrefs.SetString ("pass_" + serverId, _password);
			PlayerPrefs.Save ();
		}

		public string GetUserId ()
		{
			return PlayerPrefs.GetString ("user_" + serverId);
		}

		public string GetPassword ()
		{
			return PlayerPrefs.GetString ("pass_" + serverId);
		}

		public void ResetUserCredentials ()
		{
			PlayerPrefs.DeleteKey ("user_" + serverId);
			PlayerPrefs.DeleteKey ("pass_" + serverId);
			PlayerPrefs.Save ();
		}

		/// <summary>
		/// Only the user key is checked, so a stored password on its own does not count as having
		/// credentials.
		/// </summary>
		public bool HasUserCredentials ()
		{
			return PlayerPrefs.HasKey ("user_" + serverId);
		}

		/// <summary>
		/// Clears every PlayerPrefs key, not just the ones written here, so volumes, flags and help
		/// counters also go back to their defaults.
		/// </summary>
		public void DeleteAllData()
		{
			PlayerPrefs.DeleteAll ();
			PlayerPrefs.Save ();
		}

		public void StoreGooglePlayAutoLogin(bool _val)
		{
			int val = 0;
			if (_val) {
				val = 1;
			}
			PlayerPrefs.SetInt ("GOOGLE_PLAY_AUTO_LOGIN", val);
			PlayerPrefs.Save ();
		}

		/// <summary>
		/// A missing key reads as false, and only a stored 1 counts as enabled.
		/// </summary>
		public bool GetGooglePlayAutoLogin()
		{
			if (PlayerPrefs.HasKey ("GOOGLE_PLAY_AUTO_LOGIN")) {
				int val = PlayerPrefs.GetInt ("GOOGLE_PLAY_AUTO_LOGIN");
				if (val == 1) {
					return true;
				}
				return false;
			} else {
				return false;
			}
		}

		public void StoreUseCloudSave(bool _val)
		{
			int val = 0;
			if (_val) {
				val = 1;
			}
			PlayerPrefs.SetInt ("USE_CLOUD_SAVE", val);
			PlayerPrefs.Save ();
		}

		/// <summary>
		/// Unlike the auto-login flag, a missing key here defaults to true.
		/// </summary>
		public bool GetUseCloudSave()
		{
			if (PlayerPrefs.HasKey ("USE_CLOUD_SAVE")) {
				int val = PlayerPrefs.GetInt ("USE_CLOUD_SAVE");
				if (val == 1) {
					return true;
				}
				return false;
			} else {
				return true;
			}
		}

		/// <summary>
		/// Each help screen is tracked under "INFO_SCREEN_IDX" plus its index, and a missing key
		/// counts as 0.
		/// </summary>
		public int GetHelpInfoShownCount(int _idx)
		{
			if (PlayerPrefs.HasKey ("INFO_SCREEN_IDX" + _idx)) {
				return PlayerPrefs.GetInt ("INFO_SCREEN_IDX" + _idx);
			}
			return 0;
		}

		/// <summary>
		/// Turns the counts for indices 0 to _count-1 into 0/1 flags: the most-shown screens get 1
		/// and all others get 0. For example, counts 3, 1, 3 become 1, 0, 1. Indices with no key
		/// stay absent, and if every stored count is 0 the maximum is 0, so all stored entries
		/// become 1.
		/// </summary>
		public void NormalizeHelpInfoShownCount(int _count)
		{
			int max_showns = 0;
			for (int i = 0; i < _count; i++) 
			{
				int shown = GetHelpInfoShownCount (i);
				if (shown > max_showns) {
					max_showns = shown;
				}
			}

			// This pass needs the maximum found by the first loop, so the two loops cannot be
			// merged.
			for (int i = 0; i < _count; i++) {
				if (PlayerPrefs.HasKey ("INFO_SCREEN_IDX" + i)) {
					int val = PlayerPrefs.GetInt ("INFO_SCREEN_IDX" + i);
					if (val >= max_showns) {
						PlayerPrefs.SetInt ("INFO_SCREEN_IDX" + i, 1);
					} else {
						PlayerPrefs.SetInt ("INFO_SCREEN_IDX" + i, 0);
					}
				}
			}

			PlayerPrefs.Save ();
		}

		public void IncHelpInfoShownCount(int _idx)
		{
			int val = GetHelpInfoShownCount(_idx);
			PlayerPrefs.SetInt ("INFO_SCREEN_IDX" + _idx, (val + 1));
			PlayerPrefs.Save ();
		}

		/// <summary>
		/// The stored int is compared with 0.5, so any value of 1 or more means true. With no key
		/// the mode defaults to on.
		/// </summary>
		public bool UseFreeControlMode()
		{
			if (PlayerPrefs.HasKey ("USE_FREE_CONTROL")) {
				int val = PlayerPrefs.GetInt ("USE_FREE_CONTROL");
				return val > 0.5f;
			}
			return true;
		}

		public void SetFreeControlMode(bool _val)
		{
			if (_val) {
				PlayerPrefs.SetInt ("USE_FREE_CONTROL", 1);
			} else {
				PlayerPrefs.SetInt ("USE_FREE_CONTROL", 0);
			}
			PlayerPrefs.Save ();
		}

		/// <summary>
		/// Follows the same scheme: enabled by default until explicitly set to 0.
		/// </summary>
		public bool AreNotificationsAllowed()
		{
			if (PlayerPrefs.HasKey ("ALLOW_NOTIFICATIONS")) {
				int val = PlayerPrefs.GetInt ("ALLOW_NOTIFICATIONS");
				return val > 0.5f;
			}
			return true;
		}

		public void SetNotificationsAllowed(bool _val)
		{
			if (_val) {
				PlayerPrefs.SetInt ("ALLOW_NOTIFICATIONS", 1);
			} else {
				PlayerPrefs.SetInt ("ALLOW_NOTIFICATIONS", 0);
			}
			PlayerPrefs.Save ();
		}


		/// <summary>
		/// The value is stored without clamping. GetMusicVolume clamps it on read, so a stored 1.4
		/// reads back as 1.
		/// </summary>
		public void SetMusicVolume(float _val)
		{
			PlayerPrefs.SetFloat ("MUSIC_VOLUME", _val);
			PlayerPrefs.Save ();
		}

		public float GetMusicVolume()
		{
			if (PlayerPrefs.HasKey ("MUSIC_VOLUME")) {
				return Mathf.Clamp01 (PlayerPrefs.GetFloat ("MUSIC_VOLUME"));
			}
			return 1f;
		}

		public void SetSFXVolume(float _val)
		{
			PlayerPrefs.SetFloat ("SFX_VOLUME", _val);
			PlayerPrefs.Save ();
		}

		/// <summary>
		/// Falls back to full volume when it was never set.
		/// </summary>
		public float GetSFXVolume()
		{
			if (PlayerPrefs.HasKey ("SFX_VOLUME")) {
				return Mathf.Clamp01 (PlayerPrefs.GetFloat ("SFX_VOLUME"));
			}
			return 1f;
		}
	}
}
