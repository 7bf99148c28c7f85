/*
 * Asset describing a ShipLevelType with a display name, an icon and a description edited in a
 * multi-line text area.
 */
using UnityEngine;

namespace aldetor
{
    [CreateAssetMenu(menuName = "AldeTor/ShipLevelType")]
    public class ShipLevelConfig : ScriptableObject {

	    public ShipLevelType Type;

        public string Name;

        public Sprite Icon;


        [TextArea()]
        public string Description;
    }
}
