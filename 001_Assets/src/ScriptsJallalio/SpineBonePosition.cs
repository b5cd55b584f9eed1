/*
 * Reads the position, rotation and scale of named bones in a Spine skeleton, finding each bone by
 * name once and caching it. World positions are converted through the parent transform given at
 * construction. Clear empties the cache, so bones are searched for again.
 */
using Spine;
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;

namespace Jallalio
{
    public class SpineBonePosition
    {
        private Transform parent;
        private ExposedList<Bone> boneList;
        private Dictionary<string, Bone> boneCache = new Dictionary<string, Bone>();

        public SpineBonePosition(SkeletonRenderer skeleton)
        {
            parent = skeleton.transform;

            // With no skeleton, boneList stays null and GetBone returns null for every name.
            if(skeleton.Skeleton == null)
            {
                Debug.LogWarning("Skeletonがnull : " + skeleton.name, skeleton);
                return;
            }

            boneList = skeleton.Skeleton.Bones;
        }

        public SpineBonePosition(Transform parent, Skeleton skeleton)
        {
            this.parent = parent;
            boneList = skeleton.Bones;
        }

        public void Clear()
        {
            boneCache.Clear();
        }

        public Bone GetBone(string boneName)
        {
            if (boneList == null)
                return null;

            // The linear search runs only on a cache miss; a name with no matching bone is not
            // cached, so the indexer below throws KeyNotFoundException.
            if (!boneCache.ContainsKey(boneName))
            {
                foreach(var bone in boneList)
                {
                    if(bone.Data.Name == boneName)
                    {
                        boneCache.Add(boneName, bone);
                        break;
                    }
                };
            }
            
            return boneCache[boneName];
        }

        public Vector3 GetWorldPosition(string boneName)
        {
            var bone = GetBone(boneName);
            return bone.GetWorldPosition(parent);
        }

        public Vector3 GetGraphicsWorldPosition(string boneName)
        {
            var bone = GetBone(boneName);
            // Multiplies the bone's world coordinates by 100, with z at 0, and ignores the parent
            // transform; WorldX 1.5 and WorldY -2 give (150, -200, 0).
            var pixelPosition = new Vector3(bone.WorldX, bone.WorldY) * 100f;
            return pixelPosition;
        }


        public Vector3 GetLocalPosition(string boneName)
        {
            var bone = GetBone(boneName);
            return bone.GetLocalPosition();
        }

        public Quaternion GetLocalRotation(string boneName) {
            var bone = GetBone(boneName);
            return bone.GetLocalQuaternion();
        }

        public Quaternion GetWorldRotation(string boneName) {
            var bone = GetBone(boneName);
            return bone.GetQuaternion();
        }

        public Vector2 GetLocalScale(string boneName) {
            var bone = GetBone(boneName);
            // Local scale is the bone's own ScaleX and ScaleY; GetWorldScale below reads the
            // world-space values.
            return new Vector2(bone.ScaleX, bone.ScaleY);
        }

        public Vector2 GetWorldScale(string boneName) {
            var bone = GetBone(boneName);
            return new Vector2(bone.WorldScaleX, bone.WorldScaleY);
        }
    }
}
