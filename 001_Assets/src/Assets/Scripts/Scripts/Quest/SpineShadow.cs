/*
 * Attaches a shadow prefab under a Spine skeleton and makes it follow the skeleton's shadow bone.
 * Create loads the prefab, instantiates it as a child of the skeleton, resets its transform and
 * assigns the skeleton.
 */
using Spine.Unity;
using UnityEngine;

namespace Jallalio.Quest
{
    public class SpineShadow : MonoBehaviour
    {
        [SerializeField]
        private SkeletonAnimator skeleton;

        private Spine.Bone bone;

        public static SpineShadow Create(SkeletonAnimator skeleton)
        {
            var original = ResourceLoader.Load<GameObject>("Prefabs/Quest/Effects/Shadow").GetComponent<SpineShadow>();
            var instance = Instantiate(original, skeleton.transform);
            instance.transform.ResetTRS();
            instance.Skeleton = skeleton;
            return instance;
        }
        
        public SkeletonAnimator Skeleton
        {
            get { return skeleton; }
            set { skeleton = value; }
        }

        private void Start()
        {
            var pos = new SpineBonePosition(skeleton);
            bone = pos.GetBone(Constants.SPINE_BORN_SHADOW_POINT);
        }

        /// <summary>
        /// The bone is looked up again every frame, and its world position, rotation and X/Y scale
        /// are copied. If the bone is not found, the shadow keeps its last transform.
        /// </summary>
        private void LateUpdate()
        {
            var pos = new SpineBonePosition(skeleton);
            bone = pos.GetBone(Constants.SPINE_BORN_SHADOW_POINT);

            if (bone == null)
                return;

            transform.position = bone.GetWorldPosition(skeleton.transform);
            transform.rotation = bone.GetQuaternion();
            transform.localScale = new Vector3(bone.ScaleX, bone.ScaleY, 1);
        }
    }
}
