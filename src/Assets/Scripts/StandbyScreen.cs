/*
 * Starts loading the scene named LoadingScene in the background as soon as this component starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace aldetor {
	public class StandbyScreen : MonoBehaviour {
	
		void Start() {
			SceneManager.LoadSceneAsync("LoadingScene");
		}
	}
}
