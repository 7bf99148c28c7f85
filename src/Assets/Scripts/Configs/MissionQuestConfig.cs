/*
 * Asset that attaches a display name to one MissionQuestType value.
 */
using UnityEngine;

namespace aldetor
{
    [CreateAssetMenu(menuName = "AldeTor/MissionQuest")]
    public class MissionQuestConfig : ScriptableObject
    {
        public MissionQuestType Type;

        public string Name;
    }


}
