/*
 * Creates the daily quest page UI from a prefab and loads the character shown standing on it. The
 * quest list is exposed for the page to fill and to observe clicks on.
 */
#pragma warning disable 0108
using UnityEngine;
using System; using UniRx;
using Jallalio.Home.QuestSelect.UI;
using Jallalio.UI;

namespace Jallalio.Home.QuestSelect.EventQuest.UI
{
    public class DayOfWeekQuestSelectPageView : MonoBehaviour
    {
        [SerializeField] private GameObject root;
        [SerializeField] private RectTransform unitParent;
        [SerializeField] public QuestList questList;

        private StandingUnit standingUnit;

        public static DayOfWeekQuestSelectPageView Create()
        {
            string path = "Prefabs/UI/QuestSelect/EventQuest/DayOfWeekQuestSelectPageUI";
            return UICreator.CreatePage<DayOfWeekQuestSelectPageView>(path);
        }

        public void SetActive(bool active)
        {
            this.root.SetActive(active);
        }

        public IObservable<Unit> LoadUnit(int unitId)
        {
            // The standing unit is made once under unitParent and reused, so repeated loads only
            // swap the unit shown.
            if (this.standingUnit == null) this.standingUnit = StandingUnit.Create(this.unitParent, 0);
            return this.standingUnit.SetUnitAsync(unitId);
        }
    }
}
