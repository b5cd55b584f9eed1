/*
 * Groups the four icon switchers for one unit's status effects: ailments, buffs, debuffs and
 * interval effects. Each switcher is set on the prefab and handed out unchanged through a
 * read-only property, so callers drive the icons through the switchers themselves.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Quest.UI
{
    public class UnitStatusUIStatusEffect : MonoBehaviour
    {
        /// <summary>
        /// All four fields share the type QuestIconSwitcher and differ only in which kind of effect
        /// is routed to them.
        /// </summary>
        [SerializeField]
        private QuestIconSwitcher statusAilmentIconSwitcher;

        [SerializeField]
        private QuestIconSwitcher buffIconSwitcher;

        [SerializeField]
        private QuestIconSwitcher debuffIconSwitcher;

        [SerializeField]
        private QuestIconSwitcher intervalEffectIconSwitcher;

        public QuestIconSwitcher StatusAilmentIconSwitcher
        {
            get
            {
                return statusAilmentIconSwitcher;
            }
        }

        public QuestIconSwitcher BuffIconSwitcher
        {
            get
            {
                return buffIconSwitcher;
            }
        }

        public QuestIconSwitcher DebuffIconSwitcher
        {
            get
            {
                return debuffIconSwitcher;
            }
        }

        public QuestIconSwitcher IntervalEffectIconSwitcher
        {
            get
            {
                return intervalEffectIconSwitcher;
            }
        }
    }
}
