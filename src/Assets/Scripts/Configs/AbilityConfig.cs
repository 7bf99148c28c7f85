/*
 * Ability asset that pairs an AbilityButton and an Ability with a description text and an energy
 * cost, keyed by an id marked as unique.
 */
using UnityEngine;
using aldetor;
using aldetor.ui;

namespace aldetor
{
    [CreateAssetMenu(menuName = "AldeTor/Ability")]
    public class AbilityConfig : ScriptableObject
    {
        [UniqueConfigIdentifier]
        public string id;

        public AbilityButton Button;
        public Ability Ability;

        public string Description;

        public int EnergyCost;
    }
}
