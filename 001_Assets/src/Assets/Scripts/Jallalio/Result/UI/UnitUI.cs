/*
 * Shows one unit on the result screen: name, level, a Spine model created under unitParent, and a
 * gauge. SetUnit must come before LvupAction, because the Spine unit is created there. Later
 * SetUnit calls reuse the same model and only change the avatar.
 */
using UnityEngine;
using UnityEngine.UI;
using Jallalio.Quest.Result.DTO;
using Jallalio.Home.UnitSettings;
using Jallalio.UI.Parts;

namespace Jallalio.Quest.Result.UI
{

    /// <summary>
    /// ユニットのUI
    /// </summary>
    public class UnitUI : MonoBehaviour
    {
        #region SerializeFields

        [SerializeField]
        Text txtName;
        [SerializeField]
        Text txtLv;

        [SerializeField]
        GaugeUI gauge;

        [SerializeField]
        Transform unitParent;

        [SerializeField]
        Transform gaugeFullEffectParent;

        #endregion SerializeFields

        #region Variables

        MenuSpineUnit spineUnit;
        GaugeFullEffect gaugeFullEffect;

        #endregion Variables

        #region Properties
        public GaugeUI Gauge { get { return gauge; } }

        public Text TxtLv { get { return txtLv; } }
        #endregion Properties


        #region Public Methods

        /// <summary>
        /// ユニットを設定する
        /// </summary>
        public void SetUnit( UnitDTO dto, int current, int[] sections )
        {
            txtName.text = dto.name;
            // Formats the level in its default string form.
            txtLv.text = string.Format("{0}", dto.level);

            if( spineUnit == null )
            {
                // Created once. Its Button is disabled so the model does not take clicks.
                spineUnit = MenuSpineUnit.Create( unitParent, dto.avatarName, false );
                spineUnit.Button.enabled = false;
            }
            else
            {
                spineUnit.SetUnit( dto.avatarName, false );
            }


            gauge.SetData( current, sections );
        }

        /// <summary>
        /// レベルアップの演出
        /// </summary>
        public void LvupAction()
        {
            // Plays the Win animation on the model created by SetUnit.
            spineUnit.SetAnimation( MenuSpineUnit.AnimType.Win );
        }

        /// <summary>
        /// ゲージMAXのエフェクト
        /// </summary>
        public void LvupEffect()
        {
            // With no parent assigned, the effect is skipped.
            if( gaugeFullEffectParent == null ) return;

            if( gaugeFullEffect == null )
            {
                // Created on first use and kept, so later calls replay the same effect object.
                gaugeFullEffect = GaugeFullEffect.Create( gaugeFullEffectParent );
                gaugeFullEffect.transform.ResetTRS();
            }

            gaugeFullEffect.Play();
        }

        #endregion Public Methods
    }
}
