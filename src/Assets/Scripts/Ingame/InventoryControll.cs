/*
 * Inventory panel that lists the abilities of one ability type at a time in a fixed set of slots.
 * Start creates one PowerupGroupEntry per ItemSlot, wires each configured button to select its
 * type and selects the first. selectButton disables the chosen button, shows the type name, fills
 * the slots with that type's abilities and shows a description. An inventory change re-runs the
 * current selection. AllowDrag enables dragging on all slots.
 */
using UnityEngine;
using UnityEngine.UI;
using aldetor.ui;

namespace aldetor
{
	public class InventoryControll: MonoBehaviour
	{
		public InventoryControllButtonConfig[] ButtonConfigs;
		public Text AbilityTypeName;
		public TextIteratorBehaviour AbilityDescription;
		public GameObject PowerupEntryPrefab;
		public Transform[] ItemSlots;

        private PowerupGroupEntry[] inventorySlots;
        /// <summary>
        /// Stored so slots created in Start pick up the current setting. Calling AllowDrag before
        /// Start only sets this flag, since the slots do not exist yet.
        /// </summary>
        private bool allowDragged = false;
        private int currentButtonIdx = 0; 
		// Use this for initialization
		void Start () 
		{
            InventoryManager.Instance.InventoryChanged += onInventoryChanged;
            inventorySlots = new PowerupGroupEntry[ItemSlots.Length];
            for (int i = 0; i < ItemSlots.Length; ++i)
            {
                GameObject go = (GameObject)Instantiate(PowerupEntryPrefab, Vector3.zero, Quaternion.identity);
                go.transform.SetParent(ItemSlots[i].transform, false);
                var entry = go.GetComponent<PowerupGroupEntry>();
                entry.DragAllowed = allowDragged;
                entry.DropAllowed = false;
                inventorySlots[i] = entry;
            }

            for(int i = 0; i < ButtonConfigs.Length;++i)
            {
				// A C# for-loop variable is shared across iterations, so each lambda needs its own
				// copy. Without it, every button would call selectButton(ButtonConfigs.Length).
				int idx = i;
                var button = ButtonConfigs[i].button;
                button.onClick.AddListener(()=>{selectButton(idx);});
            }

            selectButton(0);
        }

        void OnDestroy()
        {
            InventoryManager.Instance.InventoryChanged -= onInventoryChanged;
        }

        private void onInventoryChanged()
        {
            selectButton(currentButtonIdx);
        }

		// Update is called once per frame
		void Update () 
		{
		
		}

        public void AllowDrag()
        {
            allowDragged = true;
            if(inventorySlots != null)
            {
                for(int i = 0;i < inventorySlots.Length;++i)
                {
                    inventorySlots[i].DragAllowed = true;
                }
            }
        }

        public void UpdateDescription(string _text)
        {
            AbilityDescription.SetText(_text);
        }

        private void selectButton(int _idx)
        {
			currentButtonIdx = _idx;
            for(int i = 0;i < ButtonConfigs.Length;++i)
            {
                // Only the selected button is disabled, which marks it as the current choice.
                ButtonConfigs[i].button.interactable = i!=_idx;
            }
            AbilityType type = ButtonConfigs[_idx].type;
            AbilityTypeConfig abilityTypeInfo = AbilityManager.Instance.GetTypeInformation(type);
            AbilityTypeName.text = abilityTypeInfo.Name;
            var abilities = AbilityManager.Instance.GetAllAbilitiesOfType(type);
            for(int i = 0;i < abilities.Count;++i)
            {
                var ability = abilities[i];
                int amount = 0;
                inventorySlots[i].Init(abilities[i], amount);
                inventorySlots[i].SetPayload(ability.id);
                // ability is declared inside the loop body, so each slot's click shows its own
                // ability's description.
                inventorySlots[i].SetClickCallback(()=>
                {
                    AbilityDescription.SetText(ability.Description);
                });
            }

            // Shows the first ability's description by default until a slot is clicked.
            AbilityDescription.SetText(abilities[0].Description);
        }
	}
}
