/*
 * Polls the hangar every frame and, the first time Ship's tech level equals TechLevel, closes the
 * TutorialOverlay on the same object, at most once.
 */
using UnityEngine;
using aldetor.ui;

namespace aldetor
{
	public class TechLevelCloseOverlayTrigger : MonoBehaviour
	{
		private TutorialOverlay overlay;
		public ShipConfig Ship;
		public int TechLevel;

		private bool triggered;

		// Use this for initialization
		void Start ()
		{
			overlay = GetComponent<TutorialOverlay> ();
		}

		// Update is called once per frame
		void Update ()
		{
			// Exact equality, so a level already past TechLevel never triggers.
			if (!triggered && HangarManager.Instance.GetTechLevel (Ship.id) == TechLevel) {
				triggered = true;

				if (overlay) {
					overlay.CloseFromExternal ();
				}
			}
		}
	}
}
