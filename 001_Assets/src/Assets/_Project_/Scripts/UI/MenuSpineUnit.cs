/*
 * Shows a Spine character on a menu, loaded by avatar name or by a unit ID turned into a string.
 * Create instantiates the prefab and calls SetUnit, which cancels any load still pending and
 * starts SetUnitAsync. That hides the skeleton, loads the skeleton data through PreLoad and
 * GetPath, then shows it playing idle. Facing right uses a separate right-facing bundle when one
 * exists, and otherwise the default art turned 180 degrees. SwitchAnimation steps from idle to run
 * to a one-shot win that falls back to idle.
 */
using System;
using Spine.Unity;
using UniRx;
using UnityEngine;

namespace Jallalio
{
    public class MenuSpineUnit : MonoBehaviour
    {
        public static readonly string AnimNameIdle = "idle";
        public static readonly string AnimNameRun = "run";
        public static readonly string AnimNameWin = "win";
        
        [SerializeField] private SkeletonGraphic skeleton;
        [SerializeField] private UI.ButtonEx btn;

        private AnimType animState = AnimType.Idle;
        private DirectionType direction = DirectionType.Default;
        private IDisposable disposable;

        public enum AnimType
        {
            Idle,
            Run,
            Win
        }

        public enum DirectionType
        {
            Default,
            Right,
        }

        public static MenuSpineUnit Create(Transform parent, int unitId, bool IsRightDirection = false)
        {
            return Create(parent, unitId.ToString(), IsRightDirection);
        }
        
        public static MenuSpineUnit Create(Transform parent, string avatarName, bool IsRightDirection = false)
        {
            var prefab = ResourceLoader.Load<MenuSpineUnit>("Prefabs/MenuSpineUnit");
            var ins = Instantiate(prefab, parent);
            ins.transform.ResetTRS();
            ins.SetUnit(avatarName, IsRightDirection);
            return ins;
        }

        public static string GetPath(string avatarName, bool IsRightDirection = false)
        {
            // With avatar 12 facing right and a bundle name containing menuspineunitright/12/,
            // this gives MenuSpineUnitRight/12/12_SkeletonData; otherwise it gives
            // MenuSpineUnit/12/12_SkeletonData.
            if (IsRightDirection && ExistsRightDirectionDirectory(avatarName))
            {
                return $"MenuSpineUnitRight/{avatarName}/{avatarName}_SkeletonData";
            }
            
            return $"MenuSpineUnit/{avatarName}/{avatarName}_SkeletonData";
        }

        private static bool ExistsRightDirectionDirectory(string avatarName)
        {
            // Matches a lowercase folder prefix followed by the avatar name exactly as given.
            var existsRightDirectionDirectory = Array.Exists(
                AssetBundleManagerEx.AllAssetBundles,
                name => name.Contains($"menuspineunitright/{avatarName}/"));
            
            return existsRightDirectionDirectory;
        }

        public static IObservable<SkeletonDataAsset> PreLoad(int unitId, GameObject reference, bool IsRightDirection = false)
        {
            return PreLoad(unitId.ToString(), reference, IsRightDirection);
        }
        public static IObservable<SkeletonDataAsset> PreLoad(string avatarName, GameObject reference, bool IsRightDirection = false)
        {
            // Passes the loaded asset on and completes; disposing this subscription disposes the
            // load's subscription.
            return Observable.Create<SkeletonDataAsset>(
                observer =>
                {
                    var assetBundleName = GetPath(avatarName, IsRightDirection);
                    return ResourceLoader.LoadFromAssetBundleAsync<SkeletonDataAsset>(assetBundleName, reference)
                        .Subscribe(data =>
                        {
                            observer.OnNext(data);
                            observer.OnCompleted();
                        });
                });
        }

        public SkeletonGraphic Skeleton => skeleton;
        public UI.ButtonEx Button => btn;
        
