/*
 * Shows one party member on the pause screen: a unit icon, optional nickname and name labels, HP
 * and SP gauges, and a selection highlight. Set stores the unit's ID, and OnClick reports that ID
 * when the button is pressed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Async;
using Jallalio.UI;
using Jallalio.Model;

namespace Jallalio.Quest.Pause.UI
{
    public class PauseUnitUI : MonoBehaviour
    {
        [SerializeField] Transform iconParent = default;
        [SerializeField] Text txtNickname = default;
        [SerializeField] Text txtName = default;
        [SerializeField] PauseGaugeUI hpGaugeUI = default;
        [SerializeField] PauseGaugeUI spGaugeUI = default;
        [SerializeField] ButtonEx btn = default;
        [SerializeField] GameObject goSelected = default;

        UnitIcon unitIcon;

        /// <summary>
        /// UnitID is read at click time, so the stream reports the unit from the latest Set call.
        /// </summary>
        public IObservable<int> OnClick =>
            this.btn.OnClickAsObservable().Select(_ => this.UnitID);

        /// <summary>
        /// Holds the ID from the last Set call and stays 0 until the first one.
        /// </summary>
        public int UnitID { get; private set; }

        /// <summary>
        /// The icon is created once and then updated with each unit's ID, rarity and style. The
        /// label fields may be left unassigned, and a null label is skipped.
        /// </summary>
        public void Set(UserUnitModel userUnitModel,
            int currentHp, int maxHp, int currentSp, int maxSp)
        {
            this.UnitID = userUnitModel.UnitID;
            // プレハブから作成は初回のみ
            if (this.unitIcon == null)
            {
                this.unitIcon = UnitIcon.Create(this.iconParent);
                this.unitIcon.GetComponent<RectTransform>().FixParent();
            }
            this.unitIcon.SetDataPlane(
                userUnitModel.UnitID,
                userUnitModel.DisplayRarity,
                userUnitModel.Style
            );
            if (this.txtNickname != null)
            {
                this.txtNickname.text = userUnitModel.Nickname;
            }
            if (this.txtName != null)
            {
                this.txtName.text = userUnitModel.UnitName;
            }
            this.hpGaugeUI.SetData(currentHp, maxHp);
            this.spGaugeUI.SetData(currentSp, maxSp);
        }

        /// <summary>
        /// Only switches the highlight object on or off. Deciding which slot is highlighted is left
        /// to the caller.
        /// </summary>
        public void UpdateSelected(bool b)
        {
            this.goSelected.SetActive(b);
        }
    }
}
