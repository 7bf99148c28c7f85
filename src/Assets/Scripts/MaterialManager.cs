/*
 * Builds and caches variants of each material so renderers can switch between rendering states
 * without creating materials at runtime. A source material is registered once under its instance
 * ID. The entry type chosen at registration copies it into one or more Material instances, taking
 * shaders from ShaderManager and the quality level from QualityManager. Callers later fetch a
 * variant by that ID and a state, and MaterialManager.RefreshShaders reapplies the current shaders
 * and quality level to every cached entry.
 */
using System.Collections.Generic;
using UnityEngine;

namespace aldetor
{
	/// <summary>
	/// Holds four copies of an enemy material, one for each combination of the highlight and
	/// hit-color flags.
	/// </summary>
	public class EnemyMaterialCacheEntry : IMaterialCacheEntry
	{

		private Material[] cache;

		/// <summary>
		/// Bit positions within the 2-bit cache index: bit 0 is highlight and bit 1 is hit color.
		/// </summary>
		private int highlightShift = 0;
		private int hitColorShift = 1;

		public EnemyMaterialCacheEntry ()
		{
			cache = new Material[4];
		}

		/// <summary>
		/// Maps the two flags to 0..3: (false,false)=0, (true,false)=1, (false,true)=2 and
		/// (true,true)=3, matching the four-slot array.
		/// </summary>
		private int calcIdx(bool _highlight, bool _hitcolor)
		{
			int idx = 0;
			if (_highlight) {
				idx = idx + (1 << highlightShift);
			}
			if (_hitcolor) {
				idx = idx + (1 << hitColorShift);
			}
			return idx;
		}

		public void Set(Material _material, bool _highlight, bool _hitColor)
		{
			int idx = calcIdx(_highlight, _hitColor);
			cache [idx] = _material;
		}

		public Material Get(bool _highlight, bool _hitColor)
		{
			int idx = calcIdx(_highlight, _hitColor);
			return cache [idx];
		}

		/// <summary>
		/// Creates the four variants. The highlight flag picks the shader and the hit-color flag
		/// sets the hit color factor to 0 or 1. The quality level is applied only after all four
		/// slots are filled, because it reads them back through Get.
		/// </summary>
		public void FillFromMaterial(Material _material)
		{
			ShaderManager sm = ShaderManager.Instance;
			Material newMat;

			newMat = new Material (_material);
			newMat.shader = sm.GetEnemyShader (false);
			newMat.SetFloat (ShaderManager.HitColorFactorId, 0f);
			this.Set (newMat, false, false);

			newMat = new Material (_material);
			newMat.shader = sm.GetEnemyShader (false);
			newMat.SetFloat (ShaderManager.HitColorFactorId, 1f);
			this.Set (newMat, false, true);

			newMat = new Material (_material);
			newMat.shader = sm.GetEnemyShader (true);
			newMat.SetFloat (ShaderManager.HitColorFactorId, 0f);
			this.Set (newMat, true, false);

			newMat = new Material (_material);
			newMat.shader = sm.GetEnemyShader (true);
			newMat.SetFloat (ShaderManager.HitColorFactorId, 1f);
			this.Set (newMat, true, true);

			MaterialManager.SetQualityMaterial (this.Get (false, false), QualityManager.Instance.CurrentConfig.QualityLevel);
			MaterialManager.SetQualityMaterial (this.Get (false, true), QualityManager.Instance.CurrentConfig.QualityLevel);
			MaterialManager.SetQualityMaterial (this.Get (true, false), QualityManager.Instance.CurrentConfig.QualityLevel);
			MaterialManager.SetQualityMaterial (this.Get (true, true), QualityManager.Instance.CurrentConfig.QualityLevel);
		}

		/// <summary>
		/// FillFromMaterial must have run first, since this changes the existing copies in place.
		/// Only the shader and quality level are reassigned; the hit color factor set earlier is
		/// kept.
		/// </summary>
		public void RefreshShaders()
		{
			ShaderManager sm = ShaderManager.Instance;

			this.Get (false, false).shader = sm.GetEnemyShader (false);
			this.Get (false, true).shader = sm.GetEnemyShader (false);
			this.Get (true, false).shader = sm.GetEnemyShader (true);
			this.Get (true, true).shader = sm.GetEnemyShader (true);

			MaterialManager.SetQualityMaterial (this.Get (false, false), QualityManager.Instance.CurrentConfig.QualityLevel);
			MaterialManager.SetQualityMaterial (this.Get (false, true), QualityManager.Instance.CurrentConfig.QualityLevel);
			MaterialManager.SetQualityMaterial (this.Get (true, false), QualityManager.Instance.CurrentConfig.QualityLevel);
			MaterialManager.SetQualityMaterial (this.Get (true, true), QualityManager.Instance.CurrentConfig.QualityLevel);
		}

	}

