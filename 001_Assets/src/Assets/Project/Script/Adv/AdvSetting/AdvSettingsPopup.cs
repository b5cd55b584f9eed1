/*
 * Builds the settings popup shown during ADV. Awake creates four slider rows under sliderParent,
 * for BGM, SE and voice volume plus the message speed item, and wires each row's minus and plus
 * events to step that same row's slider. Closing the popup is routed to PopupManager.CloseLatest.
 * Create instantiates the prefab onto the overlay canvas, OpenPopup hands the instance to
 * PopupManager, and Dispose destroys its GameObject.
 */
namespace Jallalio.Adv {
    using Home.Option.Settings;
    using UI;
    using UnityEngine;
    using UniRx;

    public class AdvSettingsPopup : PopupBase, System.IDisposable {
        [SerializeField] RectTransform sliderParent;

        SettingItemContentSliderUI bgmSlider;
        SettingItemContentSliderUI seSlider;
        SettingItemContentSliderUI voiceSlider;
        SettingItemContentSliderUI advMsgSpeedSlider;

        public static AdvSettingsPopup Create() {
            var resource = ResourceLoader.Load<AdvSettingsPopup>("Adv/Prefabs/AdvSettingsPopup");
            var popup = Instantiate(resource, CanvasManager.Instance.OverlayCanvas.transform);
            return popup;
        }

        protected override void Awake() {
            base.Awake();

            //BGM
            bgmSlider = SettingItemContentSliderUI.Create(sliderParent);
            bgmSlider.SetView(new BGMVolume());
            bgmSlider.OnMinus.Subscribe(_ => bgmSlider.SliderValueMinus());
            bgmSlider.OnPlus.Subscribe(_ => bgmSlider.SliderValuePlus());

            //SE
            seSlider = SettingItemContentSliderUI.Create(sliderParent);
            seSlider.SetView(new SEVolume());
            seSlider.OnMinus.Subscribe(_ => seSlider.SliderValueMinus());
            seSlider.OnPlus.Subscribe(_ => seSlider.SliderValuePlus());

            //Voice
            voiceSlider = SettingItemContentSliderUI.Create(sliderParent);
            voiceSlider.SetView(new VoiceVolume());
            voiceSlider.OnMinus.Subscribe(_ => voiceSlider.SliderValueMinus());
            voiceSlider.OnPlus.Subscribe(_ => voiceSlider.SliderValuePlus());

            //AdvMsgSpeed
            var advMsgSpeedItem = new AdvSettingItem();
            // Update fills the item's choices and its current selection before the item is passed
            // to SetView.
            advMsgSpeedItem.Update();
            advMsgSpeedSlider = SettingItemContentSliderUI.Create(sliderParent);
            advMsgSpeedSlider.SetView(advMsgSpeedItem);
            advMsgSpeedSlider.OnMinus.Subscribe(_ => advMsgSpeedSlider.SliderValueMinus());
            advMsgSpeedSlider.OnPlus.Subscribe(_ => advMsgSpeedSlider.SliderValuePlus());
            // Only the speed row hides its icon; the three volume rows keep whatever icon type the
            // row has by default.
            advMsgSpeedSlider.SetIconType(SettingItemContentSliderUI.IconType.None);

            //close button
            OnRaiseCloseEvent.Subscribe(_ => PopupManager.CloseLatest()).AddTo(this);
        }

        public void OpenPopup() {
            PopupManager.Open(this);
        }

        /// <summary>
        /// Because of new, this hides any Dispose on PopupBase, so a call made through a
        /// PopupBase-typed reference does not run this method.
        /// </summary>
        public new void Dispose() {
            Destroy(gameObject);
        }
    }
}
