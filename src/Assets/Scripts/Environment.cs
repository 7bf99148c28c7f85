using System.Collections.Generic;
using UnityEngine;
using aldetor.util;

namespace aldetor
{
	/// <summary>
	/// Scenery of a mission. Its mesh renderers use the MaterialManager's environment materials and fade between
	/// the default and the highlight look (tactic and time-shift mode); EnvironmentManagerBehaviour drives the fades.
	/// </summary>
	public class Environment : MonoBehaviour
	{
		private static List<Environment> all = new List<Environment>();

		private MeshRenderer[] renderers;
		private int[] materialIds;
		private bool highlighted;
		private float fade;
		private ValueEasing fadeEasing;

		void Awake()
		{
			renderers = GetComponentsInChildren<MeshRenderer>();
			materialIds = new int[renderers.Length];
			for (int i = 0; i < renderers.Length; i++)
			{
				materialIds[i] = MaterialManager.Instance.RegisterEnvironmentMaterial(renderers[i].sharedMaterial);
			}
			setMaterials(EnvironmentMaterialState.Default);
			all.Add(this);
		}

		void OnDestroy()
		{
			all.Remove(this);
		}

		/// <summary>Fades to the highlight (or back to the default) look within _duration seconds.</summary>
		public void SetHighlight(bool _highlight, float _duration)
		{
			highlighted = _highlight;
			fadeEasing = new ValueEasing(fade, _highlight ? 1f : 0f, _duration, EasingEquations.CubicEaseOut);
			setMaterials(EnvironmentMaterialState.Fading);
		}

		public static void UpdateAll(float _deltaTime)
		{
			for (int i = 0; i < all.Count; i++)
			{
				all[i].updateFade(_deltaTime);
			}
		}

		private void updateFade(float _deltaTime)
		{
			if (fadeEasing == null)
			{
				return;
			}
			fadeEasing.Increase(_deltaTime);
			fade = fadeEasing.Current;
			for (int i = 0; i < renderers.Length; i++)
			{
				renderers[i].sharedMaterial.SetFloat(ShaderManager.FaderId, fade);
			}
			if (fadeEasing.EndReached)
			{
				fadeEasing = null;
				setMaterials(highlighted ? EnvironmentMaterialState.Highlight : EnvironmentMaterialState.Default);
			}
		}

		private void setMaterials(EnvironmentMaterialState _state)
		{
			for (int i = 0; i < renderers.Length; i++)
			{
				renderers[i].sharedMaterial = MaterialManager.Instance.GetEnvironmentMaterial(materialIds[i], _state);
			}
		}
	}
}
