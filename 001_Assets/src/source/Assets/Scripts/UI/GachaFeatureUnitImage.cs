/*
 * Shows a gacha feature unit texture from an asset bundle for a unit id. The id property is
 * private and is set only through SetUnit. The RectTransform is cached: Reset fills it when the
 * component is reset in the editor, and the private getter looks it up lazily if it is still null.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Jallalio.UI
{
    public class GachaFeatureUnitImage : TextureFromAssetBundle<int?>
    {
        private ReactiveProperty<int?> unitID = new ReactiveProperty<int?>();
        [SerializeField] RectTransform rectTransform;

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


        public void SetUnit(int? unitID)
        {
            // Forces a notification so passing the id already held still triggers a reload; a
            // plain assignment of an unchanged value would publish nothing.
            this.unitID.SetValueAndForceNotify(unitID);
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

            return Jallalio.AssetPath.ToGachaFeatureUnit((int)id);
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
