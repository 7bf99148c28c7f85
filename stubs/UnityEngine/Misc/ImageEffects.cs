// Stand-in for Unity's UnityStandardAssets.ImageEffects.PostEffectsBase and BloomOptimized: components that only get switched on and off.
namespace UnityStandardAssets.ImageEffects
{
	public class PostEffectsBase : UnityEngine.MonoBehaviour
	{
	}

	public class BloomOptimized : PostEffectsBase
	{
	}
}
