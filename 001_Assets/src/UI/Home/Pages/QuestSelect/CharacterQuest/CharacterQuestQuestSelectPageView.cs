/*
 * A Unity view for the quest select page, instantiated from a prefab by Create. The page calls
 * LoadUnit during Prepare and the setters during Open. SetActive shows or hides everything under
 * root.
 */
using Jallalio.UI;
using System; using UniRx;
using UnityEngine;
using Jallalio.Home.QuestSelect.UI;

namespace Jallalio.Home.QuestSelect.CharacterQuest.UI {
    public class CharacterQuestQuestSelectPageView : MonoBehaviour {
        [SerializeField]
        private GameObject root;

        [SerializeField]
        private RectTransform unitParent;
        [HideInInspector]
        public StandingUnit standingUnit;
        [SerializeField]
        public QuestList questList;
        [SerializeField]
        private NamePlate namePlate;
        [SerializeField]
        private DivisionLargeImage divisionImage;
        [SerializeField]
        private ButtonEx btnUnit;

        public static CharacterQuestQuestSelectPageView Create() {
            var path = "Prefabs/UI/QuestSelect/CharacterQuest/CharacterQuestQuestSelectPageUI";
            return UICreator.CreatePage<CharacterQuestQuestSelectPageView>(path);
        }

        /// <summary>
        /// Raw taps on the unit button; the page plays the character voice in response.
        /// </summary>
        public IObservable<Unit> OnClickUnit => btnUnit.OnClickAsObservable();

        public void SetActive(bool active) {
            root.SetActive(active);
        }

        public IObservable<Unit> LoadUnit(int unitId) {
            if (standingUnit == null) {
                standingUnit = StandingUnit.Create(unitParent);
            }
            // The returned observable is one of the requests that Prepare waits for.
            return standingUnit.SetUnitAsync(unitId);
        }
        
        public void SetName(string name, string nickname) {
            namePlate.SetName(name, nickname);
        }

        public void SetDivision(int divisionId) {
            // Sets a reactive property, and the division image updates from that value.
            divisionImage.divisionId.Value = divisionId;
        }
    }
}
