/*
 * Maps the missions list reply, which holds the progress data of every mission and the selected
 * mission's id and category number.
 */
using System;
using System.Collections.Generic;

namespace aldetor.server.response
{
    [Serializable]
    public class MissionsResponse: IServerResponse
    {
        [System.Serializable]
        public class SelectedMissionData
        {
            public string missionId;
            public int categoryId;
        }
        
        public List<MissionResponseData> missions;
        public SelectedMissionData selected;
    }
}
