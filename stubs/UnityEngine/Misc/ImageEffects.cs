// Stand-in for Unity's UnityStandardAssets.ImageEffects.BloomOptimized: a component that only gets switched on and off.
namespace UnityStandardAssets.ImageEffects
{
	public class BloomOptimized : UnityEngine.MonoBehaviour
	{
	}
}
