/*
 * Holds the widgets that quest buttons share and the logic for the number, the status badge, the
 * grayout and the click stream. Subclasses supply QuestId and call the protected setters while
 * filling in their data.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.QuestSelect.UI
{
    public abstract class QuestButtonBase : MonoBehaviour
    {
        [SerializeField] private GameObject root = default;
        [SerializeField] private Jallalio.UI.ButtonEx button = default;
        [SerializeField] private QuestNumber questNumber = default;
        [SerializeField] private GameObject imgNew = default;
        [SerializeField] private GameObject imgClear = default;
        [SerializeField] private GameObject imgComplete = default;

        [SerializeField] private GameObject grayoutRoot = default;
        [SerializeField] private GameObject lockIcon = default;
        [SerializeField]
        private Text txtReleaseConditions = default;

        protected abstract int QuestId { get; }

        /// <summary>
        /// QuestId is evaluated on each click, so the emitted id follows the subclass's current
        /// state.
        /// </summary>
        public IObservable<int> OnClickQuest => button.OnClickAsObservable().Select(_ => QuestId);

        public void SetActive(bool active)
        {
            root.SetActive(active);
        }

        protected void SetQuestNumber(int num)
        {
            // The number widget is optional; prefabs without one skip this step.
            if (questNumber != null)
                questNumber.Number.Value = num;
        }

        protected void SetStatus(bool isNew, bool isClear, bool isComplete)
        {
            // The badges are optional and are reset before one is chosen, with complete over clear
            // and clear over new.
            if (imgNew != null) imgNew.SetActive(false);
            if (imgClear != null) imgClear.SetActive(false);
            if (imgComplete != null) imgComplete.SetActive(false);

            if (isComplete)
            {
                if (imgComplete != null) imgComplete.SetActive(true);
            }
            else if (isClear)
            {
                if (imgClear != null) imgClear.SetActive(true);
            }
            else if (isNew)
            {
                if (imgNew != null) imgNew.SetActive(true);
            }
        }

        /// <summary>
        /// The grayout follows the challengeable flag, but the lock icon follows only whether
        /// reason text exists. A locked quest with an empty reason is therefore grayed out with no
        /// lock. Unlike the badges, these three fields must be assigned.
        /// </summary>
        protected void SetGrayout(bool isChallengeable, string unchallengeableReason)
        {
            this.grayoutRoot.SetActive(!isChallengeable);
            this.txtReleaseConditions.text = unchallengeableReason;

            // ロックアイコン表示
            this.lockIcon.SetActive(!string.IsNullOrEmpty(unchallengeableReason));
        }
    }
}
