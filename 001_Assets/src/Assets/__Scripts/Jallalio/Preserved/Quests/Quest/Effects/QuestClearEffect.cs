/*
 * Creates the quest clear overlay from its prefab under the given parent, hidden until played.
 * Timing and callbacks come from OverlayEffectBase.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Quest
{
    public class QuestClearEffect : OverlayEffectBase
    {
        public static QuestClearEffect Create(Transform parent)
        {
            const string path = "Prefabs/Quest/Effects/QuestClearEffect";

            var instance = Instantiate(ResourceLoader.Load<GameObject>(path));
            instance.transform.SetParent(parent, false);
            instance.SetActive(false);

            return instance.GetComponent<QuestClearEffect>();
        }
    }
}
