/*
 * Holds the layout references for one ability button and its icon. Only the two RectTransforms are
 * serialized; the id, the blocked flag and the component references exist at runtime only.
 */
using UnityEngine;

namespace aldetor.ui {
	[System.Serializable]
	public class AbilityButtonState {

		public RectTransform ButtonTransform;
		public RectTransform IconTransform;

		[System.NonSerialized]
		public string Id;

		[System.NonSerialized]
		public bool Blocked;

		[System.NonSerialized]
		public AbilityButton buttonObj;

		[System.NonSerialized]
		public AbilityIcon iconObj;
	}
	
}
