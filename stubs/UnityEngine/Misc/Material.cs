// Stand-in for Unity's UnityEngine.Material, Shader, Mesh, MeshFilter and Sprite: assets that keep their values; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; name = source.name; }

		public Shader shader { get; set; }

		public void SetFloat(string name, float value) { }
		public void SetFloat(int nameID, float value) { }
		public void SetInt(int nameID, int value) { }
		public void EnableKeyword(string keyword) { }
		public void DisableKeyword(string keyword) { }
	}

	public class Shader : Object
	{
		private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

		/// <summary>The shader of that name (one per name).</summary>
		public static Shader Find(string name)
		{
			// An unknown name makes a new shader here, unlike Unity's Shader.Find, which returns
			// null when no shader has that name.
			if (!shaders.TryGetValue(name, out Shader s)) shaders[name] = s = new Shader { name = name };
			return s;
		}

		public static int PropertyToID(string name)
		{
			if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
			return id;
		}
	}

	public class Mesh : Object
	{
		[field: SerializeField] public Vector3[] vertices { get; set; } = Array.Empty<Vector3>();
		[field: SerializeField] public Vector3[] normals { get; set; } = Array.Empty<Vector3>();
		[field: SerializeField] public Vector4[] tangents { get; set; } = Array.Empty<Vector4>();
	}

	public class MeshFilter : Component
	{
		[field: SerializeField] public Mesh sharedMesh { get; set; }
	}

	public class Sprite : Object
	{
		/// <summary>The sprite's pixel rectangle (set by the host).</summary>
		[field: SerializeField] public Rect rect { get; set; }
	}
}
