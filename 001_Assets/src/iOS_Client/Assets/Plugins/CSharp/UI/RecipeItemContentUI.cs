/*
 * Fills one list entry for an item: SetView stores a recipe ID with the item's icon, name and
 * description. SetResultView shows the same item fields plus an amount and leaves RecipeID
 * unchanged. OnClick turns each button click into the RecipeID held at the moment of the click.
 * SetEndDate keeps at most one remaining-time subscription in dateDisposable, disposing the old
 * one before storing a new one, and OnDestroy disposes whatever is left. Create loads the content
 * from a prefab path under the given parent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jallalio.Master;
using Jallalio.UI;

namespace Jallalio.Home
{
    // アイテムを合成したときに
    // 合成結果を表示するContentのUI
    public class RecipeItemContentUI : MonoBehaviour
    {
        [SerializeField] private ItemImage itemImage;
        [SerializeField] private Text txtItemName;
        [SerializeField] private Text txtDescription;
        [SerializeField] private Text txtCoin;
        [SerializeField] private Text txtEndDate;
        [SerializeField] private ButtonEx btn;
        [SerializeField] private GameObject goCoinParent;
        [SerializeField] private GameObject goDateParent;
        [SerializeField] private GameObject goAmount;
        [SerializeField] private Text txtAmount;

        // レシピ用
        public int RecipeID { get; private set; }
        public Text TextItemName { get { return txtItemName; } }
        public Text TextDescription { get { return txtDescription; } }

        // レシピ一覧用
        public IObservable<int> OnClick { get { return btn.OnClickAsObservable().Select(_ => RecipeID); } }

        public static RecipeItemContentUI Create(Transform parent)
        {
            var path = "Prefabs/UI/Content/RecipeItemContent";
            var contentUI = UICreator.Create<RecipeItemContentUI>(path, parent, Vector3.one);
            return contentUI;
        }

        // レシピデータセット用
        public void SetView(int recipeID, Item item)
        {
            RecipeID = recipeID;
            SetItemImage(item.item_id);
            txtItemName.text = item.item_name;
            txtDescription.text = item.item_description;
        }

        // 合成結果表示用
        public void SetResultView(Item item, int amount)
        {
            SetItemImage(item.item_id);
            txtItemName.text = item.item_name;
            txtDescription.text = item.item_description;
            // The amount is shown as plain decimal text, so 3 becomes "3".
            txtAmount.text = string.Format("{0}", amount);
        }

        public void SetCoin(int need_coin)
        {
            txtCoin.text = need_coin.ToString();
        }

        //########################
        // 期限
        //########################
        private IDisposable dateDisposable;
        public void SetEndDate(DateTime endDate)
        {
            if (goDateParent != null) {
                // The date row is visible only when txtEndDate is set and the date is later than
                // DateTime.MinValue, so passing MinValue hides it.
                goDateParent.SetActive((txtEndDate != null) && (endDate > DateTime.MinValue));
            }
            if (txtEndDate != null) {
                if (DateTime.MinValue < endDate) {
                    // The previous subscription is disposed before the new one is stored, so two
                    // SetEndDate calls leave only the latest one attached to txtEndDate.
                    if (null != dateDisposable) {
                        dateDisposable.Dispose();
                    }
                    dateDisposable = UIUtility.SetTextEndDateRemain(txtEndDate, endDate, 1);
                }
            }
        }

        //########################
        // アイテムアイコンを表示
        //########################
        private void SetItemImage(int id)
        {
            itemImage.gameObject.SetActive(true);
            itemImage.itemID.Value = id;
        }

        private void OnDestroy()
        {
            // Ends the subscription created by SetEndDate together with this object.
            if (null != dateDisposable) {
                dateDisposable.Dispose();
            }
        }
    }
}
