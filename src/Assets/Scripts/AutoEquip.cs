/*
 * Chooses up to four ability ids to equip. Every drone, bomb, missile and shield ability with a
 * positive energy cost is scored as its cost times a per-type factor, and the four highest scores
 * win.
 */
namespace aldetor
{
	using UnityEngine;
	using System.Collections.Generic;

	public class AutoEquip
	{
		List<SortableObject<AbilityConfig>> sortedAbilities;

		public static List<string> Calculate()
		{
			AutoEquip ae = new AutoEquip();
			return ae.GetAbilities();
		}

		private void AddAbilities(AbilityType _type, float _factor)
		{
			List<AbilityConfig> ablist = AbilityManager.Instance.GetAllAbilitiesOfType(_type);

			for(int i=0; i<ablist.Count; i++)
			{
				int costValue = ablist[i].EnergyCost;

				if(costValue > 0)
				{
					sortedAbilities.Add(new SortableObject<AbilityConfig>() { Object = ablist[i], order = _factor * costValue });
				}
			}
		}
		
		public List<string> GetAbilities()
		{
			this.sortedAbilities = new List<SortableObject<AbilityConfig>>();

			// A drone costing 10 scores 13 and so ranks above a shield costing 12, which scores
			// 12.
			AddAbilities(AbilityType.Drone, 1.3f);
			AddAbilities(AbilityType.Bomb, 1.2f);
			AddAbilities(AbilityType.Missile, 1.1f);
			AddAbilities(AbilityType.Shield, 1.0f);
			// This count is taken after the four weighted types, so lasers only join when those
			// leave fewer than four candidates.
			if(sortedAbilities.Count < 4)
				AddAbilities(AbilityType.Laser, 1.3f);

			// sort
			sortedAbilities.Sort( (SortableObject<AbilityConfig> _o1, SortableObject<AbilityConfig> _o2) => { return _o2.order.CompareTo(_o1.order); } );

			List<string> ret = new List<string>();
			if(sortedAbilities.Count > 0)
			{
				for(int i=0; i<Mathf.Min(4, sortedAbilities.Count);i++)
				{
					ret.Add(sortedAbilities[i].Object.id);
				}
			}

			return ret;
		}
	}
}
