// Stands in for spine-unity's SkeletonGraphic: a UI graphic holding a Skeleton and an AnimationState built from its
// SkeletonDataAsset; Update advances the state by the frame's time and applies it (raising the track events); no mesh is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
	public class SkeletonGraphic : MaskableGraphic
	{
		public SkeletonDataAsset skeletonDataAsset;
		public string startingAnimation;
		public bool startingLoop;
		protected Skeleton skeleton;
		protected AnimationState state;
		Mesh lastMesh;

		public bool IsValid { get { return skeleton != null; } }
		public Skeleton Skeleton { get { Initialize(false); return skeleton; } }
		public SkeletonData SkeletonData { get { Initialize(false); return skeleton == null ? null : skeleton.Data; } }
		public AnimationState AnimationState { get { Initialize(false); return state; } }

		public override Texture mainTexture
		{
			get
			{
				if (skeletonDataAsset == null || skeletonDataAsset.atlasAssets.Length == 0 || skeletonDataAsset.atlasAssets[0].materials.Length == 0) return null;
				return skeletonDataAsset.atlasAssets[0].materials[0].mainTexture;
			}
		}

		protected override void Awake()
		{
			base.Awake();
			if (!IsValid) Initialize(false);
		}

		public virtual void Update()
		{
			Update(Time.deltaTime);
		}

		public virtual void Update(float deltaTime)
		{
			if (!IsValid) return;
			skeleton.Update(deltaTime);
			state.Update(deltaTime);
			state.Apply(skeleton);
			skeleton.UpdateWorldTransform();
		}

		void Clear()
		{
			skeleton = null;
			state = null;
			lastMesh = null;
		}

		public void Initialize(bool overwrite)
		{
			if (IsValid && !overwrite) return;
			Clear();
			if (skeletonDataAsset == null) return;
			var skeletonData = skeletonDataAsset.GetSkeletonData(false);
			state = new AnimationState(skeletonDataAsset.GetAnimationStateData());
			skeleton = new Skeleton(skeletonData);
			if (!string.IsNullOrEmpty(startingAnimation))
			{
				state.SetAnimation(0, startingAnimation, startingLoop);
				Update(0);
			}
		}

		/// <summary>
		/// Only an empty Mesh is made here; spine-unity's UpdateMesh fills the mesh from the
		/// skeleton's attachments.
		/// </summary>
		public void UpdateMesh()
		{
			if (!IsValid) return;
			skeleton.UpdateWorldTransform();
			lastMesh = new Mesh();
		}

		public Mesh GetLastMesh() { return lastMesh; }
	}
}
