/*
 * Instantiates and configures a stage prefab chosen by background ID and action ID, and exposes
 * the stage's serialized parts: the gimmick anchor, backgrounds, floor and battle center. The base
 * Create instantiates only when the prefab's asset is already loaded and returns null otherwise.
 * The full overload logs an error and returns null in that case. It then sets up the floor when a
 * floor ID is given and chooses the end background by wave type, placing a gimmick for type 1.
 * UpdateParallax forwards the camera's start and current positions to each background.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UniRx;

namespace Jallalio.Quest
{
    /// <summary>
    /// ゲーム内のステージ全体を管理する内容
    /// </summary>
    public class Stage : MonoBehaviour
    {
        public const float STAGE_SCALE = 2;
        public const float STAGE_IMAGE_WIDTH = 10.24f;
        public const float ROAD_HEIGHT_DIFF  = 7.20f;

        /// <summary>
        /// 道の中心Y座標の既定値
        /// </summary>
        public const float DEFAULT_ROAD_CENTER_Y = -0.7f;



        /// <summary>
        /// 戦闘アクションのタイプ
        /// </summary>
        [SerializeField]
        private ActorActionType actionType;

        [SerializeField]
        private StageBranchType branchType;

        [SerializeField]
        private Transform gimmickPosition;

        [SerializeField]
        private Transform backgroundParent;

        [SerializeField]
        private StageBackgroundEnd endNormalBackground;

        [SerializeField]
        private StageBackgroundEnd endBranchBackground;

        [SerializeField]
        private QuestFloor floor;

        [SerializeField]
        private Transform battleCenterPosition;

        [SerializeField]
        private List<StageBackground> backgroundsList = new List<StageBackground>();

        /// <summary>
        /// ステージプレハブの配置
        /// background_idとaction_idでどの見た目のステージプレハブが呼ばれるか設定する
        /// </summary>
        public static Stage Create(Transform parent, int backgroundId, int actionId, GameObject unloadTrigger) {

            var path = AssetPath.GetStagePrefabPath(backgroundId, actionId);

            Stage snapshot = null;

            // Nothing is loaded here; the asset must already be loaded by the caller, or the
            // method returns null.
            if (AssetBundleManagerEx.IsAssetLoaded(path)) {
                // プレハブを取得
                var ret = ResourceLoader.LoadFromAssetBundle<GameObject>(path, unloadTrigger);
                ret = Instantiate(ret, parent) as GameObject;
                snapshot = ret.GetComponent<Stage>();
                // ActionId is not serialized, so it is set here on the new instance and has no
                // other setter.
                snapshot.ActionId = actionId;
            }
            
            return snapshot;
        }

        /// <summary>
        /// ステージプレハブの配置
        /// background_idとaction_idでどの見た目のステージプレハブが呼ばれるか設定する
        /// 
        /// ステージ情報を読み込ませるときはこっちを呼ぶこと
        /// </summary>
        public static Stage Create(Transform parent, int backgroundId, int actionId) {
            // Uses the quest camera manager's GameObject as the unload trigger.
            return Create(parent, backgroundId, actionId, QuestCameraManager.Instance.gameObject);
        }

        public static Stage Create(Transform parent, int backgroundId, int actionId, int floorId, int floorDetailId, int waveType, int gimmickId, int gimmickDetailId) {

            Stage ret = Create(parent, backgroundId, actionId);

            // Stageプレハブが存在しない場合
            if (ret == null) { 
                UnityEngine.Debug.LogError(String.Format(
                    "指定されたステージが存在しません. background_id:{0} action_id:{1}",
                    backgroundId, actionId));
                // Callers must handle a null stage; nothing below runs without the prefab.
                return null;
            }

            // 床ID指定
            if (floorId != 0) {
                // A floor ID of 0 skips floor setup entirely; otherwise every floor position
                // creates its object for this ID.
                ret.floor.Initialize(floorId, floorDetailId);
                foreach(var floorPos in ret.floor.FloorPositionList) {
                    floorPos.CreateObject(floorId);
                }
            }

            // ウェーブの種類に応じて終端背景を切り替える
            switch (waveType) {
                case 1: // ギミックを配置する
                    // The gimmick field is assigned only in this case, so QuestGimmick is null for
                    // every other wave type.
                    QuestGimmick gimmick = QuestGimmick.Create(ret.gimmickPosition, gimmickId, gimmickDetailId);
                    ret.gimmick = gimmick;
                    ret.endNormalBackground.gameObject.SetActive(true);
                    ret.endBranchBackground.gameObject.SetActive(false);
                    break;
                case 3: // 分岐ステージ
                    // Branch waves show the branch end background in place of the normal one.
                    ret.endNormalBackground.gameObject.SetActive(false);
                    ret.endBranchBackground.gameObject.SetActive(true);
                    break;
                default:
                    // Every other wave type, 0 and 2 included, shows the normal end background.
                    ret.endNormalBackground.gameObject.SetActive(true);
                    ret.endBranchBackground.gameObject.SetActive(false);
                    break;
            }
            return ret;
        }

        /// <summary>
        /// 戦闘アクションのタイプ
        /// </summary>
        public ActorActionType ActionType {
            get {
                return actionType;
            }
        }

        /// <summary>
        /// バトルアクションId
        /// </summary>
        public int ActionId {
            get;
            private set;
        }

        public StageBranchType BranchType
        {
            get
            {
                return branchType;
            }
        }

        public Transform GimmickPosition
        {
            get
            {
                return gimmickPosition;
            }
        }

        public Transform BackgroundParent
        {
            get
            {
                return backgroundParent;
            }
        }

        public StageBackgroundEnd EndBranchBackground
        {
            get
            {
                return endBranchBackground;
            }
        }

        public List<StageBackground> BackgroundsList
        {
            get
            {
                return backgroundsList;
            }
        }

        /// <summary>
        /// クエストに配置されるギミック
        /// </summary>
        public QuestGimmick  QuestGimmick
        {
            get
            {
                return gimmick;
            }
        }
        /// <summary>
        /// Set only by Create for wave type 1.
        /// </summary>
        QuestGimmick gimmick;

        /// <summary>
        /// 床の制御を行うスクリプト
        /// </summary>
        public QuestFloor QuestFloor { get { return floor; } }

        /// <summary>
        /// 戦闘時の基準点
        /// </summary>
        /// <returns></returns>
        public Transform BattleCenterPosition{ 
            get { return battleCenterPosition; }
            // Has a public setter, so code outside Create can replace the battle reference point.
            set { battleCenterPosition = value; }
        }

        /// <summary>
        /// ギミックを非表示にする
        /// </summary>
        public void HideGimmick() {
            // Deactivates the anchor's GameObject, which also hides anything parented under it.
            gimmickPosition.gameObject.SetActive(false);
        }

        public void HideFloor() {
            // Deactivates the whole floor object, including the floor positions set up in Create.
            floor.gameObject.SetActive(false);
        }

        /// <summary>
        /// 背景の連動を行わせる処理
        /// </summary>
        /// <param name="startCameraPos"></param>
        /// <param name="currentCameraPos"></param>
        public void UpdateParallax(Vector3 startCameraPos, Vector3 currentCameraPos) {
            foreach (var bg in backgroundsList) {
                // Each background computes its own offset from the two camera positions.
                bg.UpdatePosition(startCameraPos, currentCameraPos);
            }
        }

    }
    
}
