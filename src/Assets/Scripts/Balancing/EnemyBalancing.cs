/*
 * Maps enemy prefab ids to per-prefab level overrides, built once in Awake. GetLevel returns an
 * override's level only when the entry is Active and not NotUsed; otherwise it returns
 * GlobalLevel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace aldetor
{
	[Serializable]
	public class EnemyBalncingEntry
	{
		public UniqueId PrefabId;
		public bool NotUsed;
		public bool Active;
		public int Level;
	}
    public class EnemyBalancing : MonoBehaviour
    {
        public int GlobalLevel = 1;
        public List<EnemyBalncingEntry> BalancingOverrides = new List<EnemyBalncingEntry>();
        Dictionary<UniqueId, EnemyBalncingEntry> lookup = new Dictionary<UniqueId, EnemyBalncingEntry>();

		void Awake()
		{
			for (int i = 0; i < BalancingOverrides.Count; i++)
			{
				if (BalancingOverrides[i].PrefabId != null)
				{
					// Entries with a null PrefabId are skipped, and a repeated PrefabId makes
					// Dictionary.Add throw.
					lookup.Add(BalancingOverrides[i].PrefabId, BalancingOverrides[i]);
				}
			}
		}

		public int GetLevel(UniqueId _obj)
		{
			if (lookup.ContainsKey(_obj))
			{
				var entry = lookup[_obj];
				if (entry.Active && !entry.NotUsed)
				{
					return entry.Level;
				}
			}
			return GlobalLevel;
		}
	}
}
