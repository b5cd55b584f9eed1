/*
 * Advances the SkeletonGraphic on the same GameObject by Time.deltaTime each frame and then
 * rebuilds its mesh. The component is looked up once in Awake.
 */
namespace Jallalio {
    using Spine.Unity;
    using UnityEngine;

    /// <summary>
    /// アドバンスのモデルの更新を行う
    /// GameObjectは独立して動作させなければならないので、親にUpdaterを加え、子にSkeletonGraphicを加える
    /// </summary>
    public class AdvUnitUpdater : MonoBehaviour {
        ///<summary>スケルトン</summary>
        SkeletonGraphic skeleton;

        void Awake() {
            skeleton = gameObject.GetComponent<SkeletonGraphic>();
        }

        void Update() {
            // アニメーションで更新
            skeleton.Update(Time.deltaTime);
            skeleton.UpdateMesh();
        }
    }
}
