// ReSharper disable PossibleInvalidOperationException
// ReSharper disable InconsistentNaming


namespace Jallalio.Quest
{
    using UnityEngine;

    /// <summary>
    /// ステージ用フロアデータ
    /// </summary>
    public class StageFloor : MonoBehaviour
    {
        /// <summary>
        /// 床オブジェクト
        /// </summary>
        public FloorObject FloorObject { get; private set; }

        /// <summary>
        /// 生成
        /// </summary>
        /// <param name="parent">生成する親</param>
        /// <returns>フィールドオブジェクト</returns>
        public static StageFloor Create(Transform parent)
        {
            // Built as a new empty GameObject, not from a prefab.
            var stageFloor = new GameObject("StageFloor").AddComponent<StageFloor>();
            stageFloor.transform.SetParent(parent);
            return stageFloor;
        }

        /// <summary>
        /// 床Object生成
        /// </summary>
        /// <param name="floorId">ステージのID</param>
        public void CreateObject(int floorId)
        {
            // Stays null if the floor prefab could not be created.
            FloorObject = FloorObject.Create(transform, floorId);
        }
    }
}