	/// <summary>
	/// Three copies of an environment material, one each for the default, fading and highlight
	/// states.
	/// </summary>
	public class EnvironmentMaterialCacheEntry : IMaterialCacheEntry
	{
		private Material defaultMaterial;
		private Material fadingMaterial;
		private Material highlightMaterial;

		public EnvironmentMaterialCacheEntry ()
		{
		}

		public void FillFromMaterial(Material _material)
		{
			ShaderManager sm = ShaderManager.Instance;

			defaultMaterial = new Material (_material);
			defaultMaterial.shader = sm.GetEnvironmentShader (EnvironmentMaterialState.Default);

			fadingMaterial = new Material (_material);
			fadingMaterial.shader = sm.GetEnvironmentShader (EnvironmentMaterialState.Fading);
			// The fading copy starts with its fader value at 0.
			fadingMaterial.SetFloat (ShaderManager.FaderId, 0F);

			highlightMaterial = new Material (_material);
			highlightMaterial.shader = sm.GetEnvironmentShader (EnvironmentMaterialState.Highlight);

			MaterialManager.SetQualityMaterial (defaultMaterial, QualityManager.Instance.CurrentConfig.QualityLevel);
			MaterialManager.SetQualityMaterial (fadingMaterial, QualityManager.Instance.CurrentConfig.QualityLevel);
			MaterialManager.SetQualityMaterial (highlightMaterial, QualityManager.Instance.CurrentConfig.QualityLevel);
		}
		public void RefreshShaders()
		{
			ShaderManager sm = ShaderManager.Instance;

			defaultMaterial.shader = sm.GetEnvironmentShader (EnvironmentMaterialState.Default);
			fadingMaterial.shader = sm.GetEnvironmentShader (EnvironmentMaterialState.Fading);
			highlightMaterial.shader = sm.GetEnvironmentShader (EnvironmentMaterialState.Highlight);

			MaterialManager.SetQualityMaterial (defaultMaterial, QualityManager.Instance.CurrentConfig.QualityLevel);
			MaterialManager.SetQualityMaterial (fadingMaterial, QualityManager.Instance.CurrentConfig.QualityLevel);
			MaterialManager.SetQualityMaterial (highlightMaterial, QualityManager.Instance.CurrentConfig.QualityLevel);
		}

		/// <summary>
		/// Any state other than Fading or Highlight falls back to the default copy.
		/// </summary>
		public Material Get(EnvironmentMaterialState _state)
		{
			if (_state == EnvironmentMaterialState.Fading) {
				return fadingMaterial;
			} else if (_state == EnvironmentMaterialState.Highlight) {
				return highlightMaterial;
			} else {
				return defaultMaterial;
			}
		}
	}

	/// <summary>
	/// A single plain copy that gets no shader swap and no quality setting, so refreshing it does
	/// nothing.
	/// </summary>
	public class ParallaxMaterialCacheEntry : IMaterialCacheEntry
	{
		private Material material;

		public ParallaxMaterialCacheEntry ()
		{
		}

		public void FillFromMaterial(Material _material)
		{
			material = new Material (_material);
		}

		public void RefreshShaders()
		{
		}

		public Material Get()
		{
			return material;
		}

	}

	/// <summary>
	/// A single copy that receives only the quality level and keeps the source shader.
	/// </summary>
	public class GenericMaterialCacheEntry : IMaterialCacheEntry
	{
		private Material material;

		public GenericMaterialCacheEntry ()
		{
		}

		public void FillFromMaterial(Material _material)
		{
			material = new Material (_material);

			MaterialManager.SetQualityMaterial (material, QualityManager.Instance.CurrentConfig.QualityLevel);
		}

		public void RefreshShaders()
		{
			MaterialManager.SetQualityMaterial (material, QualityManager.Instance.CurrentConfig.QualityLevel);
		}

		public Material Get()
		{
			return material;
		}
	}

