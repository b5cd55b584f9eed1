/*
 * Shows a unit's face, and colours the background from the unit's division colour code, found
 * through unit, then character, then division.
 */
using Jallalio.Master;
using Jallalio.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.QuestSelect.CharacterQuest.UI {
    public class CharacterQuestUnitIcon : MonoBehaviour {
        [SerializeField]
        private UnitFaceImage unitFaceImage;
        [SerializeField]
        private Image bg;

        public void SetData(int unitId) {
            unitFaceImage.unitID.Value = unitId;
            
            var unit = Unit.Get(unitId);
            var mCharacter = Character.Get(unit.character_id);
            var mDivision = Division.Get(mCharacter.division_id);

            var color = Color.white;
            // color_code is parsed as an HTML colour string such as #RRGGBB.
            ColorUtility.TryParseHtmlString(mDivision.color_code, out color);
            bg.color = color;
        }
    }
}
