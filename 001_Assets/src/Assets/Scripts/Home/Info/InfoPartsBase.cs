/*
 * Shared base for info entries, holding the root object that SetActive toggles and the
 * LayoutElement that subclasses size. Reset, which Unity calls when the component is added or
 * reset in the editor, fills both from this object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.Info
{
    /// <summary>
    /// お知らせ用Partsの基底クラス
    /// </summary>
    public class InfoPartsBase : MonoBehaviour
    {
        [SerializeField]
        protected GameObject root;
        [SerializeField]
        protected LayoutElement layoutElement;

        /// <summary>
        /// 表示/非表示
        /// </summary>
        /// <param name="active">true:表示</param>
        public void SetActive(bool active)
        {
            root.SetActive(active);
        }
        //=== MonoBehaviour ===

        private void Reset()
        {
            root = gameObject;
            layoutElement = GetComponent<LayoutElement>();
        }
    }
}
