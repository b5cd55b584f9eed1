using Jallalio.UI;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.Option.Settings
{
    /// <summary>
    /// 設定画面の切り替えボタン
    /// </summary>
    public class OptionSwitchButton : MonoBehaviour
    {
        /// <summary>
        /// Clicks are re-emitted through OnClick with this button as the value, so a merged stream
        /// can tell which switch was pressed.
        /// </summary>
        [SerializeField]
        private ButtonEx btn = default;

        [SerializeField]
        private SwitchComponent switchComponent = default;

        [SerializeField]
        private Text txt = default;

        /// <summary>
        /// 番号
        /// </summary>
        public int Number { get; private set; }

        /// <summary>
        /// 選択状態管理コンポーネント
        /// </summary>
        public SwitchComponent SwitchComponent => switchComponent;

        /// <summary>
        /// クリック通知
        /// </summary>
        public IObservable<OptionSwitchButton> OnClick => btn.OnClickAsObservable().Select(_ => this);

        /// <summary>
        /// 選択状態切り替え
        /// </summary>
        /// <param name="b"></param>
        public void Switch(bool b)
        {
            // Only changes the visual state. The setting itself is changed through the item's
            // ChoiceData.
            switchComponent.Switch(b);
        }

        /// <summary>
        /// 番号設定
        /// </summary>
        /// <param name="number">番号</param>
        public void SetNumber(int number)
        {
            // Holds the ChoiceData Number, so click handlers can map this button back to its
            // choice.
            Number = number;
        }

        /// <summary>
        /// テキスト設定
        /// </summary>
        /// <param name="str">テキスト</param>
        public void SetText(string str)
        {
            txt.text = str;
        }

        /// <summary>
        /// ボタンの操作可否設定
        /// </summary>
        /// <param name="interactable"></param>
        public void SetInteractable(bool interactable)
        {
            // SettingItemContentSwitchUI passes false here for the currently selected choice.
            btn.interactable = interactable;
        }
    }
}
