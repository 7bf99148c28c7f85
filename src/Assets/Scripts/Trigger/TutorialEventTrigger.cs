/*
 * Runs a tutorial step once a collider enters this trigger. From then on, each frame it searches
 * the enemies EnemyManager reports as selectable inside the ViewPortMin–ViewPortMax area for one
 * whose ID equals TriggerObject's. When it finds one, it hands it to the popup's SelectObject if
 * ShowMarker is set, pauses through the TouchController if PauseGame is set, and hooks the next
 * touch if Modal is set.
 */
using UnityEngine;

namespace aldetor
{
    public class TutorialEventTrigger : BaseTrigger
    {
        public bool ShowPopup = false;
        public string Text;
        public bool PauseGame;

        public bool Modal = false;
        private TutorialPopup popup;
        private bool triggered = false;
        private TouchController touchController;
        public bool ShowMarker = true;
        public UniqueId TriggerObject;
        public Vector2 ViewPortMin;
        public Vector2 ViewPortMax;

        void OnEnable()
        {
            // Both are looked up once per enable; Update and ClosePopup use them without a null
            // check.
            popup = Object.FindObjectOfType<TutorialPopup>();
            touchController = Object.FindObjectOfType<TouchController>();
        }

        void ClosePopup()
        {
            // Only removes itself, so later touches no longer call it.
            touchController.OnNextTouch -= ClosePopup;
        }


        void Update()
        {
            if (triggered)
            {
                GameObject[] selectableEnemies = EnemyManager.Instance.GetSelectableEnemies(ViewPortMin, ViewPortMax);

                for(int i = 0; i < selectableEnemies.Length; ++i)
                {
                    UniqueId enemy = selectableEnemies[i].GetComponent<UniqueId>();

                    if (enemy.ID.Equals(TriggerObject.ID))
                    {
                        if (ShowMarker)
                        {
                            popup.SelectObject(enemy.gameObject);
                        }

                        if (PauseGame)
                        {
                            touchController.PauseGameTutorial();
                        }

                        if (Modal)
                        {
                            touchController.OnNextTouch += ClosePopup;
                        }

                        // Switching the object off stops Update, so the match is handled once.
                        gameObject.SetActive(false);
                        break;
                    }
                }
            }
        }

        void OnTriggerEnter(Collider _collider)
        {
            if (!triggered)
            {
                triggered = true;
            }
        }
    }
}
