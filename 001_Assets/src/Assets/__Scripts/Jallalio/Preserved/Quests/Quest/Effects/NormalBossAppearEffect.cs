/*
 * Creates the normal boss-appearance overlay: it loads the prefab, parents it under the given
 * transform and hides it, adding nothing to OverlayEffectBase.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Quest
{
    public class NormalBossAppearEffect : OverlayEffectBase
    {
        public static NormalBossAppearEffect Create(Transform parent)
        {
            const string path = "Prefabs/Quest/Effects/NormalBossAppearEffect";

            var instance = Instantiate(ResourceLoader.Load<GameObject>(path));
            instance.transform.SetParent(parent, false);
            instance.SetActive(false);

            return instance.GetComponent<NormalBossAppearEffect>();
        }
    }
}
