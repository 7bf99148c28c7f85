/*
 * Maps the inventory reply, whose ability list pairs each item id with an integer count.
 */
using System.Collections.Generic;

namespace aldetor.server.response
{
    [System.Serializable]
    public class InventoryResponse: IServerResponse
    {
        [System.Serializable]
        public class InventoryItem
        {
            public string id;
            public int count;
        }
        
        public List<InventoryItem> ability;
    }
}
