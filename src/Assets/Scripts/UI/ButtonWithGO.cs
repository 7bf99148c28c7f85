using System;
using UnityEngine;
using UnityEngine.UI;

namespace aldetor
{
    /// <summary>
    /// A ship of the ship selection: its button, the GameObject shown while it is selected, and its ship id.
    /// </summary>
    [Serializable]
    public class ButtonWithGO
    {
        /// <summary>
        /// Serializable, so each entry is filled in the inspector.
        /// </summary>
        public Button Button;
        public GameObject GO;
        public string ShipId;
    }
}
