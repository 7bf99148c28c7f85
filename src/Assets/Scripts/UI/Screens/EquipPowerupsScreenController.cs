/*
 * Runs the screen where powerups are dragged or auto-assigned into slots before a mission starts.
 * Both drops and auto-equip go through DroppedPowerupOnSlot. That method keeps each ability in at
 * most one slot, stores each tracked slot's choice in GameStateManager under POWERUP_SLOT_ keys,
 * and initialises the slot's display. The start button loads the scene named by the NEXT_MISSION
 * state value once the loading screen has faded.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using aldetor;

namespace aldetor {
	public class EquipPowerupsScreenController : IScreen {

		public List<PowerupGroupEntry> PowerupDropSlots;

		public InventoryControll InventoryControllPrefab;

		public Transform InventoryTransform;

		private InventoryControll inventoryControll;

		public Button StartButton;

		public Button AutoEquipButton;

		/// <summary>
		/// Holds the ability id for each slot index, or null for an empty slot. Its fixed length of
		/// 4 bounds which slots are tracked and stored.
		/// </summary>
		private string[] currentSlotConfiguration = new string[4];

		private void Start() {
			for (int i=0; i<PowerupDropSlots.Count; ++i) {
				// Copies the loop index so that each listener captures its own slot rather than
				// the final value of i.
				int idx = i;
				PowerupDropSlots[i].GetComponent<Button>().onClick.AddListener(() => {
					ShowDescriptionForSlot(idx);
				});

				//Event on dropping
				PowerupDropSlots[i].ItemDropped += OnItemDropped;
			}

			StartButton.onClick.AddListener(onStartButtonClicked);
			AutoEquipButton.onClick.AddListener(OnAutoEquipClicked);

			//create the inventory controll
			GameObject ctrlObj = (GameObject)GameObject.Instantiate(InventoryControllPrefab.gameObject, Vector3.zero, Quaternion.identity);
			ctrlObj.transform.SetParent(InventoryTransform, false);

			inventoryControll = ctrlObj.GetComponent<InventoryControll>();
			inventoryControll.AllowDrag();
		}

		private void OnAutoEquipClicked() {
			List<string> autoEquip = AutoEquip.Calculate();
			if (autoEquip.Count > 0) {
				// Fills the slots in order with the calculated ids and stops at whichever list is
				// shorter.
				for (int i = 0; i<Mathf.Min(autoEquip.Count, PowerupDropSlots.Count); ++i) {
					DroppedPowerupOnSlot(autoEquip[i], PowerupDropSlots[i]);
				}
			}
		}
		
		private void OnItemDropped(PowerupGroupEntry _slot, object _payload) {
			if (_payload is string) {
				string abilityId = (string) _payload;

				DroppedPowerupOnSlot(abilityId, _slot);

			}
		}

		private void onStartButtonClicked() {
			string mission = GameStateManager.Instance.GetString("NEXT_MISSION", null);

			ScreenController.Instance.ShowLoadingScreen();
			LoadingCanvas.Instance.FadeToInfo(0.5f, () => SceneManager.LoadSceneAsync(mission));
		}


		private void ShowDescriptionForSlot(int _slotIdx) {
			if (_slotIdx < currentSlotConfiguration.Length && currentSlotConfiguration[_slotIdx] != null) {
				AbilityConfig config = AbilityManager.Instance.GetById(currentSlotConfiguration[_slotIdx]);
				inventoryControll.UpdateDescription(config.Description);
			}
		}
		
		private void DroppedPowerupOnSlot(string _abilityId, PowerupGroupEntry _dropSlot) {
			int dropIdx=-1;
			for (int i=0; i<PowerupDropSlots.Count; ++i) {
				// Finds the index of the slot that was dropped on by matching GameObject instance
				// ids; a slot that is not in the list is ignored.
				if (PowerupDropSlots[i].gameObject.GetInstanceID() == _dropSlot.gameObject.GetInstanceID()) {
					//this was the drop idx
					dropIdx = i;
					break;
				}
			}
			
			if (dropIdx >= 0) {
				//recalculate the ability setting
				for (int i=0; i<currentSlotConfiguration.Length; ++i) {
					// Example: if A is in slot 0 and A is dropped on slot 2, slot 0 is cleared and
					// stored as -1, and slot 2 stores A.
					if (i == dropIdx) {
						currentSlotConfiguration[i] = _abilityId;
					}
					else if (currentSlotConfiguration[i] == _abilityId) {
						//set unused
						currentSlotConfiguration[i] = null;
						PowerupDropSlots[i].Clear();
					}

					//Set config
					if (currentSlotConfiguration[i] != null) {
						GameStateManager.Instance.Set("POWERUP_SLOT_"+i, currentSlotConfiguration[i]);
					}
					else {
						// An empty slot is stored as -1 rather than as a string.
						GameStateManager.Instance.Set("POWERUP_SLOT_"+i, -1);	
					}
				}
				
				AbilityConfig abilityCfg = AbilityManager.Instance.GetById(_abilityId);
				// Slots are always initialised at level 0.
				int level = 0;
					
				_dropSlot.Init(abilityCfg, level);
			}
		}

		public override void Init (object _data) {
		}

		public override void Show () {
			ScreenController.Instance.FadeBottom(false);
		}

		public override void FadeIn (System.Action _callback) {
			// The fade completes at once by invoking the callback right away.
			_callback();
		}

		public override void FadeOut (System.Action _callback) {
			_callback();
		}

		public override SerializableData Serialize () {
			return new SerializableData();
		}

		public override void Deserialize (SerializableData _data) {

		}
	}
}
