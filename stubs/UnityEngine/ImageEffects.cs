// Stand-in for the standard-assets image effects: the blur keeps only its enabled state.
namespace UnityStandardAssets.ImageEffects
{
	public class PostEffectsBase : UnityEngine.MonoBehaviour
	{
	}

	public class BlurOptimized : PostEffectsBase
	{
	}
}
