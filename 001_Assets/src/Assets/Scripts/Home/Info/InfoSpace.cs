/*
 * Creates a blank spacer entry from its prefab and lets callers set only its preferred height, so
 * the surrounding layout leaves that much empty space.
 */
using UnityEngine;

namespace Jallalio.Home.Info
{
    /// <summary>
    /// 余白Prefab
    /// </summary>
    public class InfoSpace : InfoPartsBase
    {
        //=== static ===

        /// <summary>
        /// 生成
        /// </summary>
        /// <param name="parent">親オブジェクト</param>
        public static InfoSpace Create(Transform parent)
        {
            var path = "Prefabs/UI/Info/Parts/InfoSpace";
            // Passing false to SetParent keeps the prefab's local position and scale instead of
            // preserving its world placement under the new parent.
            var infoSpace = Instantiate(ResourceLoader.Load<UnityEngine.Object>(path)) as GameObject;
            infoSpace.transform.SetParent(parent, false);
            return infoSpace.GetComponent<InfoSpace>();
        }

        /// <summary>
        /// 余白の高さを設定
        /// </summary>
        /// <param name="spaceSize">余白サイズ</param>
        public void SetSpace(int spaceSize)
        {
            layoutElement.preferredHeight = spaceSize;
        }
    }
}
