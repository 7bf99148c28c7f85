/*
 * Reloads the game into the ErrorScreen scene when the assigned restart button is clicked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace aldetor.ui {
	public class ServerErrorPopup : MonoBehaviour {

		public Button RestartButton;


		void Start() {
			RestartButton.onClick.AddListener(() => { SceneManager.LoadScene("ErrorScreen"); });
		}


	}
}
