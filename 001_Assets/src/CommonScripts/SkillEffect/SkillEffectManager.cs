/*
 * Scene-level holder through which skill effects reach the battle and effect cameras, the player
 * and enemy actor roots, and an aspect-frame canvas. Awake stores the component in a static field,
 * so Instance stays null until a manager has awoken and then points at the most recently awoken
 * one. SetActivateCamera switches the two cameras as a pair, and CurrentCamera reports whichever
 * is active. Initialize hides the frame, resets both actor roots and returns to the battle camera;
 * SkillEffect.Finish calls it when a main effect ends.
 */
using System;
using System.Linq;
using UnityEngine;
using DG.Tweening;

namespace Jallalio.Quest
{
    /// <summary>
    /// スキルエフェクトコンテナ
    /// </summary>
    public class SkillEffectManager : MonoBehaviour
    {
        static SkillEffectManager instance = null;
        public static SkillEffectManager Instance { get { return instance; } }

        [SerializeField]
        private Camera effectCamera;
        public Camera EffectCamera { get { return this.effectCamera; } }

        [SerializeField]
        private Camera battleCamera;
        public Camera BattleCamera { get { return this.battleCamera; } }

        [SerializeField]
        private GameObject enemyActorRoot;
        public GameObject EnemyActorRoot
        {
            get
            {
                return this.enemyActorRoot;
            }
            set
            {
                this.enemyActorRoot = value;
            }
        }

        [SerializeField]
        private GameObject playerActorRoot;
        public GameObject PlayerActorRoot
        {
            get
            {
                return this.playerActorRoot;
            }
            set
            {
                this.playerActorRoot = value;
            }
        }

        [SerializeField]
        UnityEngine.UI.CanvasScaler aspectFrameCanvas;

        /// <summary>
        /// SetAspectFrame compares the current camera's aspect ratio against this value.
        /// </summary>
        public const float Aspect = 1.5f;
        public const int CameraWidth = 1334;
        public const int CameraHeight = 750;

        /// <summary>
        /// バトル中のアクター全てを取得
        /// </summary>
        /// <returns>アクター配列</returns>
        public static Actor[] GetAllActors()
        {
            // ToArray returns a new array, so callers can modify the result without touching the
            // actor manager's lists.
            return ActorManager.Instance.AllActor.ToArray();
        }

        /// <summary>
        /// プレイヤーアクター配列を取得
        /// </summary>
        /// <returns>アクター配列</returns>
        public static Actor[] GetPlayerActors()
        {
            return ActorManager.Instance.MyActors.MainActors.ToArray();
        }

        /// <summary>
        /// 敵アクター配列を取得
        /// </summary>
        /// <returns>アクター配列</returns>
        public static Actor[] GetEnemyActors()
        {
            return ActorManager.Instance.EnemyActors.MainActors.ToArray();
        }

        public Camera CurrentCamera
        {
            get
            {
                // The battle camera is checked first and wins when both are active; null when
                // neither is. Only each camera object's own active flag is checked.
                if (BattleCamera.gameObject.activeSelf) return BattleCamera;
                if (EffectCamera.gameObject.activeSelf) return EffectCamera;
                return null;
            }
        }

        /// <summary>
        /// カメラ Enum に該当する camera を取得する
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public Camera GetCamera(SkillEffect.CameraType type)
        {
            // Any value outside the two cases returns null.
            switch (type)
            {
                case SkillEffect.CameraType.Battle:
                    return BattleCamera;
                case SkillEffect.CameraType.Effect:
                    return EffectCamera;
            }
            return null;
        }

        /// <summary>
        /// アクティブにするカメラを設定する
        /// </summary>
        /// <param name="type"></param>
        public void SetActivateCamera(SkillEffect.CameraType type)
        {
            // Any other value leaves both cameras as they are.
            switch (type) {
                case SkillEffect.CameraType.Battle:
                    BattleCamera.gameObject.SetActive(true);
                    EffectCamera.gameObject.SetActive(false);
                    break;
                case SkillEffect.CameraType.Effect:
                    BattleCamera.gameObject.SetActive(false);
                    EffectCamera.gameObject.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// アスペクト比のフレーム画像を表示するかどうかの設定
        /// </summary>
        /// <param name="isEnable"></param>
        public void SetAspectFrame(bool isEnable) {
            // Without a canvas assigned, the frame is simply not managed.
            if (aspectFrameCanvas == null) return;

            aspectFrameCanvas.gameObject.SetActive(isEnable);
            if (isEnable) {
                // Requires an active camera, because CurrentCamera is null otherwise. A 16:9
                // screen (about 1.78) is wider than 1.5 and matches height (1), while 4:3 (about
                // 1.33) matches width (0).
                var aspect = CurrentCamera.aspect;
                if (aspect > Aspect) {
                    aspectFrameCanvas.matchWidthOrHeight = 1;
                } else {
                    aspectFrameCanvas.matchWidthOrHeight = 0;
                }
            }
        }

        /// <summary>
        /// 初期化実行
        /// バトル終了時等のタイミングで使用して、リセットする
        /// </summary>
        public void Initialize()
        {
            // Resets the frame, then the actor roots, then the cameras, so that after any effect
            // the battle camera is shown with the frame hidden.
            SetAspectFrame(false);
            InitActorRootPosition();
            SetActivateCamera(SkillEffect.CameraType.Battle);
        }

        public void InitActorRootPosition()
        {
            enemyActorRoot.transform.ResetTRS();
            PlayerActorRoot.transform.ResetTRS();
        }

        /// <summary>
        /// 初回処理
        /// </summary>
        private void Awake()
        {
            // No check for an existing instance; the last manager to awaken replaces the
            // reference.
            instance = this;
            
        }
    }
}
