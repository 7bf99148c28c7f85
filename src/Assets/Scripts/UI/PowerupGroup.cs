/*
 * Data holder that pairs a type label with its array of powerup entries.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace aldetor
{
    public class PowerupGroup : MonoBehaviour
    {
        public Text TypeLabel;

        public PowerupGroupEntry[] Entries;
    }
}
