/*
 * Result screen panel for a pair of units. It forwards setup and level-up calls to a main and a
 * sub UnitUI, sets the friendly gauge, and exposes the children's gauges and level texts so other
 * code can drive them. It holds no state of its own; each property reads through to the child
 * component on every access.
 */
using Jallalio.Quest.Result.DTO;
using Jallalio.UI.Parts;
using Jallalio.Home.UnitSettings;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Quest.Result.UI
{

    /// <summary>
    /// ユニットペアのUI
    /// </summary>
    public class UnitPairUI : MonoBehaviour
    {
        #region SerializeFields

        /// <summary>
        /// Both unit slots and the friendly part are assigned in the Inspector; none are created
        /// here.
        /// </summary>
        [SerializeField]
        UnitUI mainUnitUI;
        [SerializeField]
        UnitUI subUnitUI;

        [SerializeField]
        FriendlyUI friendlyUI;


        #endregion SerializeFields



        #region Properties

        /// <summary>
        /// These properties return the children's objects directly, so changes made through them
        /// show up in the child UI.
        /// </summary>
        public GaugeUI GaugeFriendly             { get { return friendlyUI.Gauge; } }
        public GaugeUI GaugeMainUnit             { get { return mainUnitUI.Gauge; } }
        public GaugeUI GaugeSubUnit             { get { return subUnitUI.Gauge; } }
        public Text TxtMainUnitLv                { get { return mainUnitUI.TxtLv; } }
        public Text TxtSubUnitLv                { get { return subUnitUI.TxtLv; } }
        public Text TxtFriendlyLv                { get { return friendlyUI.TxtLv; } }
        public Text TxtFriendlyRemain            { get { return friendlyUI.TxtRemain; } }

        #endregion Properties


        #region Public Methods

        /// <summary>
        /// ユニットを設定する(メイン)
        /// </summary>
        public void SetMainUnit( UnitDTO dto, int current, int[] sections)
        {
            // current and sections go unchanged to the child's gauge, after its name, level and
            // Spine unit are set.
            mainUnitUI.SetUnit(dto, current, sections);
        }

        /// <summary>
        /// ユニットを設定する(サブ)
        /// </summary>
        public void SetSubUnit( UnitDTO dto, int current, int[] sections )
        {
            subUnitUI.SetUnit(dto, current, sections);
        }

        /// <summary>
        /// メインユニットのレベルアップ
        /// </summary>
        public void MainLvupAction()
        {
            // Needs SetMainUnit first, because the child's Spine unit only exists after SetUnit.
            mainUnitUI.LvupAction();
        }

        /// <summary>
        /// サブユニットのレベルアップ
        /// </summary>
        public void SubLvupAction()
        {
            subUnitUI.LvupAction();
        }

        /// <summary>
        /// メインユニットのレベルアップ
        /// </summary>
        public void MainLvupEffect()
        {
            // Plays the gauge-full effect for the main unit; the action variant plays the win
            // animation instead.
            mainUnitUI.LvupEffect();
        }

        /// <summary>
        /// サブユニットのレベルアップ
        /// </summary>
        public void SubLvupEffect()
        {
            subUnitUI.LvupEffect();
        }

        /// <summary>
        /// フレンドリーUI
        /// </summary>
        public void InitFriendlyGauge( int current, int[] sections )
        {
            // Goes straight to the friendly gauge's SetData; the friendly level and remaining
            // texts are not set here.
            GaugeFriendly.SetData(current, sections);
        }

        #endregion Public Methods
    }
}
