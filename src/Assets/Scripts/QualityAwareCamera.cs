/*
 * At startup, switches every BloomOptimized effect on this object and its children on or off to
 * match the current quality config's bloom flag.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace aldetor {
    public class QualityAwareCamera : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		BloomOptimized[] bloom = this.GetComponentsInChildren<BloomOptimized>();
		QualitySettingConfig config = QualityManager.Instance.CurrentConfig;
		if(bloom.Length > 0) {
			for(int i = 0; i < bloom.Length; i++) {
				bloom[i].enabled = config.UseBloom;
			}
		}
	}
}
}
