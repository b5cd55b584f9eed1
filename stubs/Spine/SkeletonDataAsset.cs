// Stands in for spine-unity's SkeletonDataAsset: the skeleton data read from its JSON export (skeletonJSON), kept once read;
// a blank asset (absent art, no JSON) gives a blank skeleton, with an empty animation for each name asked.
using System.IO;
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonDataAsset : ScriptableObject
	{
		public AtlasAssetBase[] atlasAssets = new AtlasAssetBase[0];
		public float scale = 0.01f;
		public TextAsset skeletonJSON;
		SkeletonData skeletonData;
		AnimationStateData stateData;

		public SkeletonData GetSkeletonData(bool quiet)
		{
			if (skeletonData == null)
			{
				skeletonData = skeletonJSON == null ? new SkeletonData { blank = true } : new SkeletonJson { Scale = scale }.ReadSkeletonData(new StringReader(skeletonJSON.text));
				stateData = new AnimationStateData(skeletonData);
			}
			return skeletonData;
		}

		public AnimationStateData GetAnimationStateData()
		{
			GetSkeletonData(false);
			return stateData;
		}
	}

	public class AtlasAssetBase : ScriptableObject
	{
		public Material[] materials = new Material[0];
	}
}
