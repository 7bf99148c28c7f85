/*
 * Maps mission balancing data as nested JSON. Each mission id has rewards per category, giving
 * level currency, boss currency, quest points and a list of quest rewards. Enum fields such as
 * category, questId and rewardId are read by JsonUtility as integers.
 */
using System;
using System.Collections.Generic;
using aldetor.balancing;

namespace aldetor.server.response
{
    [System.Serializable]
    public class MissionData
    {
        public string id;
        public List<MissionRewards> rewards;
    }

    [System.Serializable]
    public class MissionRewards
    {
        public MissionCategory category;
        public int levelCurrency;
        public int bossCurrency;
        public int questPoints;
        public List<QuestRewards> questRewards;
    }

    [System.Serializable]
    public class QuestRewards
    {
        public MissionQuestType questId;
        public RewardType rewardId;
        public int amount;
        public string objectId;
    }

    [System.Serializable]
    public class MissionBalancingResponse: IServerResponse
    {
        public List<MissionData> missions;
    }
}
