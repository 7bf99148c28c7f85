/*
 * Runs the main menu as three screens in sequence, ship then weapon then mission, keeping one
 * active at a time through their selection events. When a mission is chosen, the weapon, weapon
 * level and mission level are stored in GameStateManager. It then fades to the info loading screen
 * over 0.5 seconds and loads the mission scene from the fade callback.
 */
using UnityEngine;
using aldetor;
using UnityEngine.SceneManagement;

namespace aldetor
{
	public class MainMenu : MonoBehaviour 
	{
		public ShipSelectionScreen ShipSelection;
		public WeaponSelectionScreen WeaponSelection;
		public MissionSelectionScreen MissionSelection;

	    void Start () 
	    {
			ShipSelection.gameObject.SetActive(true);
			WeaponSelection.gameObject.SetActive(false);
            MissionSelection.gameObject.SetActive(false);
			ShipSelection.ShipSelected+= onShipSelected;
			WeaponSelection.WeaponSelectd += onWeaponSelected;
            MissionSelection.MissionSelected += onMissionSelectd;
	    }

		private void onShipSelected(ShipSelectionScreen _screen)
		{
			ShipSelection.gameObject.SetActive(false);
			WeaponSelection.gameObject.SetActive(true);
		}

		private void onWeaponSelected(WeaponSelectionScreen _screen)
		{
			WeaponSelection.gameObject.SetActive(false);
            MissionSelection.gameObject.SetActive(true);
		}

		private void onMissionSelectd(MissionSelectionScreen _screen)
		{
            MissionSelection.gameObject.SetActive(false);
            Debug.Log("Weapon: " + WeaponSelection.Weapon + " " + WeaponSelection.Level);
            Debug.Log("Mission: " + MissionSelection.Mission + " "+ MissionSelection.Level);
            GameStateManager.Instance.Set("PlayerWeapon", WeaponSelection.Weapon);
            GameStateManager.Instance.Set("PlayerWeaponLevel",WeaponSelection.Level);
            GameStateManager.Instance.Set("PlayerMissionLevel",MissionSelection.Level);
            // The scene is loaded only after the fade reaches opaque, so the load happens behind
            // the loading screen.
            LoadingCanvas.Instance.FadeToInfo(0.5f, () => SceneManager.LoadScene(MissionSelection.Mission));
		}

	    public void LoadLevel()
	    {
	        
	    }
	}
}
