/*
 * One row of the item selection list: it shows an item's icon, name, description and optional end
 * date, and holds several buttons of which only one is visible at a time. The row reports any
 * click on its buttons as itself, and the list owner decides what the click means from
 * CurrentButtonType. Create loads the prefab and parents it, SetData fills in the item, and
 * SetButton chooses the visible button.
 */
using Jallalio.Model;
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI
{
    public class ItemSelectPopupContent : MonoBehaviour
    {
        public enum ButtonType
        {
            Use,
            Select,
            Unselect,
        }

        [SerializeField]
        private Text txtName;
        [SerializeField]
        private Text txtDescription;
        [SerializeField]
        private Transform iconParent;
        [SerializeField]
        private GameObject expirationDate;
        [SerializeField]
        private Text txtExpirationDate;
        [SerializeField]
        private ButtonEx[] btns;

        public static ItemSelectPopupContent Create(Transform parent)
        {
            var prefab = ResourceLoader.Load<UnityEngine.Object>("Prefabs/UI/Common/Popup/ItemSelectPopupContent");
            var gameObject = Instantiate(prefab) as GameObject;
            // Passing false keeps the prefab's local layout instead of preserving its world
            // position under the new parent.
            gameObject.transform.SetParent(parent, false);

            return gameObject.GetComponent<ItemSelectPopupContent>();
        }

        public IObservable<ItemSelectPopupContent> OnClick
        {
            get
            {
                // Clicks from all buttons, hidden or shown, are merged and mapped to this row, so
                // the emitted value carries no button index.
                return btns
                    .Select(b => b.OnClickAsObservable())
                    .Merge()
                    .Select(_ => this);
            }
        }

        public ItemModel ItemModel { get; private set; }

        public ButtonType CurrentButtonType { get; private set; }

        public void SetData(ItemModel item)
        {
            ItemModel = item;

            foreach (Transform t in iconParent)
            {
                Destroy(t.gameObject);
            }

            // Clearing iconParent first keeps only one icon when SetData is called again on a
            // reused row.
            ResourceIcon.Create(new ResourcePair(ResourceType.Item, item.id, item.amount, 0), iconParent);

            var master = Jallalio.Master.Item.Get(item.id);
            txtName.text = master.item_name;
            txtDescription.text = master.item_description;

            // The expiration row appears only when end_at parses to a date; otherwise it is hidden
            // and the old text is left as is.
            var endDate = MasterDataUtil.StringToDateTime(master.end_at);
            expirationDate.SetActive(endDate.HasValue);
            if (endDate.HasValue)
            {
                // The date is shown with a leading "～" followed by the year, month and day.
                txtExpirationDate.text = endDate.Value.ToString("～yyyy/MM/dd");
            }
        }

        public void SetButton(ButtonType buttonType)
        {
            CurrentButtonType = buttonType;

            btns.ForEachWithIncr((i, b) =>
            {
                // Button positions in btns must follow the enum order: Use shows index 0, Select
                // index 1, Unselect index 2, and every other button is hidden.
                b.gameObject.SetActive(i == (int)buttonType);
            });
        }
    }
}
