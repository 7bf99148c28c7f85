/*
 * Caches the game's custom shaders, looked up by name, behind a lazily created singleton, and
 * hands out the variant a caller asks for by flag or state. Refresh re-runs every lookup; the
 * constructor calls it once, and QualityManager calls it again after applying settings. The static
 * property ids are resolved once, so material code can set _Fader, _Alpha, _Exposure and similar
 * properties without string lookups.
 */
using System;
using UnityEngine;

namespace aldetor {
    public class ShaderManager {

	private Shader sh_Enemy_HighlightOff;
	private Shader sh_Enemy_HighlightOn;
	private Shader sh_Environment_Default;
	private Shader sh_Environment_Fade;
	private Shader sh_Environment_Highlight;
	private Shader sh_HangerShip_Default;
	private Shader sh_HangarShip_Alpha;
	
	#region PropertyIds
	public static readonly int HitColorFactorId = Shader.PropertyToID("_HitColorFactor");
	public static readonly int FaderId = Shader.PropertyToID("_Fader");
	public static readonly int QualityId = Shader.PropertyToID("CF_Quality");
	public static readonly int AlphaId = Shader.PropertyToID("_Alpha");
	public static readonly int ExposureId = Shader.PropertyToID("_Exposure");
	#endregion
	
	#region Singleton
	public static ShaderManager Instance {
		get {
			if(instance == null) {
				instance = new ShaderManager();
			}
			return instance;
		}
	}
	private ShaderManager() {
		Refresh();
	}
	private static ShaderManager instance; 
	#endregion
	
	/// <summary>
	/// Shader.Find returns null for a shader it cannot find, so any getter below may hand back
	/// null.
	/// </summary>
	public void Refresh() {
		sh_Enemy_HighlightOff = Shader.Find("aldetor/Enemy/Default");
		sh_Enemy_HighlightOn = Shader.Find("aldetor/Enemy/Highlight");
		
		sh_Environment_Default = Shader.Find("aldetor/Environment/Default");
		sh_Environment_Fade = Shader.Find("aldetor/Environment/Fade");
		sh_Environment_Highlight = Shader.Find("aldetor/Environment/Highlight");
		
		sh_HangerShip_Default = Shader.Find("aldetor/Hangar/PlayerShip");
		sh_HangarShip_Alpha = Shader.Find("aldetor/Hangar/PlayerShip (Alpha)");
	}
	
	public Shader GetHangarPlayerShipShader(bool _alpha) {
		if(_alpha) {
			return sh_HangarShip_Alpha;
		}
		return sh_HangerShip_Default;
	}
	
	public Shader GetEnemyShader(bool _highlight) {
		if(_highlight) {
			return sh_Enemy_HighlightOn;
		}
		return sh_Enemy_HighlightOff;
	}
	
	/// <summary>
	/// Any state other than Fading or Highlight gets the default environment shader.
	/// </summary>
	public Shader GetEnvironmentShader(EnvironmentMaterialState _state) {
		if(_state == EnvironmentMaterialState.Fading) {
			return sh_Environment_Fade;
		} else if(_state == EnvironmentMaterialState.Highlight) {
			return sh_Environment_Highlight;
		} 
		return sh_Environment_Default;
	}
	
}
}
