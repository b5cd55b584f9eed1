/*
 * Places and shakes the quest camera. Every position it sets goes through ToPos, which raises y by
 * QuestCameraManager.BottomSpace, so that manager's Awake must already have run. InitPosition sets
 * a fixed starting x from the action type. UpdatePosition follows a target only when the target is
 * not too far to the right, then offsets it and clamps y by action id. Shake uses DOTween to move
 * the separate shakeObject transform, not this one.
 */
namespace Jallalio.Quest
{
    using DG.Tweening;
    using UnityEngine;

    /// <summary>
    /// クエストカメラ
    /// </summary>
    public class QuestCamera : MonoBehaviour
    {
        /// <summary>
        /// ターゲットとの距離
        /// </summary>
        private const int TARGET_DISTANCE = 2;

        /// <summary>
        /// カメラZ軸
        /// </summary>
        private const int POS_Z = -100;

        /// <summary>
        /// シェイクの時間
        /// </summary>
        private const float SHAKE_DURATION = 0.2f;

        /// <summary>
        /// シェイクの振動数
        /// </summary>
        private const int SHAKE_VIBRATO = 15;

        /// <summary>
        /// シェイクのランダム性
        /// </summary>
        private const int SHAKE_RANDOMESS = 0;

        /// <summary>
        /// 振動ストレングス
        /// </summary>
        private readonly Vector3 SHAKE_STRENGTH = new Vector3(0.1f, 0f, 0f);

        /// <summary>
        /// シェイク動作対象カメラ
        /// </summary>
        [SerializeField]
        private Transform shakeObject;

        /// <summary>
        /// 向いている方向の取得に使う
        /// </summary>
        [SerializeField]
        private Camera targetCamera;

        /// <summary>
        /// 現在のシェイクしてるTweener
        /// </summary>
        private Tweener tweenerShake;

        /// <summary>
        /// カメラ
        /// </summary>
        public Camera Camera => targetCamera;

        /// <summary>
        /// 小ワザ用カメラ位置の調整
        /// </summary>
        /// <param name="pos">位置</param>
        /// <returns>カメラ用座標</returns>
        private Vector3 ToPos(Vector3 pos)
        {
            return ToPos(pos.x, pos.y, pos.z);
        }

        /// <summary>
        /// 小ワザ用カメラ位置の調整
        /// </summary>
        /// <param name="x">X</param>
        /// <param name="y">Y</param>
        /// <param name="z">Z</param>
        /// <returns>カメラ用座標</returns>
        private Vector3 ToPos(float x, float y, float z)
        {
            // Raises y by BottomSpace. For example, with BottomSpace 0.25, (2, 0, -100) becomes
            // (2, 0.25, -100).
            return new Vector3(x, y + QuestCameraManager.Instance.BottomSpace, z);
        }

        /// <summary>
        /// カメラの初期位置の調整
        /// </summary>
        /// <param name="actionType">アクションの種類</param>
        public void InitPosition(ActorActionType actionType)
        {
            // Barricade, Arch, None2F and None start at x = 2 (TARGET_DISTANCE); every other type
            // starts at x = 12. Both use z = -100 in local space.
            switch (actionType)
            {
                case ActorActionType.Barricade:
                case ActorActionType.Arch:
                case ActorActionType.None2F:
                case ActorActionType.None:
                    transform.localPosition = ToPos(TARGET_DISTANCE, 0, POS_Z);
                    break;
                default:
                    transform.localPosition = ToPos(12f, 0, POS_Z);
                    break;
            }
        }

        /// <summary>
        /// ターゲットとしたActorにカメラを向ける
        /// </summary>
        /// <param name="actionId">actionId</param>
        /// <param name="targetPosition">targetPosition</param>
        public void UpdatePosition(int actionId, Vector3 targetPosition)
        {
            // Returns without moving when the target is more than 2 units to the right of the
            // camera, so the camera only moves for targets at or left of that point.
            if (targetPosition.x > transform.position.x + TARGET_DISTANCE)
            {
                return;
            }

            // Puts the camera 2 units left of the target, and subtracting -0.7 raises y by 0.7.
            // Example: target (10, 3) with id 1 becomes (8, 3.7), which is inside [0, 7.2]; ToPos
            // then adds BottomSpace. The result is written in world space, unlike InitPosition.
            targetPosition.x -= TARGET_DISTANCE;
            targetPosition.y -= -0.7f;
            targetPosition.z = POS_Z;
            // Ids 1 and 3 clamp y to [0, 7.2], id 2 clamps it to [-7.2, 0], and any other id fixes
            // y at 0.
            switch (actionId)
            {
                case 1:
                case 3:
                    if (targetPosition.y > 7.2f)
                    {
                        targetPosition.y = 7.2f;
                    }
                    else if (targetPosition.y < 0f)
                    {
                        targetPosition.y = 0f;
                    }

                    break;
                case 2:
                    if (targetPosition.y > 0f)
                    {
                        targetPosition.y = 0f;
                    }
                    else if (targetPosition.y < -7.2f)
                    {
                        targetPosition.y = -7.2f;
                    }

                    break;
                default:
                    targetPosition.y = 0;
                    break;
            }

            transform.position = ToPos(targetPosition);
        }

        /// <summary>
        /// シェイク動作
        /// </summary>
        /// <param name="power">揺れの強さ倍率</param>
        public void Shake(float power = 1f)
        {
            // Finishes the running shake before starting a new relative one, so the new shake
            // starts from the finished state instead of stacking on a half-finished offset.
            if (tweenerShake != null)
            {
                tweenerShake.Complete();
            }

            // The strength is x only (0.1 times power), so the shake is horizontal. For example,
            // power 2 gives 0.2 over 0.2 s with vibrato 15 and no randomness.
            tweenerShake = shakeObject.DOShakePosition(SHAKE_DURATION, SHAKE_STRENGTH * power, vibrato: SHAKE_VIBRATO, randomness: SHAKE_RANDOMESS).SetRelative();
        }
    }
}
