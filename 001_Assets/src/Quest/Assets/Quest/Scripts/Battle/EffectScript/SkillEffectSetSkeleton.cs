/*
 * Swaps the skeleton data of targetAnimator for the enemy skill skeleton belonging to the user's
 * avatar name. When the asset bundle is already loaded, the asset is assigned and the animator is
 * initialized at once. Otherwise the asset is loaded asynchronously through UniRx and applied when
 * it arrives. The subscription is bound to this GameObject with AddTo, so it is disposed when the
 * object is destroyed.
 */
using System;
using Spine.Unity;
using UniRx;
using UnityEngine;

namespace Jallalio.Quest
{
    public class SkillEffectSetSkeleton : SkillEventTimeTrigger
    {
        [SerializeField]
        private SkeletonAnimator targetAnimator = null;

        protected override void OnTrigger()
        {
            string path = AssetPath.GetEnemySkillSkeletonDataPath(Effect.User.AvatarName);

            if (AssetBundleManagerEx.IsAssetLoaded(path))
            {
                // キャッシュにあれば SkeletonDate を割り当てて、キャッシャに読み込む.
                targetAnimator.skeletonDataAsset = ResourceLoader.LoadFromAssetBundle<SkeletonDataAsset>(path, gameObject);

                // Initialize(true) rebuilds the animator from the new data, and Update applies it
                // right away.
                targetAnimator.Initialize(true);
                targetAnimator.Update();
            }
            else
            {
                // キャッシュにない場合は非同期読み込みを行う.
                ResourceLoader.LoadFromAssetBundleAsync<SkeletonDataAsset>(path, gameObject, false, false, LoadPriority.Normal)
                .Subscribe(data =>
                {
                    targetAnimator.skeletonDataAsset = data;
                    targetAnimator.Initialize(true);
                    targetAnimator.Update();
                })
                .AddTo(gameObject);
            }
        }
    }
}
