/*
 * Shows a skill icon texture from an asset bundle for the id in iconID. A null id yields an empty
 * path, and the property is disposed after the base teardown when the object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Jallalio.UI
{
    /// <summary>
    /// スキルアイコン：TextureFromAssetBundleを継承
    /// </summary>
    public class SkillImage : TextureFromAssetBundle<int?>
    {
        public ReactiveProperty<int?> iconID = new ReactiveProperty<int?>();

        protected override IReadOnlyReactiveProperty<int?> ID
        {
            get
            {
                return iconID;
            }
        }

        protected override string GetPath(int? id)
        {
            if (id == null)
            {
                return string.Empty;
            }

            return AssetPath.ToSkillIcon((int)id);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            iconID.Dispose();
        }
    }
}
