/*
 * End-of-level panel. Activate shows it, and its two buttons show a loading panel and
 * asynchronously load either the "Hangar" scene or the scene name last passed to SetNextLevel.
 */
using UnityEngine;
using UnityEngine.UI;
using aldetor;
using UnityEngine.SceneManagement;

namespace aldetor
{
    public class LevelFinishedController : MonoBehaviour
    {
        public CanvasGroup UI;
        public GameObject LoadingPanel;
        public Button NextLevelButton;
		public Button HangerButton;
        private string nextLevelName;

        // Use this for initialization
        void Start()
        {
            NextLevelButton.onClick.AddListener(OnNextButtonClicked);
            HangerButton.onClick.AddListener(OnHangarButtonClicked);
        }

        public void SetNextLevel(string _levelName)
        {
            nextLevelName = _levelName;
        }

        private void OnHangarButtonClicked()
        {
            LoadingPanel.SetActive(true);
            SceneManager.LoadSceneAsync("Hangar");
        }

        private void OnNextButtonClicked()
        {
            LoadingPanel.SetActive(true);
            SceneManager.LoadSceneAsync(nextLevelName);
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void Activate()
        {
            UI.gameObject.SetActive(true);
        }
    }
}
