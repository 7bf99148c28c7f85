/*
 * Achievement asset that links an id marked as unique to a Google Play achievement id and the
 * GameConditionList that defines it.
 */
using UnityEngine;

namespace aldetor
{
    [CreateAssetMenu(menuName = "AldeTor/Achievement")]
    public class AchievementConfig : ScriptableObject
    {
        [UniqueConfigIdentifier]
        public string Id;
        public string GooglePlayId;

        public GameConditionList conditions;


    }
}
