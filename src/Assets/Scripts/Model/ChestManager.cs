/*
 * Loads every chest config from Resources "Config" once and keeps them sorted by their order
 * field. It offers lookup by id and a list of ids in that order.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace aldetor
{
	public class ChestManager {
		private static ChestManager instance;

        private List<ChestConfig> chests;

        private ChestManager()
        {
			ChestConfig [] chestConfigs =  Resources.LoadAll<ChestConfig>("Config");
			chests = new List<ChestConfig> ();

			for(int i = 0; i < chestConfigs.Length;++i){
				chests.Add(chestConfigs[i]);
			}
			// Sorts by ascending order value, e.g. orders 3, 1, 2 become 1, 2, 3. List.Sort is not
			// stable, so chests sharing an order value may end up in any relative position.
			chests.Sort(delegate(ChestConfig _chest1, ChestConfig _chest2){
				return _chest1.order.CompareTo(_chest2.order);
			});
        } 

		public static ChestManager Instance{
			get{
				if(instance == null){
					instance = new ChestManager();
				}
				return instance;
			}
		}

        public ChestConfig GetById(string _id)
        {
            for(int i=0;i<chests.Count;++i)
            {
                if(chests[i].id == _id)
                {
                    return chests[i];
                }
            }

            return null;
        }

		public List<string> GetAllChestIds(){
			List<string> ids = new List<string> ();
			for(int i = 0; i < chests.Count; ++i){
				ids.Add(chests[i].id);
			}
			return ids;
		}

	}
}
