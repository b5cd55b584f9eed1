/*
 * Holds Inspector references to a unit's name label, level label and level gauge, and exposes them
 * read-only so other code can fill them.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Quest.UI
{
    public class QuestResultUnitUI : MonoBehaviour
    {
        [SerializeField]
        private Text lblName;

        [SerializeField]
        private Text lblLv;

        [SerializeField]
        private Jallalio.UI.GaugeSlicedImage gaugeLvExp;

        public Text LblName => lblName;
        public Text LblLv => lblLv;
        public Jallalio.UI.GaugeSlicedImage GaugeLvExp => gaugeLvExp;
    }
}
