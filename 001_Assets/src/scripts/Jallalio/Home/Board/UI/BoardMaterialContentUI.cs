/*
 * Shows one requirement in a square's material list: an item or an amount of gold that is needed,
 * against the amount held. SetView and SetGold both store the box ID and show the item icon or the
 * gold icon. Both then cover the entry and disable its button when more is needed than is held.
 * Selection is tracked separately through SwitchSelect.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jallalio.UI;

namespace Jallalio.Home.Board.UI
{
    public class BoardMaterialContentUI : MonoBehaviour
    {
        [SerializeField]
        private ButtonEx btn;
        /// <summary>
        /// Each click emits this instance, so a listener can read BoxID and Selected.
        /// </summary>
        public IObservable<BoardMaterialContentUI> OnClick { get { return btn.OnClickAsObservable(this); } }

        /// <summary>マルゴト</summary>
        [SerializeField]
        private Text txtNeed;
        /// <summary>手持ち</summary>
        [SerializeField]
        private Text txtPossession;

        public int BoxID { get; private set; }

        /// <summary>アイテムの場合のアイコン</summary>
        [SerializeField]
        private ItemImage itemImage;

        /// <summary>ゴールドの場合のアイコン</summary>
        [SerializeField]
        private Image goldImage;

        /// <summary>選択中の状態</summary>
        public bool Selected { get; private set; }
        /// <summary>要求アイテム、要求ゴールドを取得できる状態か(CoverON時)</summary>
        [SerializeField]
        private SwitchComponent selectSwitch;
        [SerializeField]
        private SwitchComponent coverSwitch;

        public void SetView(int box_id, int item_id, int need, int possession)
        {
            BoxID = box_id;


            // マルゴト
            itemImage.itemID.Value = item_id;
            this.txtNeed.text = need.ToString();
            txtPossession.text = DisplayUtility.ItemAmountString(possession);
            // Emerald when enough is held, red otherwise; for example need 3 with 3 held gives
            // emerald and no cover, while 2 held gives red and a cover.
            txtPossession.color = possession >= need ? ColorExtensions.Emerald : ColorExtensions.Red;

            itemImage.gameObject.SetActive(true);
            this.goldImage.gameObject.SetActive(false);

            SwitchCover(need > possession);
        }

        public void SetGold(int box_id, int need, int possession)
        {
            BoxID = box_id;

            // Both gold amounts go through FormatGold; txtPossession's colour is not set here.
            txtNeed.text = StringExtensions.FormatGold(need);
            txtPossession.text = StringExtensions.FormatGold(possession);

            itemImage.gameObject.SetActive(false);
            goldImage.gameObject.SetActive(true);

            SwitchCover(need > possession);
        }

        public void SwitchSelect(bool b)
        {
            // The selection switch and Selected are updated together so they match.
            selectSwitch.Switch(b);
            Selected = b;
        }

        public void SwitchCover(bool b)
        {
            // Cover and button state are set together: a covered entry cannot be clicked.
            coverSwitch.Switch(b);
            btn.interactable = !b;
        }
    }
}
