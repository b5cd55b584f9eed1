/*
 * Shows a before/after/consumed gold summary on three text labels. The consumed label is optional
 * and gets a leading minus sign.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI.Parts
{
    public class ConfirmConsumeUI : MonoBehaviour
    {
        [SerializeField]
        private Text txtBefore;
        [SerializeField]
        private Text txtAfter;
        [SerializeField]
        private Text txtConsume;

        public void SetDataForGold(int before, int after, int consume)
        {
            // The before and after labels must be assigned, but the consumed label may be left
            // empty in the prefab.
            txtBefore.text = before.FormatGold();
            txtAfter.text = after.FormatGold();
            if (txtConsume != null)
                txtConsume.text = string.Format("-{0}", consume.FormatGold());
        }
    }
}
