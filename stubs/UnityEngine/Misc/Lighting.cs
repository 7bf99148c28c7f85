// Stand-in for Unity's UnityEngine.Light, LensFlare, RenderSettings, QualitySettings, AnisotropicFiltering and Gizmos: keep their values, render nothing.
namespace UnityEngine
{
	public class Light : Behaviour
	{
		[field: SerializeField] public float intensity { get; set; } = 1f;
	}

	public class LensFlare : Behaviour
	{
	}

	public static class RenderSettings
	{
		public static Color fogColor { get; set; }
		public static float ambientIntensity { get; set; } = 1f;
	}

	public enum AnisotropicFiltering
	{
		Disable = 0,
		Enable = 1
	}

	public static class QualitySettings
	{
		/// <summary>
		/// Any int is kept here; Unity accepts only 0, 2, 4 or 8 and rounds other values.
		/// </summary>
		public static int antiAliasing { get; set; }
		public static AnisotropicFiltering anisotropicFiltering { get; set; }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static Matrix4x4 matrix { get; set; }

		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
