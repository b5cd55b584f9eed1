/*
 * Shows the SP gauge with a current/max label, sizes two ruler markers to the SP needed for the
 * active skill and for the burst, and fires animations when either is full.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Quest.UI
{
    public class UnitStatusUISp : MonoBehaviour
    {
        [SerializeField]
        private Image imgSp;

        [SerializeField]
        private Text lblSp;

        [SerializeField]
        private RectTransform rulerActiveSkill;

        [SerializeField]
        private RectTransform rulerJallalioBurst;

        [SerializeField]
        private Animator animator;

        public void Set(int current, int max)
        {
            float ratio = Mathf.InverseLerp(0.0f, (float)max, (float)current);

            imgSp.fillAmount = ratio;
            // For example, 30 and 100 show 30/100 with a fill of 0.3.
            lblSp.text = string.Format("{0}/{1}", current, max);
        }

        public void SetRulerActiveSkill(int need, int max)
        {
            float ratio = Mathf.InverseLerp(0.0f, (float)max, (float)need);
            Vector2 size = rulerActiveSkill.sizeDelta;
            // The ruler width is the same fraction of the SP bar's width, so need 40 of max 100 on
            // a 200-wide bar gives 80; the ratio is clamped, and it is 0 if max is 0.
            size.x = imgSp.rectTransform.sizeDelta.x * ratio;
            rulerActiveSkill.sizeDelta = size;
        }

        public void SetRulerJallalioBurst(int need, int max)
        {
            float ratio = Mathf.InverseLerp(0.0f, (float)max, (float)need);
            Vector2 size = rulerJallalioBurst.sizeDelta;
            size.x = imgSp.rectTransform.sizeDelta.x * ratio;
            rulerJallalioBurst.sizeDelta = size;
        }

        public void PlayActiveSkillFull()
        {
            animator.SetTrigger("SAFull");
        }

        public void PlayJallalioBurstFull()
        {
            animator.SetTrigger("SBFull");
        }
    }
}
