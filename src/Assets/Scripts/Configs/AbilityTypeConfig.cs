/*
 * Asset that attaches a display name to one AbilityType value.
 */
using UnityEngine;

namespace aldetor
{
    [CreateAssetMenu(menuName = "AldeTor/AbilityType")]
    public class AbilityTypeConfig : ScriptableObject
    {

        public AbilityType Type;

        public string Name;
    }
}
