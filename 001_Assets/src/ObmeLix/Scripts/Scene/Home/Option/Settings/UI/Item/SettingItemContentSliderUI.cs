/*
 * A slider row for a SettingItemBase whose choices are indexed steps. The slider runs from 0 to
 * the last choice index, its value is the selected choice's Number, and moving it invokes that
 * choice's callback, which writes to UserSettings. The plus and minus buttons step the value by
 * one, and UpdateValue enables each button only when a further step exists in its direction.
 * OnValueChanged, OnPlus and OnMinus expose these events as observables.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Jallalio.UI;

namespace Jallalio.Home.Option.Settings
{
    /// <summary>
    /// スライダーの項目パーツ
    /// </summary>
    public class SettingItemContentSliderUI : MonoBehaviour
    {
        [SerializeField]
        private Text txtName = default;

        [SerializeField]
        private Slider slider = default;

        [SerializeField]
        private ButtonEx btnPlusSlider = default;

        [SerializeField]
        private ButtonEx btnMinusSlider = default;

        [SerializeField]
        private GameObject speakerIcon = default;

        /// <summary>
        /// Creates the row from a fixed prefab path under parent.
        /// </summary>
        public static SettingItemContentSliderUI Create(Transform parent)
        {
            const string path = "Prefabs/UI/Option/SettingItemContentSliderUI";
            return UICreator.Create<SettingItemContentSliderUI>(path, parent);
        }

        /// <summary>
        /// 設定項目
        /// </summary>
        public SettingItemBase SettingItem { get; private set; }

        /// <summary>
        /// スライダーの値が変わった時に通知
        /// </summary>
        public IObservable<int> OnValueChanged => slider.OnValueChangedAsObservable().Select(val => (int)val);

        /// <summary>
        /// スライダー増やすボタン押下通知
        /// </summary>
        public IObservable<Unit> OnPlus => btnPlusSlider.OnClickAsObservable();

        /// <summary>
        /// スライダー減らすボタン押下通知
        /// </summary>
        public IObservable<Unit> OnMinus => btnMinusSlider.OnClickAsObservable();

        /// <summary>
        /// アイコン設定
        /// </summary>
        /// <param name="icon"></param>
        public void SetIconType(IconType icon)
        {
            // The speaker graphic is shown only for IconType.Speaker; None hides it.
            speakerIcon.SetActive(icon == IconType.Speaker);
        }

        /// <summary>
        /// 表示設定
        /// </summary>
        /// <param name="item">設定項目</param>
        public void SetView(SettingItemBase item)
        {
            // Sets the range and value before subscribing, so the index used below is already
            // within the choice range.
            UpdateView(item);

            // スライダーの値が変わった時にも切り替える
            slider.OnValueChangedAsObservable().Subscribe(value =>
            {
                // 切り替え
                var data = item.choiceDatas[(int)value];
                // The slider value is used directly as the choiceDatas index, e.g. value 5 on a
                // volume item runs Lv5's callback and stores 0.5f. UniRx's
                // OnValueChangedAsObservable also emits the current value on subscription, so the
                // selected choice's callback runs once right away. AddTo ties the subscription's
                // lifetime to this GameObject.
                data.Update();

            }).AddTo(gameObject);
        }

        /// <summary>
        /// 表示更新
        /// </summary>
        /// <param name="item">設定項目</param>
        public void UpdateView(SettingItemBase item)
        {
            // Records which item this row currently shows.
            SettingItem = item;

            txtName.text = item.Name;
            slider.minValue = 0;
            // The maximum is the last index, e.g. eleven slider levels give a range of 0 to 10.
            slider.maxValue = item.choiceDatas.Length - 1;
            // firstChoice must be set before this is called. The slider starts on its Number,
            // which is the choice's index.
            slider.value = item.firstChoice.Number;

        }

        /// <summary>
        /// 値を更新
        /// </summary>
        public void UpdateValue(int value)
        {
            // Reads the slider's current value, e.g. at 10 of 0–10 the plus button is disabled and
            // the minus button enabled.
            InteractableForPlusBtn(slider.value < slider.maxValue);
            InteractableForMinusBtn(slider.value > slider.minValue);
        }

        /// <summary>
        /// スライダーをプラスする
        /// </summary>
        public void SliderValuePlus()
        {
            // Assigning value raises the slider's change event, which runs the callback set up in
            // SetView. Unity's Slider clamps to maxValue, so at the top this has no effect.
            slider.value++;
        }

        /// <summary>
        /// スライダーをマイナスする
        /// </summary>
        public void SliderValueMinus()
        {
            // Unity's Slider clamps to minValue, so at 0 this has no effect.
            slider.value--;
        }

        /// <summary>
        /// スライダー増やすボタンの操作可否
        /// </summary>
        public void InteractableForPlusBtn(bool interactable)
        {
            btnPlusSlider.interactable = interactable;
        }

        /// <summary>
        /// スライダー減らすボタンの操作可否
        /// </summary>
        public void InteractableForMinusBtn(bool interactable)
        {
            btnMinusSlider.interactable = interactable;
        }
        /// <summary>
        /// Selects which icon SetIconType shows.
        /// </summary>
        public enum IconType
        {
            None,
            Speaker
        }
    }
}
