/*
 * Shows a small unit card texture from an asset bundle for the id in unitID; null and zero ids
 * give an empty path. Its RectTransform is cached, filled by Reset in the editor or looked up
 * lazily by the private getter when still null.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using DG.Tweening;

namespace Jallalio.UI
{
    public class UnitCardMini : TextureFromAssetBundle<int?>
    {
        [SerializeField] RectTransform rectTransform;
        public ReactiveProperty<int?> unitID = new ReactiveProperty<int?>();
        private RectTransform RectTransform
        {
            get
            {
                if (rectTransform == null)
                {
                    rectTransform = this.GetComponent<RectTransform>();
                }
                return rectTransform;
            }
        }


        protected override IReadOnlyReactiveProperty<int?> ID
        {
            get
            {
                return unitID;
            }
        }

        protected override string GetPath(int? id)
        {
            if (id == null)
            {
                return string.Empty;
            }
            if (id == 0)
            {
                return string.Empty;
            }

            return AssetPath.ToUnitCardMini((int)id);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            unitID.Dispose();
        }
        protected override void Reset()
        {
            base.Reset();
            rectTransform = this.GetComponent<RectTransform>();
        }

    }
}
