/*
 * A row of choice buttons for a SettingItemBase. UpdateView shows one OptionSwitchButton per
 * choice with its label and Number. It marks the button for firstChoice as on and makes it
 * non-interactive, so only the other choices can be clicked. Clicks from all buttons are merged
 * into OnSwitch, and SwitchAll and InteractableAll set every button at once.
 */
using Jallalio.UI;
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.Option.Settings
{
    /// <summary>
    /// スイッチの項目パーツ
    /// </summary>
    public class SettingItemContentSwitchUI : MonoBehaviour
    {
        [SerializeField]
        private Text txtName = default;

        [SerializeField]
        private Text txtDescription = default;

        [SerializeField]
        private OptionSwitchButton[] switches = default;

        /// <summary>
        /// Creates the row from a fixed prefab path under parent.
        /// </summary>
        public static SettingItemContentSwitchUI Create(Transform parent)
        {
            const string path = "Prefabs/UI/Option/SettingItemContentSwitchUI";
            return UICreator.Create<SettingItemContentSwitchUI>(path, parent);
        }

        /// <summary>
        ///　設定項目
        /// </summary>
        public SettingItemBase SettingItem { get; private set; }

        /// <summary>
        /// スイッチのクリック通知
        /// </summary>
        public IObservable<OptionSwitchButton> OnSwitch => Observable.Merge(switches.Select(s => s.OnClick));

        /// <summary>
        /// 表示設定
        /// </summary>
        /// <param name="item">設定項目</param>
        public void SetView(SettingItemBase item)
        {
            // Unlike the slider row, this adds no subscription. Click handling is left to whoever
            // observes OnSwitch.
            UpdateView(item);
        }

        /// <summary>
        /// 表示更新
        /// </summary>
        /// <param name="item">設定項目</param>
        public void UpdateView(SettingItemBase item)
        {
            SettingItem = item;

            txtName.text = item.Name;
            // This is empty for the volume items.
            txtDescription.text = item.Description;

            // いったんすべて非表示にしておく
            switches.ForEach(s => s.gameObject.SetActive(false));

            // Buttons are matched to choices by position, so the prefab needs at least as many
            // switches as the item has choices, e.g. three for SkillPerformance. Buttons beyond
            // the choice count stay hidden.
            for (int count = item.choiceDatas.Length, i = 0; i < count; i++)
            {
                var data = item.choiceDatas[i];
                var s = switches[i];
                s.gameObject.SetActive(true);
                s.SetText(data.Name);
                // The button keeps the choice's Number, so a click on it reported through OnSwitch
                // can be traced back to the choice.
                s.SetNumber(data.Number);
                // The selected choice is shown as on and disabled; every other choice is shown as
                // off and clickable.
                s.Switch(item.firstChoice.Number == data.Number);
                s.SetInteractable(!(item.firstChoice.Number == data.Number));
            }
        }

        /// <summary>
        /// すべてのスイッチを指定した状態にする
        /// </summary>
        /// <param name="b">bool</param>
        public void SwitchAll(bool b)
        {
            // This also affects hidden buttons.
            switches.ForEach(s => s.Switch(b));
        }

        /// <summary>
        /// すべてのスイッチを操作可否切り替え
        /// </summary>
        /// <param name="b"></param>
        public void InteractableAll(bool b)
        {
            // This also affects hidden buttons.
            switches.ForEach(s => s.SetInteractable(b));
        }
    }
}
