using System;
using UnityEngine.UI;

namespace aldetor
{
    /// <summary>
    /// An entry of the level selection: its button and the scene it loads.
    /// </summary>
    [Serializable]
    public class LevelSelectionConfig
    {
        public Button ButtonObj;
        public string LevelName;
    }
}
