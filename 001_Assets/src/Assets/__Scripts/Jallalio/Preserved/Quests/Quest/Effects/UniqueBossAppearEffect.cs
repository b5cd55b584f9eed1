/*
 * Special boss appearance overlay that puts one standing enemy texture into every character image
 * and loads the boss name image.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Quest
{
    public class UniqueBossAppearEffect : OverlayEffectBase
    {
        [SerializeField]
        private RawImage[] imgChars;

        [SerializeField]
        private RawImage imgBossName;

        public static UniqueBossAppearEffect Create(Transform parent)
        {
            const string path = "Prefabs/Quest/Effects/SpecialBossEffect";

            var instance = Instantiate(ResourceLoader.Load<GameObject>(path));
            instance.transform.SetParent(parent, false);
            instance.SetActive(false);

            return instance.GetComponent<UniqueBossAppearEffect>();
        }

        public void Set(int modelId, int bossNameId)
        {
            // Loaded once and shared by all images in imgChars.
            var chara = ResourceLoader.LoadFromAssetBundle<Texture>(AssetPath.GetStandingEnemyPath(modelId), gameObject);
            foreach (var imgChar in imgChars)
            {
                imgChar.texture = chara;
            }

            var namePath = AssetPath.GetUniqueBossNamePath(bossNameId);
            // A name texture that is already loaded is set at once. Otherwise it is loaded
            // asynchronously and appears when the load finishes.
            if (AssetBundleManagerEx.IsAssetLoaded(namePath))
            {
                imgBossName.texture = ResourceLoader.LoadFromAssetBundle<Texture>(namePath, gameObject);
            }
            else
            {
                ResourceLoader.LoadFromAssetBundleAsync<Texture>(namePath, gameObject).Subscribe(texture =>
                {
                    imgBossName.texture = texture;
                }).AddTo(gameObject);
            }
        }
    }
}
