/*
 * Checks mission objectives against the counters kept by PointsManager and looks up quest configs
 * loaded from Resources. MissionMetaInformation supplies the per-mission totals that the
 * percentage and all-beacons checks compare against.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace aldetor
{
	public class MissionMetaInformation
	{
		public MissionConfig missionConfig;
		public int EnemyCount;
		public int BeaconCount;
		public List<MissionQuestType> succeededQuests = new List<MissionQuestType>();
	}

	public class MissionQuestManager 
	{
		private static MissionQuestManager instance;
		private Dictionary<string, List<MissionQuestType>> missionQuestData;
		private MissionQuestConfig[] missionQuestConfigs;

		// singleton;
		private MissionQuestManager () 
		{
			missionQuestData = new Dictionary<string, List<MissionQuestType>> ();
			// All MissionQuestConfig assets in the Config resources folder are loaded once, when
			// the singleton is first used.
			missionQuestConfigs = Resources.LoadAll<MissionQuestConfig> ("Config");
		}
			
		public static MissionQuestManager Instance
		{
			get
			{
				if (instance == null) 
				{
					instance = new MissionQuestManager ();
				}
				return instance;
			}
		}

		/// <summary>
		/// For example, with EnemyCount 10, Enemies_60_percent passes at 6 destroyed enemies.
		/// No_Damage passes while received damage stays below 0.01, and any other quest type
		/// returns false.
		/// </summary>
		public bool CheckQuest(PointsManager _pointsMgr, MissionMetaInformation _meta, MissionQuestType _type)
		{
			if (_type == MissionQuestType.Enemies_100_percent) {
				return _pointsMgr.DestroyedEnemies >= _meta.EnemyCount;
			} else if (_type == MissionQuestType.Enemies_60_percent) {
				return _pointsMgr.DestroyedEnemies >= _meta.EnemyCount * 0.6f;
			} else if (_type == MissionQuestType.No_Damage) {
				return _pointsMgr.ReceivedDamage < 0.01f;
			} else if (_type == MissionQuestType.Destroyed_All_Beacons) {
				return _pointsMgr.DestroyedBeacons >= _meta.BeaconCount;
			}
			return false;
		}

		/// <summary>
		/// Searches the array in order and returns the first config of that type, or null if none
		/// was loaded.
		/// </summary>
		public MissionQuestConfig GetMissionQuestConfig (MissionQuestType _type)
		{
			for (int i = 0; i < missionQuestConfigs.Length; i++) {
				if (missionQuestConfigs [i].Type == _type) {
					return missionQuestConfigs [i];
				}
			}
			return null;
		}
	}
}
