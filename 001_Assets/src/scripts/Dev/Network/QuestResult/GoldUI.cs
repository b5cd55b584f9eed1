/*
 * Shows the current gold and the added gold, both formatted through FormatGold, with a leading
 * plus on the added amount; SetCurrent updates only the current gold.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Quest.Result.UI
{
    public class GoldUI : MonoBehaviour
    {
        [SerializeField]
        private Text txtCurrentGold;
        [SerializeField]
        private Text txtAddGold;

        public void Set(int current, int add)
        {
            txtAddGold.text = string.Format("+{0}", add.FormatGold());
            SetCurrent(current);
        }

        public void SetCurrent(int current)
        {
            txtCurrentGold.text =  string.Format("{0}", current.FormatGold());
        }
    }
}
