/*
 * Shows an item's image, name and description, plus the amount and a limited-period date for an
 * ItemModel. The model overload calls the plain overload first and then fills the extra fields.
 */
using UnityEngine;
using UnityEngine.UI;

using Jallalio.Model;

namespace Jallalio.UI
{
    public class ItemContentUI : MonoBehaviour
    {
        [SerializeField] ItemImage imgItem;

        [SerializeField] Text txtName;
        [SerializeField] Text txtDescription;
        [SerializeField] Text txtAmount;
        [SerializeField] Text txtLimitedDate;

        [SerializeField] GameObject goLimitedDate;


        public void SetView(int item_id, string name, string description)
        {
            if(imgItem != null)
            {
                imgItem.itemID.Value = item_id;
            }
            if(txtName != null)
            {
                txtName.text = name;
            }
            if(txtDescription != null)
            {
                txtDescription.text = description;
            }
        }

        public void SetView(ItemModel model)
        {
            SetView(model.id, model.master.item_name, model.master.item_description);

            if(txtAmount != null)
            {
                // Example: an amount of 3 shows "x3".
                txtAmount.text = string.Format("x{0}", model.amount);
            }
            // The date group is shown only for limited items, and the date text is written only in
            // that case.
            if(goLimitedDate != null)
            {
                goLimitedDate.SetActive(model.IsLimited());
            }
            if(model.IsLimited() && txtLimitedDate != null)
            {
                txtLimitedDate.text = model.endDate.ToString("～yyyy/MM/dd HH:mm");
            }

        }
    }

}
