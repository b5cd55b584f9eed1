/*
 * Shows an item image with two optional captions: an amount at bottom left and a style multiplier
 * at bottom right. Each SetData variant sets the image id and ItemID, then shows or hides the
 * captions. Clicks emit the icon itself. Long-press events emit ItemID, and Awake subscribes
 * logging handlers to those streams.
 */
using System;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI
{
    public class ItemIcon : MonoBehaviour
    {
        [SerializeField]
        private ItemImage image;
        [SerializeField]
        private Text txtAmount;
        [SerializeField]
        private Text txtExpRate;
        [SerializeField]
        private ButtonEx button;

        private void Awake()
        {
            // Each property access makes a new chain on the button, so these subscriptions do not
            // share state with callers' subscriptions.
            OnLongPressEnter.Subscribe(_ => Debug.Log("OnPressEnter"));
            OnLongPressExit.Subscribe(_ => Debug.Log("OnPressExit"));
            OnLongPressing.Subscribe(_ => Debug.Log("OnPressing"));
        }

        public static ItemIcon Create(Transform parent)
        {
            string path = "Prefabs/UI/Icon/ItemIcon";
            var icon = UICreator.Create<ItemIcon>(path, parent, Vector3.one);
            return icon;
        }

        public int ItemID
        {
            get; private set;
        }
        /// <summary>
        /// This emits the icon itself, not its id, so a handler can change the icon, for example by
        /// calling UpdateAmount.
        /// </summary>
        public IObservable<ItemIcon> OnClick => button.OnClickAsObservable().Select(_ => this);

        public IObservable<int> OnLongPressEnter => button.OnLongPressEnterAsObservable().Select(_ => ItemID);

        public IObservable<int> OnLongPressExit => button.OnLongPressExitAsObservable().Select(_ => ItemID);

        public IObservable<int> OnLongPressing => button.OnLongPressingAsObservable().Select(_ => ItemID);

        /// <summary>
        /// アイテムマスターIDのみ指定
        /// </summary>
        public void SetData(int id)
        {
            // Both captions are hidden, so leftover text from an earlier amount or style call is
            // not shown.
            image.itemID.Value = id;
            ItemID = id;
            txtAmount.gameObject.SetActive(false);
            txtExpRate.gameObject.SetActive(false);
        }

        /// <summary>
        /// 個数表記, 左下
        /// </summary>
        public void SetDataWithAmount(int id, int amount)
        {
            image.itemID.Value = id;
            ItemID = id;
            // The amount text is written before its object is shown, so the old value is never
            // visible.
            UpdateAmount(amount);
            txtAmount.gameObject.SetActive(true);
            // This hides any multiplier left over from an earlier style call on this icon.
            txtExpRate.gameObject.SetActive(false);
        }
        /// <summary>
        /// スタイル表記, 右下
        /// </summary>
        public void SetDataWithStyle(int id, int style)
        {
            image.itemID.Value = id;
            ItemID = id;
            // A rate of 1 counts as no bonus and hides the caption; any other value is shown with
            // an "x" prefix, for example "x2".
            var rate = Calculator.CalcStyleRate(id, style);
            if (rate != 1)
            {
                txtExpRate.text = $"x{rate}";
                txtExpRate.gameObject.SetActive(true);
            }
            else
                txtExpRate.gameObject.SetActive(false);
            // The amount caption is hidden because this variant only shows style.
            txtAmount.gameObject.SetActive(false);
        }
        /// <summary>
        /// 個数、スタイル表記
        /// </summary>
        public void SetDataWithAmountAndStyle(int id, int amount, int style)
        {
            image.itemID.Value = id;
            ItemID = id;
            UpdateAmount(amount);
            // This uses the same rule as SetDataWithStyle: the multiplier appears only when the
            // rate differs from 1.
            var rate = Calculator.CalcStyleRate(id, style);
            if (rate != 1)
            {
                txtExpRate.text = $"x{rate}";
                txtExpRate.gameObject.SetActive(true);
            }
            else
                txtExpRate.gameObject.SetActive(false);
            txtAmount.gameObject.SetActive(true);
        }

        public void UpdateAmount(int amount)
        {
            // This changes only the text. Whether the label is visible depends on the last SetData
            // variant called.
            txtAmount.text = $"x{amount.ItemAmountString()}";
        }

        public void Interactable(bool b)
        {
            // This greys out the button through interactable, while SetButtonEnable switches off
            // the component.
            button.interactable = b;
        }

        public void SetButtonEnable(bool b)
        {
            button.enabled = b;
        }

        public void SetButtonSE(SE se)
        {
            button.SetSEId(se);
        }
    }
}
