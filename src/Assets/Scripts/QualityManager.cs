/*
 * Picks a QualitySettingConfig for the running device and pushes it into Unity's global settings.
 * The lazily created singleton loads the configs for the current platform from Resources and
 * starts with the first one. ApplyDeviceSettings takes the first device-matching config in
 * ascending GetPriority order, else one marked default, then calls ApplyGlobalSettings.
 * ApplyGlobalSettings sets resolution, anisotropic filtering and anti-aliasing, copies the
 * per-effect quality levels into fields that other code reads, and refreshes shaders and
 * materials. SetCurrent only swaps the config; nothing takes effect until ApplyGlobalSettings
 * runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace aldetor {
    public class QualityManager {
	
	[Serializable]
	public class DeviceInformation {
		public string platform;
		public string name;
		public string os;
		public string gfxName;
		public int year;
		public int resX;
		public int resY;
		public string profile;
	}
	
	/// <summary>
	/// Builds a fresh snapshot on every read; resolution is the one captured at construction, year
	/// is -1 off Android, and profile stays "&lt;unknown&gt;" while no config is selected.
	/// </summary>
	public DeviceInformation DeviceInfo {
		get {
			DeviceInformation info = new DeviceInformation();
			info.platform = UnityEngine.Application.platform.ToString();
			info.name = UnityEngine.SystemInfo.deviceModel;
			info.gfxName = UnityEngine.SystemInfo.graphicsDeviceName;
			info.os = UnityEngine.SystemInfo.operatingSystem;
			info.year = GetDeviceYear();
			info.resX = (int) originalResolution.x;
			info.resY = (int) originalResolution.y;
			info.profile = "<unknown>";
			if(currentConfig != null) {
				info.profile = currentConfig.name;
			}
			return info;
		}
	}

	public Vector2 OriginalResolution {
		get {
			return originalResolution;
		}
	}

	/// <summary>
	/// The first read constructs the manager, which triggers the Resources load of the configs.
	/// </summary>
	public static QualityManager Instance {
		get {
			if(instance == null) {
				instance = new QualityManager();
			}
			return instance;
		}

	}
		
	private static QualityManager instance;
	private QualitySettingConfig[] availableSettings;
	/// <summary>
	/// Screen resolution at startup; ApplyGlobalSettings restores it when a config sets no switch
	/// resolution.
	/// </summary>
	private Vector2 originalResolution;
		
	private QualitySettingConfig currentConfig;
		
	/// <summary>
	/// Per-effect levels stay High until ApplyGlobalSettings copies them from a config; the setters
	/// below can override them afterwards.
	/// </summary>
	private WeaponHitQuality weaponHitQuality = WeaponHitQuality.High;
	private ExplosionQuality explosionQuality = ExplosionQuality.High;
	private CollectableQuality collectableQuality = CollectableQuality.High;
	
	public QualityManager() {
		// Captured at construction, before this class calls SetResolution, so the native
		// resolution can be restored later.
		originalResolution = new Vector2(Screen.currentResolution.width, Screen.currentResolution.height);
		// Configs live in one folder per platform, e.g. Config/QualitySettings/Android; if none
		// load, currentConfig stays null and ApplyGlobalSettings does nothing.
		availableSettings = Resources.LoadAll<QualitySettingConfig>("Config/QualitySettings/" + Application.platform.ToString());
		if(availableSettings.Length > 0) {
			currentConfig = availableSettings[0];
		} else {
				
		}
	}
	
	public void ApplyDeviceSettings() {
		bool successful = false;
		// Copied into a list so that sorting does not reorder availableSettings, which
		// AvailableConfigNames and SetCurrent(string) walk in load order.
		List<QualitySettingConfig> settings = new List<QualitySettingConfig>();
		for(int i = 0; i < availableSettings.Length; i++) {
			settings.Add(availableSettings[i]);
		}
		// Ascending by GetPriority, so if configs with priorities 1 and 3 both match the device,
		// the one with 1 wins.
		settings.Sort(delegate(QualitySettingConfig _config1, QualitySettingConfig _config2) {
			return _config1.GetPriority().CompareTo(_config2.GetPriority());
		});
		
		for(int i = 0; i < settings.Count; i++) {
			if(settings[i].MatchesDevice()) {
				SetCurrent(settings[i]);
				successful = true;
				break;
			}
		}
		
		// Fallback is the first config in load order flagged DefaultSetting; if there is none,
		// currentConfig keeps its previous value, initially the first loaded config.
		if(!successful) {
			for(int i = 0; i < availableSettings.Length; i++) {
				if(availableSettings[i].DefaultSetting) {
					SetCurrent(availableSettings[i]);
					successful = true;
					break;
				}	
			}
		}
		
		// Runs even when nothing matched, applying whatever config is current.
		ApplyGlobalSettings();
		
	}
	
	public QualitySettingConfig CurrentConfig {
		get {
			return currentConfig;
		}
	}
	
	public void SetCurrent(QualitySettingConfig _config) {
		currentConfig = _config;
	}
	
	/// <summary>
	/// Exact, case-sensitive name match; an unknown name leaves the current config unchanged, and a
	/// match is not applied until ApplyGlobalSettings runs.
	/// </summary>
	public void SetCurrent(string _name) {
		for(int i = 0; i < availableSettings.Length; i++) {
			if(availableSettings[i].Name.Equals(_name)) {
				currentConfig = availableSettings[i];
				return;
			}
		}
	}
	
	/// <summary>
	/// Names come back in load order, at the same indices as availableSettings.
	/// </summary>
	public string[] AvailableConfigNames {
		get {
			string[] result = new string[availableSettings.Length];
			for(int i = 0; i < availableSettings.Length; i++) {
				result[i] = availableSettings[i].Name;
			}
			return result;
		}
	}
	
	#region WeaponHitQuality
	public WeaponHitQuality WeaponHitQuality {
		get {
			return weaponHitQuality;
		}
	}
		
	public void SetWeaponHitQuality(WeaponHitQuality _quality) {
		weaponHitQuality = _quality;
	}
	#endregion
	#region ExplosionQuality
	public ExplosionQuality ExplosionQuality {
		get {
			return explosionQuality;
		}
	}
		
	public void SetExplosionQuality(ExplosionQuality _quality) {
		explosionQuality = _quality;
	}
	#endregion
	#region CollectableQuality
	public CollectableQuality CollectableQuality {
		get {
			return collectableQuality;
		}
	}
		
	public void SetCollectableQuality(CollectableQuality _quality) {
		collectableQuality = _quality;
	}
	#endregion
	
	public void ApplyGlobalSettings() {
		if(CurrentConfig == null) {
			return;
		}
		// A non-positive switch width keeps the native resolution, e.g. width 0 restores a startup
		// 1920x1080; only x is tested, and both branches request full screen.
		if(CurrentConfig.SwitchResolution.x <= 0) {
			Screen.SetResolution((int)originalResolution.x, (int)originalResolution.y, true);
		} else {
			Screen.SetResolution((int)CurrentConfig.SwitchResolution.x, (int)CurrentConfig.SwitchResolution.y, true);	
		}
		if(CurrentConfig.UseAnisotropicFitering) {
			QualitySettings.anisotropicFiltering = AnisotropicFiltering.Enable;
		} else {
			QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;	
		}
		// Any AntiAlias value outside these four leaves QualitySettings.antiAliasing as it was.
		if(CurrentConfig.AntiAlias == AntiAliasSetting.None) {
			QualitySettings.antiAliasing = 0;
		}
		if(CurrentConfig.AntiAlias == AntiAliasSetting.AA_2) {
			QualitySettings.antiAliasing = 2;
		}
		if(CurrentConfig.AntiAlias == AntiAliasSetting.AA_4) {
			QualitySettings.antiAliasing = 4;
		}
		if(CurrentConfig.AntiAlias == AntiAliasSetting.AA_8) {
			QualitySettings.antiAliasing = 8;
		}
			
		weaponHitQuality = CurrentConfig.WeaponHitQuality;
		explosionQuality = CurrentConfig.ExplosionQuality;
		collectableQuality = CurrentConfig.CollectableQuality;
			
		// Shader and material caches are refreshed last so that they see the new global settings.
		ShaderManager.Instance.Refresh();
		MaterialManager.Instance.RefreshShaders();
	}
	
	/// <summary>
	/// Reads the year from an Android Java helper class through a static call; every other platform
	/// gets -1.
	/// </summary>
	public int GetDeviceYear() {
		if(Application.platform == RuntimePlatform.Android) {
			using (AndroidJavaClass c = new AndroidJavaClass("com.altavo.hyperforce.notifications.YearHelper")) {
				return c.CallStatic<int>("GetDeviceYear");
			}
		}
		return -1;
	}
		
}
}
