/*
 * Keeps in-memory debug toggles for screenshot mode and unlocking all missions; neither is
 * persisted.
 */
using UnityEngine;

namespace aldetor
{
	public class CheatSettingsManager
	{
		private static CheatSettingsManager instance;
		private bool screenshotMode = false;
		private bool allMissionsUnlocked = false;

		public CheatSettingsManager(){
		}

		public static CheatSettingsManager Instance
		{
			get{
				if(instance == null){
					instance = new CheatSettingsManager();
				}
				return instance;
			}
		}

		public bool ScreenshotMode{
			get{return screenshotMode;}
		}
		public void SetScreenshotMode(bool _val){
			screenshotMode = _val;
		}

		public bool AllMissionsUnlocked{
			// The unlock flag only counts while the client build permits cheats, so setting it on
			// a live build has no effect.
			get{ return allMissionsUnlocked && ClientInfoManager.Instance.CheatsAllowed;}
		}

		public void SetAllMissionsUnlocked(bool _val){
			allMissionsUnlocked = _val;
		}

	}
}
