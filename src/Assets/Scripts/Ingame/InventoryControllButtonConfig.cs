using System;
using UnityEngine.UI;

namespace aldetor
{
    /// <summary>
    /// A tab of the inventory: its button and the ability type it lists.
    /// </summary>
    [Serializable]
    public class InventoryControllButtonConfig
    {
        public Button button;
        public AbilityType type;
    }
}
