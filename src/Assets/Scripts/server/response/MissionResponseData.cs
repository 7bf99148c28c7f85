/*
 * Maps per-mission progress as a mission id plus one entry per category. Each entry gives an
 * integer category id, a score, a list of integer quest values, a completion flag, and win and
 * fail counts.
 */
using System;
using System.Collections.Generic;

namespace aldetor.server.response
{
    [Serializable]
    public class MissionResponseCategoryData
    {
        public int categoryId;
        public int score;
        public List<int> quests;
        public bool completed;
        public int winCount;
        public int failCount;
    }
        
    [Serializable]
    public class MissionResponseData: IServerResponse
    {
        public string missionId;
        public List<MissionResponseCategoryData> categories;
    }
}
