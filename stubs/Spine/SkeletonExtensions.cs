// Stands in for spine-unity's SkeletonExtensions: a bone's pose in Unity terms.
using UnityEngine;

namespace Spine.Unity
{
	public static class SkeletonExtensions
	{
		public static Vector3 GetWorldPosition(this Bone bone, Transform spineGameObjectTransform)
		{
			return spineGameObjectTransform.TransformPoint(new Vector3(bone.WorldX, bone.WorldY));
		}

		public static Vector3 GetLocalPosition(this Bone bone)
		{
			return new Vector3(bone.X, bone.Y);
		}

		public static Quaternion GetQuaternion(this Bone bone)
		{
			float halfRotation = Mathf.Atan2(bone.C, bone.A) * 0.5f;
			return new Quaternion(0, 0, Mathf.Sin(halfRotation), Mathf.Cos(halfRotation));
		}

		public static Quaternion GetLocalQuaternion(this Bone bone)
		{
			float halfRotation = bone.Rotation * Mathf.Deg2Rad * 0.5f;
			return new Quaternion(0, 0, Mathf.Sin(halfRotation), Mathf.Cos(halfRotation));
		}
	}
}
