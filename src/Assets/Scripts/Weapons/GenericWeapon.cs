/*
 * Holds a weapon's id, attachment-point settings, type, UI prefabs and a running reload factor.
 */
using System;
using UnityEngine;
using aldetor.ui;

namespace aldetor
{
	public class GenericWeapon : MonoBehaviour
	{
		public string WeaponId;
		public string AttachementPointPrefix;
		public int AttachementPointCount;
		public WeaponType Type;

		public AbilityButton buttonPrefab;
		public AbilityIcon iconPrefab;

		private float reloadFactor = 1;
		public float ReloadFactor { get { return reloadFactor; } }
		public void SetReloadFactor(float _factor)
		{
			// Multiplies into the stored factor instead of replacing it: 0.5 followed by 0.8
			// leaves 0.4.
			reloadFactor *= _factor;
		}
	}
}
