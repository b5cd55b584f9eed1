// Stands in for spine-unity's SkeletonAnimator: a SkeletonRenderer posed by a Unity Animator; the stand-in keeps the
// skeleton's world transforms current each frame.
namespace Spine.Unity
{
	public class SkeletonAnimator : SkeletonRenderer
	{
		public void Update()
		{
			if (!valid) return;
			skeleton.UpdateWorldTransform();
		}
	}
}
