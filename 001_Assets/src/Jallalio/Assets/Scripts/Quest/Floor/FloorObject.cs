/*
 * Base component for floor pieces. Create instantiates the floor prefab for a floor id from an
 * asset bundle under the given parent and returns its FloorObject. Performance does nothing here;
 * subclasses override it to play their effect.
 */
namespace Jallalio.Quest
{
    using UnityEngine;

    /// <summary>
    /// 床オブジェクト 基本クラス
    /// </summary>
    public class FloorObject : MonoBehaviour
    {
        /// <summary>
        /// 生成
        /// </summary>
        /// <param name="parent">生成する親</param>
        /// <param name="floorId">床ID</param>
        /// <returns>床オブジェクト</returns>
        public static FloorObject Create(Transform parent, int floorId)
        {
            var path = AssetPath.GetFloorPrefabPath(floorId);
            FloorObject floorObject = null;
            // When the bundle asset is not loaded, nothing is instantiated; an error is logged and
            // null is returned.
            if (AssetBundleManagerEx.IsAssetLoaded(path))
            {
                var prefab = ResourceLoader.LoadFromAssetBundle<GameObject>(path, QuestManager.Instance.gameObject);
                prefab = Instantiate(prefab, parent);
                floorObject = prefab.GetComponent<FloorObject>();
            }

            // Also logs and returns null when the instantiated prefab has no FloorObject
            // component.
            if (floorObject == null)
            {
                Debug.LogError($"フロアギミックが存在しません. floor_id{floorId}");
            }

            return floorObject;
        }

        /// <summary>
        /// 演出
        /// </summary>
        public virtual void Performance()
        {
        }
    }
}
