// Stand-in for UnityEngine.AnimationClip: an asset that nothing plays.
namespace UnityEngine {
	public class AnimationClip : Object { }
}
