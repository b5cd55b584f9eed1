/*
 * Shows a confirmation popup before items are spent to unlock a scenario. The caller builds it
 * with Create, fills it once with SetData, and listens to OnClickDecide and OnClickCancel for the
 * answer. The popup only displays values and reports clicks. It changes no item counts itself.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Jallalio.UI
{

    /// <summary>
    /// 獲得道具確認ポップアップ
    /// </summary>
    public class ArchiveReleasePopup : PopupBase
    {
        [SerializeField]
        private Text txtMessage;
        [SerializeField]
        private ItemImage itemImage;
        [SerializeField]
        private ButtonEx btnCancel;
        [SerializeField]
        private ButtonEx btnDecide;
        [SerializeField]
        private Text txtAfterItemValue;
        [SerializeField]
        private Text txtBeforeItemValue;

        public static ArchiveReleasePopup Create()
        {
            var resoucePath = "Prefabs/UI/Common/Popup/ArchiveReleasePopup";
            return UICreator.CreatePopup<ArchiveReleasePopup>(resoucePath);
        }

        /// <summary>
        /// Closing the popup by any other route also counts as a cancel, because the base class
        /// close event is merged with the cancel button. Each read of this property builds a new
        /// merged stream.
        /// </summary>
        public IObservable<Unit> OnClickCancel
        {
            get
            {
                var switchOnRaiseCloseEvent = OnRaiseCloseEvent;
                return Observable.Merge(
                    this.btnCancel.OnClickAsObservable(),
                    switchOnRaiseCloseEvent
                );
            }
        }


        public IObservable<Unit> OnClickDecide
        {
            get { return this.btnDecide.OnClickAsObservable(); }
        }

        /// <summary>
        /// シナリオラベルの設定
        /// </summary>
        public void SetData(string scenarioTitle, string itemName, int itemId, int useValue, int possessionValue)
        {
            //ここでアイコンをセット
            itemImage.itemID.Value = itemId;

            // The localized message takes the item name as its first placeholder and the scenario
            // title as its second.
            txtMessage.text = string.Format(WordManager.GetWord("scenario_msg_confirm_item_release"), itemName, scenarioTitle);
            //開放前の所持数
            txtBeforeItemValue.text = possessionValue.ToString();

            //開放後の所持数
            var afterValue = possessionValue - useValue;
            // Worked example: owning 5 and using 2 shows 5 before and 3 after. The difference is
            // not clamped, so using more than is owned shows a negative count.
            txtAfterItemValue.text = afterValue.ToString();
        }


    }
}
