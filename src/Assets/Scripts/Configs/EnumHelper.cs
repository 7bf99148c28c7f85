using aldetor.balancing;

namespace aldetor
{
    /// <summary>
    /// Array indexes of enum values, for the per-category and per-quest arrays of the configs (EASY and the first quest are 0).
    /// </summary>
    public static class EnumHelper
    {
        /// <summary>
        /// Assumes MissionCategory starts at 0 with no gaps. Otherwise the per-category arrays get
        /// unused slots or out-of-range indexes.
        /// </summary>
        public static int MissionCategoryIdx(MissionCategory _category)
        {
            return (int)_category;
        }

        /// <summary>
        /// MissionQuestType runs 0..3, so per-quest arrays need four entries.
        /// </summary>
        public static int MissionQuestTypeIdx(MissionQuestType _type)
        {
            return (int)_type;
        }
    }
}
