/*
 * On first entry, ends the level: touches are ignored and game speed is changed via the
 * TimeManager. The player warps out after 2 seconds. After 4 seconds the game pauses and the
 * level-finished screen opens with LevelName as the next level.
 */
using UnityEngine;

namespace aldetor{
	[ExecuteInEditMode]
	public class LevelTrigger : BaseTrigger {

		public string LevelName;
		private bool triggered = false;
		public LevelTrigger ()
		{

		}

		void OnTriggerEnter(Collider collider){
			if (triggered) {
				return;
			}
			triggered = true;
			//Stop the game, start the warpout animation
			//Show the Warp Out animation and than switch to next level.
			TouchController tc = Object.FindObjectOfType<TouchController>();
			tc.IgnoreTouches();
			TimeManager timeManager = Object.FindObjectOfType<TimeManager>();
			timeManager.SetTimeScale(TimeManager.GameSpeed,.3f);
			Invoke("WarpOut",2.0f);
			Invoke("UnloadLevel",4.0f);
		}

		void WarpOut(){
			LevelManager.Instance.Player.WarpOut();
		}

		void UnloadLevel(){
			TimeManager timeManager = Object.FindObjectOfType<TimeManager>();
			timeManager.SetTimeScale(TimeManager.PauseSpeed);
			LevelFinishedController controller = Object.FindObjectOfType<LevelFinishedController>();
			controller.SetNextLevel(LevelName);
			controller.Activate();
		}
	}
}
