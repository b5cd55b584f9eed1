/*
 * Binds setting items to pooled switch and slider widgets on the pause screen. Subscriptions go
 * into one CompositeDisposable. That disposable is replaced on each SetInit and disposed when the
 * object is destroyed, so calling SetInit again does not stack handlers.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Async;
using Jallalio.Home.Option.Settings;
using Jallalio.UI;

namespace Jallalio.Quest.Pause.UI
{
    public class PauseSettingsUI : MonoBehaviour
    {
        [SerializeField] SettingItemContentSwitchUI[] switches = default;
        [SerializeField] SettingItemContentSliderUI[] sliders = default;
        [SerializeField] ButtonEx btn = default;

        CompositeDisposable disposable;

        public IObservable<UniRx.Unit> OnReset => this.btn.OnClickAsObservable();

        /// <summary>
        /// Items fill the switches and sliders in order, with a separate counter for each array.
        /// The third slider item therefore goes to sliders[2], however many switches come before
        /// it. Items of any other SelectType are skipped. The arrays must hold at least as many
        /// widgets as there are items of each type.
        /// </summary>
        public void SetInit(SettingItemBase[] settingItems)
        {
            // Drops the handlers from the previous call before new ones are added.
            if (this.disposable != null) this.disposable.Dispose();
            this.disposable = new CompositeDisposable();
            var indexSW = 0;
            var indexSL = 0;

            settingItems.ForEach(item =>
            {
                switch (item.SelectType)
                {
                    case SelectType.Switch:
                        var sw = this.switches[indexSW];
                        sw.UpdateView(item);
                        SetContentFirst(sw, item);
                        indexSW++;
                        break;
                    case SelectType.Slider:
                        var sl = this.sliders[indexSL];
                        SetContentFirst(sl, item);
                        sl.UpdateView(item);
                        indexSL++;
                        break;
                }
            });
        }

        void SetContentFirst(SettingItemContentSliderUI content, SettingItemBase item)
        {
            content.SetView(item);

            // The emitted value is used directly as an index into the item's choiceDatas.
            content.OnValueChanged.Subscribe(val =>
            {
                item.choiceDatas[val].Update();

                content.UpdateValue(val); //スライダーが動いた時は値を更新する

            }).AddTo(this.disposable);

            // The plus and minus buttons only move the slider. Any resulting value change then
            // comes back through OnValueChanged.
            content.OnPlus.Subscribe(_ =>
            {
                content.SliderValuePlus();

            }).AddTo(this.disposable);

            content.OnMinus.Subscribe(_ =>
            {
                content.SliderValueMinus();

            }).AddTo(this.disposable);
        }

        void SetContentFirst(SettingItemContentSwitchUI content, SettingItemBase item)
        {
            content.SetView(item);

            // Every button is switched off and made interactable. Then the pressed button is
            // switched on and locked, so exactly one choice shows as active and it cannot be
            // pressed again.
            content.OnSwitch.Subscribe(sb =>
            {
                var choiceData = item.choiceDatas.FirstOrDefault(data => data.Number == sb.Number);

                choiceData.Update();

                content.SwitchAll(false);
                content.InteractableAll(true);

                sb.Switch(true);
                sb.SetInteractable(false);

            }).AddTo(this.disposable);
        }

        public void SetActive(bool active)
        {
            this.gameObject.SetActive(active);
        }

        private void OnDestroy() 
        {
            if (disposable != null) disposable.Dispose();
        }
    }
}
