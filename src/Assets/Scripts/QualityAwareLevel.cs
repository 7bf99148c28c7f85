/*
 * When the current quality config turns bloom off, this overrides the level's directional light
 * intensity, ambient intensity and fog colour at startup, and sets every parallax plane's
 * exposure, using the values set in the inspector; with bloom on it changes nothing.
 */
using UnityEngine;

namespace aldetor {
    public class QualityAwareLevel : MonoBehaviour {
	
	public Light DirectionalLight;
	[Header("Bloom off Settings")]
	[Range(0f, 8f)]
	public float Intensity; 
	[Range(0f, 8f)]
	public float AmbientIntensity;
	public Color FogColor;
	[Range(1f, 2f)]
	public float ParalaxExposure;
	
	// Use this for initialization
	void Start () {
		QualitySettingConfig config = QualityManager.Instance.CurrentConfig;
		if(!config.UseBloom) {
			if(DirectionalLight != null) {
				DirectionalLight.intensity = Intensity;
			}
			RenderSettings.ambientIntensity = AmbientIntensity;
			RenderSettings.fogColor = FogColor;
			ParallaxMovingPlane[] planes = FindObjectsOfType<ParallaxMovingPlane>();
			for(int i = 0; i < planes.Length; i++) {
				planes[i].SetExposure(ParalaxExposure);
			}
		}
	}
	
}
}
