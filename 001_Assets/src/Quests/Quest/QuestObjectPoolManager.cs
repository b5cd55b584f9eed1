/*
 * Exposes the most recently awakened QuestObjectPoolManager through a static Instance, which is
 * null until one has run Awake.
 */
using UniRx;
using UnityEngine;
using UniRx.Diagnostics;
using UniRx.Toolkit;

namespace Jallalio.Quest
{
    public class QuestObjectPoolManager : MonoBehaviour
    {
        private static QuestObjectPoolManager instance;

        public static QuestObjectPoolManager Instance
        {
            get
            {
                return instance;
            }
        }

        private void Awake()
        {
            instance = this;
        }

        private void OnDestroy()
        {
        }
    }
}
