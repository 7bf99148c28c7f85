// Stand-in for Unity's UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer, SpriteRenderer and LineRenderer: keep their settings, draw nothing.
using System;
using UnityEngine.Rendering;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[NonSerialized] private Material instance;

		[field: SerializeField] public bool enabled { get; set; } = true;
		[field: SerializeField] public Material sharedMaterial { get; set; }
		[field: SerializeField] public bool receiveShadows { get; set; } = true;
		[field: SerializeField] public ShadowCastingMode shadowCastingMode { get; set; }
		[field: SerializeField] public ReflectionProbeUsage reflectionProbeUsage { get; set; }
		[field: SerializeField] public bool useLightProbes { get; set; } = true;

		/// <summary>Where the renderer is; there is no mesh to give it a size.</summary>
		public Bounds bounds => new Bounds(transform.position, Vector3.zero);

		/// <summary>This renderer's own copy of the shared material, made on first use (as in Unity).</summary>
		public Material material
		{
			get
			{
				if (instance == null && sharedMaterial != null) sharedMaterial = instance = new Material(sharedMaterial);
				return sharedMaterial;
			}
			set { sharedMaterial = instance = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
	}

	public class LineRenderer : Renderer
	{
		[field: SerializeField] public bool useWorldSpace { get; set; } = true;

		public void SetColors(Color start, Color end) { }
		public void SetPositions(Vector3[] positions) { }
		public void SetVertexCount(int count) { }
		public void SetWidth(float start, float end) { }
	}
}
