/*
 * Shows the warning level. SetImage swaps the level sprite, gauge sprite and hazard color for a
 * level taken from a serialized per-level table, and SetGaugeAmount fills the gauge. Separate
 * animators play level up and level down, and a vignette keyed by level.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Quest.UI
{
    public class WarningUI : MonoBehaviour
    {
        [SerializeField]
        private Animator animator;

        [SerializeField]
        private Image imgWarningLv;

        [SerializeField]
        private Image imgWarningGauge;

        [SerializeField]
        private Image imgHazardWarning;

        [SerializeField]
        private Animator animRingRed;

        [SerializeField]
        private WarningUIResources[] resources;

        [SerializeField]
        private Animator animWarningVignette;

        /// <summary>
        /// One entry per warning level; level 1 is element 0.
        /// </summary>
        [Serializable]
        public class WarningUIResources
        {
            [SerializeField]
            private Sprite spLv;

            [SerializeField]
            private Sprite spGauge;

            [SerializeField]
            private Color hazardColor;

            public Sprite LvSprite
            {
                get
                {
                    return spLv;
                }
            }

            public Sprite GaugeSprite
            {
                get
                {
                    return spGauge;
                }
            }

            public Color HazardColor
            {
                get
                {
                    return hazardColor;
                }
            }
        }

        public void SetGaugeAmount(float value)
        {
            imgWarningGauge.fillAmount = value;
        }

        public void SetImage(int lv)
        {
            // lv must run from 1 to resources.Length; a higher value only logs an error and
            // returns. For example, with 3 entries, lv 2 reads index 1.
            if (lv > resources.Length)
            {
                Debug.LogError("素材がないよ");
                return;
            }

            int ind = lv - 1;
            imgWarningLv.sprite = resources[ind].LvSprite;
            imgWarningGauge.sprite = resources[ind].GaugeSprite;
            imgHazardWarning.color = resources[ind].HazardColor;
        }

        public void PlayLvUp()
        {
            animator.SetTrigger("LvUp");
        }

        public void PlayLvDown()
        {
            animator.SetTrigger("LvDown");
        }

        public void SetWarningVignette(int lv)
        {
            // Unlike SetImage, the level goes straight to the vignette animator's integer
            // parameter with no range check.
            animWarningVignette.SetInteger("WaningLv", lv);
        }
    }
}
