/*
 * Lazily built singleton that loads every ability type, ability and consumable ability asset from
 * the Resources "Config" folder once, in its constructor. It answers each lookup by a linear scan
 * over those arrays, returning the first match or null. The type query builds a fresh list on
 * every call.
 */
using UnityEngine;
using System.Collections.Generic;

namespace aldetor
{
	public class AbilityManager {
		private static AbilityManager instance;
		private AbilityTypeConfig [] abilityTypes;

		private AbilityConfig [] abilities;
		private ConsumableAbilityConfig [] consumableAbilities;

		private AbilityManager ()
		{
			abilityTypes = Resources.LoadAll<AbilityTypeConfig>("Config");
			abilities = Resources.LoadAll<AbilityConfig> ("Config");
			consumableAbilities = Resources.LoadAll<ConsumableAbilityConfig> ("Config");
		}

		public static AbilityManager Instance {
			get {
				if (instance == null){
					instance = new AbilityManager ();
				}
				return instance;
			}
		}

		public AbilityTypeConfig GetTypeInformation(AbilityType _type){
			for(int i = 0; i < abilityTypes.Length; ++i){
				if(abilityTypes[i].Type == _type){
					return abilityTypes[i];
				}
			}
			return null;
		}

		public List<AbilityConfig> GetAllAbilitiesOfType(AbilityType _type){
			List<AbilityConfig> resultList = new List<AbilityConfig>();
			for (int i = 0; i < abilities.Length; ++i){
				// Entries whose Ability is null are skipped rather than dereferenced. When nothing
				// matches, an empty list comes back, not null.
				if(abilities[i].Ability != null && abilities[i].Ability.GetAbilityType() == _type){
					resultList.Add(abilities[i]);
				}
			}
			return resultList;
		}

		/// <summary>
		/// Ids are compared with string equality and the first match wins, so a later config with a
		/// duplicate id is never returned.
		/// </summary>
		public AbilityConfig GetById(string _id){
			for (int i = 0; i< abilities.Length; ++i){
				AbilityConfig ability = abilities[i];
				if(ability.id == _id){
					return ability;
				}
			}
			return null;
		}

		public ConsumableAbilityConfig GetConsumableById(string _id){
			for (int i = 0; i< consumableAbilities.Length; ++i){
			    ConsumableAbilityConfig ability = consumableAbilities[i];
				if(ability.id == _id){
					return ability;
				}
			}
			return null;
		}
	}
}
