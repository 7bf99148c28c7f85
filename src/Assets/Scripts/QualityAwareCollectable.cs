/*
 * Returns the high- or low-quality collectable id for a requested CollectableQuality; any other
 * value falls back to the low-quality id.
 */
using UnityEngine;

namespace aldetor {
    public class QualityAwareCollectable : MonoBehaviour {

	public UniqueId HighQuality;
	public UniqueId LowQuality;
	
	public UniqueId GetCollectable(CollectableQuality _quality) {
		if(_quality == CollectableQuality.High) {
			return HighQuality;
		} else if(_quality == CollectableQuality.Low) {
			return LowQuality;
		} 
		return LowQuality;
	}
	
}
}
