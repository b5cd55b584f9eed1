// Stands in for spine-unity's SkeletonRenderer: builds a Skeleton from its SkeletonDataAsset (Initialize) and keeps it;
// nothing is drawn.
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonRenderer : MonoBehaviour
	{
		public SkeletonDataAsset skeletonDataAsset;
		[System.NonSerialized] public bool valid;
		[System.NonSerialized] public Skeleton skeleton;

		public Skeleton Skeleton
		{
			get
			{
				Initialize(false);
				return skeleton;
			}
		}

		public virtual void Awake()
		{
			Initialize(false);
		}

		public virtual void ClearState()
		{
			valid = false;
			skeleton = null;
		}

		public virtual void Initialize(bool overwrite)
		{
			if (valid && !overwrite) return;
			ClearState();
			if (skeletonDataAsset == null) return;
			var skeletonData = skeletonDataAsset.GetSkeletonData(false);
			valid = true;
			skeleton = new Skeleton(skeletonData);
			skeleton.UpdateWorldTransform();
		}
	}
}
