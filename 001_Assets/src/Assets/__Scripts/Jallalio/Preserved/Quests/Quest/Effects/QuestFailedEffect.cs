/*
 * Creates the quest failed overlay from its prefab under the given parent, hidden until played.
 * Timing and callbacks come from OverlayEffectBase.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Quest
{
    public class QuestFailedEffect : OverlayEffectBase
    {
        public static QuestFailedEffect Create(Transform parent)
        {
            const string path = "Prefabs/Quest/Effects/QuestFailedEffect";

            var instance = Instantiate(ResourceLoader.Load<GameObject>(path));
            instance.transform.SetParent(parent, false);
            instance.SetActive(false);

            return instance.GetComponent<QuestFailedEffect>();
        }
    }
}
