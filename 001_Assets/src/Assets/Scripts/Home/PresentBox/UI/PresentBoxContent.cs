/*
 * Displays one present row, either as an unreceived present with a receive button and expiry date
 * or as a received entry showing its receive date. The row remembers the present id from its last
 * fill, and OnReceive reports that id on click, so the view can reuse rows for different presents.
 * A received present that was replaced shows one replaced resource per row, picked by index,
 * together with the original's name.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Jallalio.UI;
using UniRx;

namespace Jallalio.Home.PresentBox.UI
{
    public class PresentBoxContent : MonoBehaviour
    {
        #region SerializeFields

        [SerializeField]
        private ResourceIcon resourceIcon;

        [SerializeField]
        private ButtonEx btnReceive;

        [SerializeField]
        private Text txtResourceName, txtAmount, txtDescription;

        [SerializeField]
        private Text txtLimitedDate, txtDate, txtTitleDate, txtReplace;

        [SerializeField]
        private GameObject goLimitedDate, goReplace;

        #endregion

        #region public
        public static PresentBoxContent Create(Transform parent)
        {
            var path = $"Prefabs/UI/PresentBox/PresentBoxContent";
            return UICreator.Create<PresentBoxContent>(path, parent);
        }
        #endregion

        /// <summary>
        /// The id is read when the click happens, so a reused row reports the present it currently
        /// shows.
        /// </summary>
        public IObservable<int> OnReceive => btnReceive.OnClickAsObservable().Select(_ => present_box_id);

        int present_box_id;
        public void SetView(PresentBoxDTO dto)
        {
            SetCommon(dto);

            txtTitleDate.text = WordManager.GetWord("present_box_title_get_date");
            txtDate.text = dto.GetDate;
            txtLimitedDate.text = dto.LimitedDate;

            goReplace.SetActive(false);
            SetReceived(false);
        }

        /// <summary>
        /// For replaced presents, index picks the entry of ReplacedResourceList; otherwise it is
        /// ignored. The expiry text keeps its last value, but SetReceived hides it along with the
        /// button.
        /// </summary>
        public void SetViewReceived(PresentBoxDTO dto, int index)
        {
            if (dto.isResourceReplace)
            {
                goReplace.SetActive(true);
                SetReplace(dto, index);
            }
            else
            {
                goReplace.SetActive(false);
                SetCommon(dto);
            }

            txtTitleDate.text = WordManager.GetWord("present_box_title_received_date");
            txtDate.text = dto.ReceivedDate;

            SetReceived(true);
        }

        void SetCommon(PresentBoxDTO dto)
        {
            present_box_id = dto.present_box_id;
            txtResourceName.text = dto.Name;
            txtDescription.text = dto.Description;

            SetAmount((ResourceType)dto.resource_type, dto.Amount);

            resourceIcon.Render((ResourceType)dto.resource_type, dto.resource_id, dto.resource_value_id, dto.Amount);
        }

        /// <summary>
        /// Name, amount and icon come from the replaced resource at index, while the description
        /// stays the present's own and txtReplace shows the original name.
        /// </summary>
        void SetReplace(PresentBoxDTO dto, int index)
        {
            present_box_id = dto.present_box_id;
            txtResourceName.text = dto.DestName(index);
            txtDescription.text = dto.Description;

            var rr = dto.ReplacedResourceList.ElementAt(index);
            SetAmount(rr.resource_type, rr.amount);

            resourceIcon.Render(rr.resource_type, rr.resource_id, rr.resource_value_id, rr.amount);

            txtReplace.text = dto.OriginName;
        }

        /// <summary>
        /// Countable types show a multiplier, so Gold with 500 gives x500; Weapon, Unit, Recipe and
        /// any unlisted type leave the text empty.
        /// </summary>
        void SetAmount(ResourceType resourceType, int amount)
        {
            string amountText = string.Empty;
            switch ((ResourceType)resourceType)
            {
                case ResourceType.Item:
                case ResourceType.Gold:
                case ResourceType.Crystal:
                case ResourceType.EventPoint:
                    amountText = $"x{amount}";
                    break;
                case ResourceType.Weapon:
                case ResourceType.Unit:
                case ResourceType.Recipe:
                    break;
                case ResourceType.Stamina:
                case ResourceType.UserExp:
                case ResourceType.FriendPoint:
                    amountText = $"x{amount}";
                    break;
            }

            txtAmount.text = amountText;
        }

        /// <summary>
        /// The expiry date and the receive button appear only for presents not yet received.
        /// </summary>
        void SetReceived(bool isReceived)
        {
            goLimitedDate.gameObject.SetActive(!isReceived);
            btnReceive.gameObject.SetActive(!isReceived);
        }
    }
}
