/*
 * Shows a unit's level, its remaining experience and a sectioned experience gauge from a
 * UserUnitModel, and plays a gauge-full effect on request. Each view reference is checked for
 * null, so a prefab can leave out any of the texts, the gauge or the effect parent. The effect is
 * created on first use and reused afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

using Jallalio.UI;
using Jallalio.UI.Parts;
using Jallalio.Model;

namespace Jallalio.Home.UnitSettings
{
    public class LvExpContentUI : MonoBehaviour
    {
        [SerializeField] Text txtLevel;
        [SerializeField] Text txtRemainExpValue;
        [SerializeField] GaugeUI gauge;

        /// <summary>
        /// When txtMaxLevel is assigned, the level and max level go to separate texts; otherwise
        /// txtLevel gets both in one string.
        /// </summary>
        [Header("Maxを別で表示したい場合は設定する")]
        [SerializeField] Text txtMaxLevel;

        [SerializeField] Transform gaugeFullEffectParent;

        GaugeFullEffect gaugeFullEffect;

        public Text TextLevel
        {
            get { return txtLevel; }
        }

        public Text TextMaxLevel
        {
            get { return txtMaxLevel; }
        }

        public Text TextRemainExpValue
        {
            get { return txtRemainExpValue; }
        }

        public GaugeUI Gauge
        {
            get { return gauge; }
        }

        public void SetView(UserUnitModel userUnit)
        {
            if(txtLevel != null)
            {
                if(txtMaxLevel != null)
                {
                    txtMaxLevel.text = userUnit.MaxLevel.ToString();
                    txtLevel.text = userUnit.Level.ToString();
                }
                else
                {
                    // Example: level 12 with max level 40 shows "12/40".
                    txtLevel.text = string.Format("{0}/{1}", userUnit.Level, userUnit.MaxLevel);
                }
            }

            if(txtRemainExpValue != null)
            {
                txtRemainExpValue.text = userUnit.LvExp.RemainExp.ToString();
            }
            if(gauge != null)
            {
                // The gauge gets the current experience and the section boundaries from LvExp;
                // GaugeUI sorts the boundaries and fills only within the section that holds the
                // current value.
                var d = userUnit.LvExp.TotalExpSectionsByMaxLevel;
                gauge.SetData(userUnit.LvExp.Exp, d);
            }
        }

        /// <summary>
        /// Does nothing without a parent. The first call creates the effect under the parent and
        /// resets its transform, and later calls replay the same instance.
        /// </summary>
        public void LvupEffect()
        {
            if(gaugeFullEffectParent == null)
            {
                return;
            }

            if(gaugeFullEffect == null)
            {
                gaugeFullEffect = GaugeFullEffect.Create(gaugeFullEffectParent);
                gaugeFullEffect.transform.ResetTRS();
            }

            gaugeFullEffect.Play();
        }
    }
}
