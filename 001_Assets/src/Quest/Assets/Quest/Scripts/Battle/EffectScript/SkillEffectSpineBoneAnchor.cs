/*
 * Pins this object to a named bone of a Spine skeleton while enabled. OnTrigger builds a
 * SpineBonePosition helper for the current skeleton. Each enabled update copies the bone's world
 * position onto this object. It also copies the bone's rotation and scale, in local or world form,
 * when those options are not None. Skeleton and BoneName can be set from code. A new skeleton
 * takes effect at the next trigger, while a new bone name is used from the next update.
 */
using System;
using Spine.Unity;
using UnityEngine;

namespace Jallalio.Quest
{
    public class SkillEffectSpineBoneAnchor : SkillEventTimeEnable
    {
        public enum RotateType
        {
            /// <summary> ローテーション変えない </summary>
            None,

            /// <summary> ローカル 座標で </summary>
            Local,

            /// <summary> ワールド座標で </summary>
            World
        }

        public enum ScaleType
        {
            /// <summary> スケールを変えない </summary>
            None,

            /// <summary> ローカル座標で </summary>
            Local,

            /// <summary> ワールド座標で </summary>
            World
        }

        [SerializeField
            , Tooltip("対象のスパイン")]
        SkeletonRenderer skeleton = null;

        [SerializeField
            , Tooltip("回転タイプ")]
        RotateType rotationType = RotateType.None;

        [SerializeField
            , Tooltip("サイズタイプ")]
        ScaleType scaleType = ScaleType.None;

        /// <summary>
        /// Built only in OnTrigger, so it is null until the event has fired.
        /// </summary>
        SpineBonePosition bonePosition;

        [SerializeField
            , Tooltip("ボーン名")]
        String boneName = String.Empty;

        public string BoneName
        {
            get { return boneName; }
            set { boneName = value; }
        }

        public SkeletonRenderer Skeleton
        {
            get { return skeleton; }
            set { skeleton = value; }
        }

        protected override void OnTrigger()
        {
            bonePosition = new SpineBonePosition(skeleton);
        }

        protected override void OnUpdate()
        {
            if (!IsEventEnable)
            {
                return;
            }

            // Guards updates when no skeleton was assigned; the helper was still built at trigger
            // with that null.
            if (skeleton == null)
            {
                return;
            }
            transform.position = bonePosition.GetWorldPosition(boneName);

            // 回転角度
            switch (rotationType)
            {
                case RotateType.Local:
                    transform.rotation = bonePosition.GetLocalRotation(boneName);
                    break;
                case RotateType.World:
                    transform.rotation = bonePosition.GetWorldRotation(boneName);
                    break;
                // Unknown values fall through to None and leave the rotation unchanged.
                default:
                case RotateType.None:
                    break;
            }

            // サイズ
            switch (scaleType)
            {
                // None leaves the scale as it is. The World option still writes the bone's world
                // scale into localScale.
                case ScaleType.Local:
                    transform.localScale = bonePosition.GetLocalScale(boneName);
                    break;
                case ScaleType.World:
                    transform.localScale = bonePosition.GetWorldScale(boneName);
                    break;
            }
        }
    }
}
