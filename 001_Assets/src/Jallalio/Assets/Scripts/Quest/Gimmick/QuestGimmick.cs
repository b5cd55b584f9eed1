/*
 * Scene component for a gimmick outside boss battles. Create instantiates the gimmick prefab from
 * an asset bundle that must already be loaded, then attaches its master and detail rows.
 * PlaySuccess and PlayFailed set an animator trigger and return an observable that emits once
 * after the length of the state the animator enters. PlaySE hands off to an optional
 * QuestGimmickSE on the same object.
 */
namespace Jallalio.Quest
{
    using System;
    using UniRx;
    using UnityEngine;

    /// <summary>
    /// ギミックの player側のデータ
    /// ボス決戦以外
    /// </summary>
    public class QuestGimmick : MonoBehaviour
    {
        /// <summary>
        /// Trigger names passed to the animator; the prefab's Animator controller must have
        /// matching parameters.
        /// </summary>
        private static readonly string SUCCESS_TRIGGER_NAME = "Success";

        private static readonly string FAILED_TRIGGER_NAME = "Failed";

        [SerializeField]
        private Animator animator;

        /// <summary>
        /// gimmick
        /// </summary>
        public Master.QuestGimmick Gimmick { get; private set; }

        /// <summary>
        /// gimmick_detail
        /// </summary>
        public Master.QuestGimmickDetail GimmickDetail { get; private set; }

        /// <summary>
        /// 生成
        /// </summary>
        /// <param name="parent">親</param>
        /// <param name="gimmickId">gimmick id</param>
        /// <param name="gimmickDetailId">gimmick_detail id</param>
        /// <returns>ギミック</returns>
        public static QuestGimmick Create(Transform parent, int gimmickId, int gimmickDetailId)
        {
            var path = AssetPath.GetGimmickPrefabPath(gimmickId);
            QuestGimmick questGimmick = null;
            // When the bundle asset is not loaded, no rows are set; an error is logged and null is
            // returned.
            if (AssetBundleManagerEx.IsAssetLoaded(path))
            {
                var prefab = ResourceLoader.LoadFromAssetBundle<GameObject>(path, QuestManager.Instance.gameObject);
                prefab = Instantiate(prefab, parent);
                questGimmick = prefab.GetComponent<QuestGimmick>();
                questGimmick.Gimmick = Master.QuestGimmick.Get(gimmickId);
                questGimmick.GimmickDetail = Master.QuestGimmickDetail.Get(gimmickId, gimmickDetailId);
            }

            if (questGimmick == null)
            {
                Debug.LogError($"ギミックが存在しません. gimmick_id{gimmickId}");
            }

            return questGimmick;
        }

        /// <summary>
        /// 成功演出
        /// </summary>
        /// <returns>Observable</returns>
        public IObservable<Unit> PlaySuccess()
        {
            return Play(SUCCESS_TRIGGER_NAME);
        }

        /// <summary>
        /// 失敗演出
        /// </summary>
        /// <returns>Observable</returns>
        public IObservable<Unit> PlayFailed()
        {
            return Play(FAILED_TRIGGER_NAME);
        }

        /// <summary>
        /// 演出
        /// </summary>
        /// <returns>Observable</returns>
        private IObservable<Unit> Play(string param)
        {
            // 演出終了時間
            animator.SetTrigger(param);
            // Update(0) applies the trigger at once, so the state info read next describes the
            // state after the trigger rather than the one before it.
            animator.Update(0);
            var info = animator.GetCurrentAnimatorStateInfo(0);
            // The length is captured when Play is called, but each subscription starts its own
            // timer. It emits one Unit and completes, and disposing the subscription cancels the
            // timer.
            return Observable.Create<Unit>(observer => Observable.Timer(System.TimeSpan.FromSeconds(info.length)).Subscribe(t =>
            {
                observer.OnNext(Unit.Default);
                observer.OnCompleted();
            }));
        }

        /// <summary>
        /// 演出のSE再生
        /// </summary>
        public void PlaySE()
        {
            // Looked up on every call; gimmicks without a QuestGimmickSE just play no sound.
            var gimmickSE = GetComponent<QuestGimmickSE>();
            if (gimmickSE == null)
            {
                return;
            }

            gimmickSE.PlaySE();
        }
    }
}