        /// <summary>
        /// 스켈레탄 클릭 시
        /// </summary>
        public IObservable<MenuSpineUnit> OnClick => btn.OnClickAsObservable().Select(_ => this);

        public void SetUnit(int unitId, bool IsRightDirection = false)
        {
            // Only ever sets Right, so passing false keeps a Right direction set by an earlier
            // call.
            if (IsRightDirection)
            {
                direction = DirectionType.Right;
            }
            
            // Cancels the previous load so that a slower, earlier avatar can't replace this one
            // when it finishes.
            disposable.DisposeSafe();
            disposable = SetUnitAsync(unitId).Subscribe();
        }
        
        public void SetUnit(string avatarName, bool IsRightDirection = false)
        {
            if (IsRightDirection)
            {
                direction = DirectionType.Right;
            }
            
            disposable.DisposeSafe();
            disposable = SetUnitAsync(avatarName).Subscribe();
        }

        public IObservable<Unit> SetUnitAsync(int unitId)
        {
            return SetUnitAsync(unitId.ToString());
        }
        
        public IObservable<Unit> SetUnitAsync(string avatarName)
        {
            // Hides the skeleton at call time, before anything subscribes; an empty name leaves it
            // hidden.
            skeleton.gameObject.SetActive(false);
            
            if (string.IsNullOrEmpty(avatarName))
                return Observable.ReturnUnit();

            var IsRightDirection = false;
            if (direction == DirectionType.Right)
            {
                IsRightDirection = true;

                // There is no right-facing art, so the default art is mirrored by turning it 180
                // degrees about Y.
                if (!ExistsRightDirectionDirectory(avatarName))
                {
                    skeleton.gameObject.transform.rotation = Quaternion.Euler(0f,180f,0f);   
                }
            }
            
            return Observable.Create<Unit>(observer =>
            {
                return PreLoad(avatarName, gameObject, IsRightDirection)
                    .Subscribe(data =>
                    {
                        skeleton.skeletonDataAsset = data;

                        // Reinitialises with the new data so the animation state belongs to it.
                        skeleton.Initialize(true);

                        SetAnimation(AnimType.Idle);
                        // Updates once so the idle pose is applied before the object is made
                        // visible.
                        skeleton.Update();

                        skeleton.gameObject.SetActive(true);
                        
                        animState = AnimType.Idle;

                        observer.OnNext(Unit.Default);
                        observer.OnCompleted();
                    });
            });
        }

        public void SetAnimation(AnimType animType)
        {
            // Does nothing until the skeleton has an animation state.
            if (skeleton == null || skeleton.AnimationState == null) return;
            switch (animType)
            {
                case AnimType.Idle:
                    skeleton.AnimationState.SetAnimation(0, AnimNameIdle, true);
                    break;
                case AnimType.Run:
                    skeleton.AnimationState.SetAnimation(0, AnimNameRun, true);
                    break;
                case AnimType.Win:
                    // Win plays once on track 0, then idle is queued to loop, with the win entry's
                    // AnimationEnd as its delay.
                    var entry = skeleton.AnimationState.SetAnimation(0, AnimNameWin, false);
                    skeleton.AnimationState.AddAnimation(0, AnimNameIdle, true, entry.AnimationEnd);
                    break;
            }
        }

        public void SwitchAnimation()
        {
            switch (animState)
            {
                case AnimType.Idle:
                    SetAnimation(AnimType.Run);
                    animState = AnimType.Run;
                    break;
                case AnimType.Run:
                    SetAnimation(AnimType.Win);
                    // Win returns to idle by itself, so the state is recorded as Idle and the next
                    // call starts the cycle again.
                    animState = AnimType.Idle;
                    break;
                case AnimType.Win:
                    break;
            }
        }

        private void OnDestroy()
        {
            // Stops a load still pending so its callback doesn't touch a destroyed object.
            disposable.DisposeSafe();
        }
    }
}
