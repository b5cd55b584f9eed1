/*
 * View for the mini event quest page: Create builds it from a page prefab, LoadUnit places the
 * event's standing unit, and the page subscribes to the quest list and the unit button.
 */
using System;
using UniRx; using Unit = UniRx.Unit;
using UnityEngine;
using Jallalio.Home.QuestSelect.UI;
using Jallalio.UI;
using Jallalio.Master;

namespace Jallalio.Home.QuestSelect.EventQuest.UI
{
    public class MiniEventQuestSelectPageView : MonoBehaviour
    {
        [SerializeField]
        private GameObject root;

        [SerializeField]
        private RectTransform unitParent;
        [SerializeField]
        public QuestList questList;
        [SerializeField]
        private ButtonEx btnUnit;

        /// <summary>
        /// Public so the page can bind lip sync; LoadUnit creates it on first use.
        /// </summary>
        public StandingUnit standingUnit;

        public static MiniEventQuestSelectPageView Create()
        {
            const string path = "Prefabs/UI/QuestSelect/EventQuest/MiniEventQuestSelectPageUI";
            return UICreator.CreatePage<MiniEventQuestSelectPageView>(path);
        }

        public IObservable<Unit> OnClickUnit { get { return btnUnit.OnClickAsObservable(); } }

        public void SetActive(bool active)
        {
            this.root.SetActive(active);
        }

        public IObservable<Unit> LoadUnit(int unitId)
        {
            // The unit is created once and reused, so later calls only change which unit is shown.
            if (this.standingUnit == null)
            {
                this.standingUnit = StandingUnit.Create(this.unitParent);
            }

            return this.standingUnit.SetUnitAsync(unitId);
        }
    }
}
