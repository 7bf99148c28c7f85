/*
 * Shows a tutorial step the first time anything enters the trigger. It acts at once, or with
 * WaitForTrigger it polls each frame for a selectable enemy in the viewport search box whose id
 * matches TriggerObject, optionally marking it. Acting can show a popup, close it on the next
 * touch, or pause the game. In story mode it also ignores touches and disables the player's
 * weapons.
 */
using UnityEngine;

namespace aldetor
{
    public class TutorialTrigger : BaseTrigger
    {
        public bool ShowPopup;
        public string Text;
        public Sprite TutorialSprite;
        public TutorialPopupPosition PopupPosition;
        public bool PauseGame = false;
        public bool StoryMode = false;
        public bool WaitForTrigger = false;
        public UniqueId TriggerObject;
        public Vector2 SearchViewportMin;
        public Vector2 SearchViewportMax;
        public bool ShowMarker = false;
        public bool Modal = false;
        private TutorialPopup popup;
        private bool triggered = false;
        private TouchController touchController;
        private bool waitForObject = false;

        void OnEnable()
        {
            // The first popup and touch controller in the scene are looked up on each enable.
            // Later steps dereference both without checking.
            popup = Object.FindObjectOfType<TutorialPopup>();
            touchController = Object.FindObjectOfType<TouchController>();
        }
        

        void Update()
        {
            if (waitForObject)
            {
                GameObject[] selectableEnemies = EnemyManager.Instance.GetSelectableEnemies(SearchViewportMin, SearchViewportMax);
                for (int i = 0; i < selectableEnemies.Length; ++i)
                {
                    UniqueId enemy = selectableEnemies[i].GetComponent<UniqueId>();
                    if (enemy.ID.Equals(TriggerObject.ID))
                    {
                        if (ShowMarker)
                        {
                            processPopupData(enemy.gameObject);
                        }
                        else
                        {
                            processPopupData();
                        }
                        waitForObject = false;
                        // Only the first matching enemy is used, and polling stops after it.
                        break;
                    }
                }
            }
        }

        void ClosePopup()
        {
            // Unsubscribes itself so exactly one touch closes a modal popup.
            touchController.OnNextTouch -= ClosePopup;
            popup.HidePopup();
        }
        void processPopupData(GameObject _selectedObj = null)
        {
            // The story-mode effects below run even when ShowPopup is off.
            if(ShowPopup){
                popup.ShowPopup(TutorialSprite, Text, PopupPosition);
                if (_selectedObj != null)
                {
                    popup.SelectObject(_selectedObj);
                }
				if(Modal){
					touchController.OnNextTouch += ClosePopup;
				}
                if (PauseGame)
                {
                    touchController.PauseGameTutorial();
                }
            }

            if (StoryMode)
            {
                touchController.IgnoreTouches();
                LevelManager.Instance.Player.DeactivateWeapons();
            }
        }

        void OnTriggerEnter(Collider _collider)
        {
            if (!triggered)
            {
                triggered = true;                
                if (!WaitForTrigger)
                {
                    processPopupData();
                }
                else
                {
                    waitForObject = true;
                }
            }
        }
    }
}