	public class MaterialManager 
	{
		private static MaterialManager instance = null;
		/// <summary>
		/// Keyed by the instance ID of the source material passed in at registration.
		/// </summary>
		private Dictionary<int, IMaterialCacheEntry> cache;

		private MaterialManager ()
		{
			cache = new Dictionary<int, IMaterialCacheEntry> ();
		}

		private static void SetKeyword (Material _mat, string _keyword, bool _val)
		{
			if (_val) {
				_mat.EnableKeyword (_keyword);
			} else {
				_mat.DisableKeyword (_keyword);
			}
		}

		/// <summary>
		/// Stores the level as a shader property and enables the one keyword that matches it. For
		/// example, level 1 enables CF_QUALITY_Q2 and disables Q1 and Q3, while a level outside
		/// 0..2 disables all three.
		/// </summary>
		public static void SetQualityMaterial(Material _mat, int _level)
		{
			_mat.SetInt (aldetor.ShaderManager.QualityId, _level);
			SetKeyword (_mat, "CF_QUALITY_Q1", _level == 0);
			SetKeyword (_mat, "CF_QUALITY_Q2", _level == 1);
			SetKeyword (_mat, "CF_QUALITY_Q3", _level == 2);
		}

		public static MaterialManager Instance 
		{
			get
			{
				if (instance == null) 
				{
					instance = new MaterialManager ();
				}
				return instance;
			}
		}

		/// <summary>
		/// Registering the same source material again has no further effect. The first call builds
		/// the entry, and later calls return the same ID without rebuilding it, even when they ask
		/// for a different entry type.
		/// </summary>
		private int registerInternal<T> (Material _material) where T : IMaterialCacheEntry, new()
		{
			int id = _material.GetInstanceID ();
			if (!cache.ContainsKey (id)) {
				T item = new T ();
				item.FillFromMaterial (_material);
				cache.Add (id, item);
			}
			return id;
		}
			
		public int RegisterEnemyMaterial (Material _material)
		{
			return this.registerInternal<EnemyMaterialCacheEntry> (_material);
		}

		public int RegisterEnvironmentMaterial (Material _material)
		{
			return this.registerInternal<EnvironmentMaterialCacheEntry> (_material);
		}

		public int RegisterParallaxMaterial (Material _material)
		{
			return this.registerInternal<ParallaxMaterialCacheEntry> (_material);
		}

		public int RegisterGenericMaterial (Material _material)
		{
			return this.registerInternal<GenericMaterialCacheEntry> (_material);
		}

		public void RefreshShaders()
		{
			foreach (KeyValuePair<int,IMaterialCacheEntry> entry in cache) {
				entry.Value.RefreshShaders ();
			}
		}

		/// <summary>
		/// Returns null when the ID was never registered or was registered as another entry type,
		/// because the as-cast then gives null. The other Get methods below follow the same rules.
		/// </summary>
		public Material GetEnemyMaterial (int _oldMaterialId, bool _highlight, bool _hitColor)
		{
			if (cache.ContainsKey (_oldMaterialId)) {
				EnemyMaterialCacheEntry entry = cache[_oldMaterialId] as EnemyMaterialCacheEntry;
				if (entry != null) {
					return entry.Get (_highlight, _hitColor);
				}
			}
			return null;
		}

		public Material GetEnvironmentMaterial (int _oldMaterialId, EnvironmentMaterialState _state)
		{
			if (cache.ContainsKey (_oldMaterialId)) {
				EnvironmentMaterialCacheEntry entry = cache [_oldMaterialId] as EnvironmentMaterialCacheEntry;
				if (entry != null) {
					return entry.Get (_state);
				}
			}
			return null;
		}

		public Material GetParallaxMaterial (int _oldMaterialId)
		{
			if (cache.ContainsKey (_oldMaterialId)) {
				ParallaxMaterialCacheEntry entry = cache [_oldMaterialId] as ParallaxMaterialCacheEntry;
				if (entry != null) {
					return entry.Get ();
				}
			}
			return null;
		}

		public Material GetGenericMaterial (int _oldMaterialId)
		{
			if (cache.ContainsKey (_oldMaterialId)) {
				GenericMaterialCacheEntry entry = cache [_oldMaterialId] as GenericMaterialCacheEntry;
				if (entry != null) {
					return entry.Get ();
				}
			}
			return null;
		}
	}
}
