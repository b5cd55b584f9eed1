/*
 * Shows an enemy icon texture from an asset bundle, keyed by the enemyModelId property. A null id
 * maps to an empty path, and the property is disposed after the base teardown.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Jallalio.UI{
    /// <summary>
    /// エネミーアイコン：TextureFromAssetBundleを継承
    /// </summary>
    public class EnemyImage : TextureFromAssetBundle<int?>
    {
        public ReactiveProperty<int?> enemyModelId = new ReactiveProperty<int?>();

        protected override IReadOnlyReactiveProperty<int?> ID
        {
            get
            {
                return enemyModelId;
            }
        }

        protected override string GetPath(int? id)
        {
            if (id == null)
            {
                return string.Empty;
            }

            // The cast is reached only after the null check, so it cannot throw.
            return AssetPath.ToEnemyIcon((int)id);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            enemyModelId.Dispose();
        }
    }
}
