/*
 * Builds the boss skill cut-in overlay from a prefab and puts an enemy's face texture into it.
 * Timing, sound and callbacks come from OverlayEffectBase.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Quest
{
    public class EnemySkillCutIn : OverlayEffectBase
    {
        [SerializeField]
        private RawImage imgEnemy;

        public static EnemySkillCutIn Create(Transform parent)
        {
            const string path = "Prefabs/Quest/Effects/BossSkillCutIn";

            var prefab = ResourceLoader.Load<EnemySkillCutIn>(path);
            var cutin  = Instantiate(prefab, parent);
            cutin.gameObject.SetActive(false);
            return cutin;
        }

        public void Set(int enemyModelId)
        {
            var path = AssetPath.GetEnemyFacePath(enemyModelId);
            // When the face asset does not exist, an error is logged and the image keeps whatever
            // texture it had before.
            if (AssetBundleManagerEx.IsExist(path))
            {
                imgEnemy.texture = ResourceLoader.LoadFromAssetBundle<Texture>(path, gameObject);
            }
            else
            {
                Debug.LogError(string.Format("{0}が存在しない", path));
            }
        }
    }
}
