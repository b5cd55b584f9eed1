/*
 * Marker shown at a gimmick throw position. Create loads the prefab "Quest/GimmickTool_{id}"
 * through ResourceLoader and instantiates it under the given parent. Activate turns on the
 * animator object to show it.
 */
namespace Jallalio.Quest
{
    using UnityEngine;

    /// <summary>
    /// ギミック投げ位置にでるやつ
    /// </summary>
    public class GimmickTool : MonoBehaviour
    {
        [SerializeField]
        private Animator animator;

        /// <summary>
        /// プレハブ生成
        /// </summary>
        /// <param name="parent">生成親</param>
        /// <param name="id">ギミックツールID</param>
        /// <returns>ギミックツール</returns>
        public static GimmickTool Create(Transform parent, int id)
        {
            var path = $"Quest/GimmickTool_{id}";
            var used = ResourceLoader.Load<GimmickTool>(path);
            used = Instantiate(used, parent);
            used.transform.ResetTRS();
            return used;
        }

        /// <summary>
        /// ギミックツールのオブジェクトをActive
        /// </summary>
        public void Activate()
        {
            // Only switches the object on; nothing in this class switches it off again.
            animator.gameObject.SetActive(true);
        }
    }
}
