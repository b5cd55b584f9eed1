/*
 * Owns one camera that renders a single menu unit model into a given render texture. Create
 * instantiates the camera prefab, points it at the texture and offsets it from earlier instances.
 * UpdateCharacter then swaps in a model by avatar name under the parent transform and moves it
 * onto the camera object's layer. The animate calls drive that model.
 */
using UnityEngine;

namespace Jallalio.UI
{
    public class UnitCameraObject : MonoBehaviour
    {
        /// <summary>
        /// Counts the instances created so far and is shared by all of them. It only grows, so each
        /// new camera gets a distinct offset.
        /// </summary>
        static int count = 0;
        [SerializeField]
        Camera myCamera;
        [SerializeField]
        Transform parent;
        GameObject goUnit;
        MenuSpineUnit spineUnit;

        public static UnitCameraObject Create(RenderTexture renderTexture)
        {
            var resPath = "Prefabs/RenderCamera/UnitCameraObject";
            var cameraObject = Instantiate(ResourceLoader.Load<GameObject>(resPath));
            var renderCamera = cameraObject.GetComponent<UnitCameraObject>();
            renderCamera.Camera.targetTexture = renderTexture;

            // ちゃんとモデル位置をずらして、シーン内のほかのモデルと重ならないようにしておこう
            // pgr1-13824 : 住居でメインユニットを入れ替えるとキラーT、パピヨンの再生位置がずれる
            renderCamera.transform.localPosition += new Vector3(100 * count, 0, count);
            // The offset uses the count from before this increment. For example, the third camera
            // created (count 2) moves by 200 on x and 2 on z.
            count++;            
            return renderCamera;
        }

        public Camera Camera { get { return myCamera; } }
        public Transform Parent { get { return parent; } }

        public void UpdateCharacter(string avatarName)
        {
            // The previous model is destroyed before a new one is made, so only one model sits
            // under the parent.
            if (goUnit != null)
            {
                Destroy(goUnit);
                goUnit = null;
            }

            // If creation throws, the exception is discarded and goUnit stays null.
            try
            {
                spineUnit = MenuSpineUnit.Create(parent, avatarName, false);
                goUnit = spineUnit.gameObject;
                SetLayer(goUnit, gameObject.layer);
            }
            catch
            {

            }
        }

        /// <summary>
        /// アニメーション勝利
        /// </summary>
        public void AnimateWin()
        {
            spineUnit.SetAnimation(MenuSpineUnit.AnimType.Win);
        }

        /// <summary>
        /// アニメーション待機
        /// </summary>
        public void AnimateIdle()
        {
            spineUnit.SetAnimation(MenuSpineUnit.AnimType.Idle);
        }

        /// <summary>
        /// アニメーション走行
        /// </summary>
        public void AnimateRun()
        {
            spineUnit.SetAnimation(MenuSpineUnit.AnimType.Run);
        }

        /// <summary>
        /// レイヤーを全てに割り当て
        /// カメラレイヤー以外に設定すると描画されません
        /// </summary>
        /// <param name="go"></param>
        /// <param name="layer"></param>
        void SetLayer(GameObject go, int layer)
        {
            go.layer = layer;
            foreach (Transform child in go.transform)
            {
                SetLayer(child.gameObject, layer);
            }
        }
    }
}
