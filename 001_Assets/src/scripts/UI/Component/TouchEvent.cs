/*
 * An invisible Graphic that builds no mesh yet still takes part in UI raycasts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI
{
    public class TouchEvent : Graphic
    {
        /// <summary>
        /// Mesh更新時のメモリ確保を防ぐため何もしない
        /// </summary>
        protected override void UpdateGeometry()
        {
        }
    }
}
