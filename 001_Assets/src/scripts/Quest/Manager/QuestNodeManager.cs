/*
 * Exposes the quest scene's anchor Transforms, set in the Inspector, through a static Instance.
 * Other code can then parent actors, enemies, the stage, HP gauges, unit status UI and battle
 * effects under fixed scene points.
 */
using UnityEngine;

namespace Jallalio.Quest {
    public class QuestNodeManager : MonoBehaviour {
        public static QuestNodeManager Instance {
            get { return instance; }
        }

        /// <summary>
        /// Null until Awake runs. A later-awakened component replaces the earlier one.
        /// </summary>
        private static QuestNodeManager instance = null;

        [SerializeField]
        private Transform myActorsParent;

        [SerializeField]
        private Transform enemyActorsParent;

        /// <summary>
        /// The getter returns this anchor unchanged; no position is computed here.
        /// </summary>
        [SerializeField]
        private Transform enemyCreatePosition;

        [SerializeField]
        private Transform stageParent;

        [SerializeField]
        private Transform enemyHpGaugeParent;

        [SerializeField]
        private Transform unitStatusUIParent;

        [SerializeField]
        private Transform battleEffectUIParent;

        [SerializeField]
        private Transform battleEffectParent;

        public Transform MyActorsParent {
            get { return myActorsParent; }
        }

        public Transform EnemyActorsParent {
            get { return enemyActorsParent; }
        }

        public Transform EnemyCreatePosition {
            get { return enemyCreatePosition; }
        }

        public Transform StageParent {
            get { return stageParent; }
        }


        public Transform EnemyHpGaugeParent {
            get { return enemyHpGaugeParent; }
        }


        public Transform UnitStatusUIParent {
            get { return unitStatusUIParent; }
        }

        public Transform BattleEffectUIParent => battleEffectUIParent;
        public Transform BattleEffectParent => battleEffectParent;

        /// <summary>
        /// Publishes this component as Instance so the Transform getters can be reached without a
        /// scene lookup.
        /// </summary>
        private void Awake() {
            instance = this;
        }
    }
}
