// Stand-in for Unity's UnityEngine.Rendering enums ReflectionProbeUsage and ShadowCastingMode.
namespace UnityEngine.Rendering
{
	public enum ReflectionProbeUsage
	{
		Off = 0
	}

	public enum ShadowCastingMode
	{
		Off = 0
	}
}
