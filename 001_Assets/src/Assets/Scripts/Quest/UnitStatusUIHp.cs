/*
 * Shows HP as a fill bar and a number, and turns on a warning animation while HP is low but not
 * zero.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Quest.UI
{
    public class UnitStatusUIHp : MonoBehaviour
    {
        private const float WARNING_THRESHOLD = 0.3f;

        [SerializeField]
        private Image imgHp;

        [SerializeField]
        private Text lblHp;

        [SerializeField]
        private Animator animator;

        public void Set(int current, int max)
        {
            float ratio = Mathf.InverseLerp(0.0f, max, current);

            imgHp.fillAmount = ratio;
            lblHp.text = string.Format("{0}", current);

            // At 0 or below the warning is off even though the ratio is 0. For example, 20 of 100
            // gives 0.2, which is below 0.3, so the warning shows.
            if (current <= 0)
            {
                SetWarning(false);
            }
            else
            {
                SetWarning(ratio < WARNING_THRESHOLD);
            }
        }

        private void SetWarning(bool value)
        {
            animator.SetBool("HPWaring", value);
        }
    }
}
