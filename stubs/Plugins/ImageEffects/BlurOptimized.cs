// Stand-in for Unity Standard Assets' ImageEffects (BlurOptimized, PostEffectsBase): plain MonoBehaviours, nothing is drawn (see README).
using UnityEngine;

namespace UnityStandardAssets.ImageEffects {
	/// <summary>Base of the camera post effects.</summary>
	public class PostEffectsBase : MonoBehaviour {
	}

	/// <summary>Blurs the camera image while enabled (the game turns it on behind popups).</summary>
	public class BlurOptimized : PostEffectsBase {
	}
}
