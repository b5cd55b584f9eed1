/*
 * Builds a settings screen with four category tabs: a presenter owns a model of setting items, and
 * a view renders those items as switch rows or slider rows. Opening the page sets up the shared
 * header, creates or refreshes the model, and then pushes its items into the view. The view is
 * created on first use, and its tab and reset events are wired only at that point. The view keeps
 * one row per setting item type and reuses rows on later refreshes, so reopening updates values in
 * place. Row input writes straight to the item's choice data, and reset asks for a yes/no
 * confirmation before the model is reset and redrawn.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using Jallalio.UI;
using Jallalio.Master;
using UnityEngine;
using UnityEngine.UI;
using UniRx; using Unit = UniRx.Unit;

namespace Jallalio.Home.Option.Settings
{
    //=============================================
    // ゲーム設定画面（Presenter）
    //=============================================
    public class SettingsPage : PageBase, IDisposable
    {
        /// <summary>
        /// Created by the first UpdateView call and reused afterwards, so its event subscriptions
        /// are made only once.
        /// </summary>
        private SettingsView view;
        /// <summary>
        /// Built by the first UpdateModel call; later calls refresh this same instance through
        /// Update instead of replacing it.
        /// </summary>
        private SettingsModel model;
        /// <summary>
        /// Holds the tab and reset subscriptions made in InitializeView; only Dispose releases
        /// them.
        /// </summary>
        private CompositeDisposable disposable = new CompositeDisposable();                         // UIイベント監視用オブジェクト
        public override PageType PageType { get { return PageType.Setting; } }

        //=======================================
        //=== 公開用メソッド
        //=======================================
        public override void Open(Dictionary<string, object> data)
        {
            // The header is a shared singleton, so its title and visible elements are set again on
            // every open.
            CommonHeaderPresenter.Instance.SetTitle(WordManager.GetWord("page_title_settings"));
            CommonHeaderPresenter.Instance.Show(
                CommonHeaderPresenter.ElementFlag.Back      | CommonHeaderPresenter.ElementFlag.Title |
                CommonHeaderPresenter.ElementFlag.Stamina   | CommonHeaderPresenter.ElementFlag.Gold |
                CommonHeaderPresenter.ElementFlag.Crystal
            );
            // The model must exist before UpdateView, which reads model.SettingItems; on the first
            // open this order also means the view is created and wired after the model.
            UpdateModel();
            UpdateView();
            view.Show();
        }

        public override void Close(PageType destination)
        {
            // The base close runs first and the view is only hidden, so the view and its
            // subscriptions survive for the next Open.
            base.Close(destination);
            view.Hide();
        }

        public void UpdateModel()
        {
            // The first call creates the model; every later call updates it in place.
            if (model == null)
                model = new SettingsModel();
            else
                model.Update();
        }

        public void UpdateView()
        {
            // First call only: create the view, wire its events, and show the System tab. Wiring
            // here instead of in Open keeps subscriptions from being added again on each open.
            if (view == null)
            {
                view = SettingsView.Create();
                InitializeView();
                view.SwitchTab(SettingCategory.System);
            }

            // Runs on every call, so a reopen or a reset pushes current item values into rows that
            // already exist.
            view.SetView(model.SettingItems);
        }

        private void InitializeView()
        {
            // A tab click stores the chosen category in the model, then shows that panel and
            // highlights its tab.
            view.OnClickTab
                .Subscribe(category =>
                {
                    model.CurrentDispCategory = category;
                    view.SwitchTab(category);
                })
                .AddTo(disposable);

            view.OnReset
                .Subscribe(_ =>
                {
                    // Nothing changes until the player answers yes; then the model is reset,
                    // UpdateView refreshes the existing rows from the reset items, and the
                    // confirmation popup is closed.
                    Action OnYes = () =>
                    {
                        model.ResetSettings();
                        UpdateView();
                        PopupManager.CloseLatest();
                    };
                    OpenConfirmPopup(OnYes);
                })
                .AddTo(disposable);
        }

        /// <summary>
        /// The yes handler is wrapped so a null action is ignored; the no button only closes the
        /// latest popup.
        /// </summary>
        private void OpenConfirmPopup(Action onYes)
        {
            UICreator.OpenPopup(
                WordManager.GetWord("msg_confirm_setting_reset"),
                Constants.BUTTON_YES, Constants.BUTTON_NO,
                () => onYes?.Invoke(),
                PopupManager.CloseLatest);
        }

        /// <summary>
        /// Releases only the presenter's own subscriptions; each row's subscriptions are tied to
        /// that row object.
        /// </summary>
        public void Dispose()
        {
            disposable?.Dispose();
        }
    }

    //=============================================
    // ゲーム設定画面（View）
    //=============================================
    public class SettingsView : ViewBase
    {
        /// <summary>
        /// Scrolled back to the top on every tab switch.
        /// </summary>
        [SerializeField] private ScrollRect scrollview;
        [SerializeField] private ContentSizeFitter fitter;

        /// <summary>
        /// One panel per category; SwitchTab activates the one that matches.
        /// </summary>
        [SerializeField] private GameObject goSystem;
        [SerializeField] private GameObject goSound;
        [SerializeField] private GameObject goMission;
        [SerializeField] private GameObject goNotification;

        /// <summary>
        /// Containers that new rows are created under, chosen by GetParent from the item's
        /// category.
        /// </summary>
        [SerializeField] private Transform systemParent;
        [SerializeField] private Transform soundParent;
        [SerializeField] private Transform missionParent;
        [SerializeField] private Transform notificationParent;

        [SerializeField] private Achievement.UI.CategoryTab tabSystem;
        [SerializeField] private Achievement.UI.CategoryTab tabSound;
        [SerializeField] private Achievement.UI.CategoryTab tabMission;
        [SerializeField] private Achievement.UI.CategoryTab tabNotification;

        [SerializeField] private ButtonEx btnReset;

        /// <summary>
        /// Rows already built, searched by setting item type so each type gets a single row; both
        /// lists are disposed in OnDestroy.
        /// </summary>
        private ReactiveCollection<SettingItemContentSliderUI> sliderContents = new ReactiveCollection<SettingItemContentSliderUI>();
        private ReactiveCollection<SettingItemContentSwitchUI> switchContents = new ReactiveCollection<SettingItemContentSwitchUI>();
        public static SettingsView Create()
        {
            string path = "Prefabs/UI/Option/SettingsView";
            return UICreator.CreatePage<SettingsView>(path);
        }

        //=======================================
        //=== 公開用プロパティ
        //=======================================
        public IObservable<SettingCategory> OnClickTab
        {
            get
            {
                // Each read of this property builds a new merged stream that turns each tab's
                // click into its category, e.g. a click on tabSound emits SettingCategory.Sound.
                return Observable.Merge(
                    tabSystem.OnClick.Select(_=> SettingCategory.System),
                    tabSound.OnClick.Select(_=> SettingCategory.Sound),
                    tabMission.OnClick.Select(_ => SettingCategory.SpyMission),
                    tabNotification.OnClick.Select(_ => SettingCategory.Notification)
                );
            }
        }

        public IObservable<Unit> OnReset
        {
            get { return btnReset.OnClickAsObservable(); }
        }

        //=======================================
        //=== 公開用メソッド
        //=======================================
        public void SwitchTab(SettingCategory category)
        {
            // Each panel and tab is set from its own comparison, so for any of the four categories
            // exactly one is on, and picking the current tab again changes nothing.
            goSystem.SetActive(category == SettingCategory.System);
            goSound.SetActive(category == SettingCategory.Sound);
            goMission.SetActive(category == SettingCategory.SpyMission);
            goNotification.SetActive(category == SettingCategory.Notification);

            tabSystem.Switch(category == SettingCategory.System);
            tabSound.Switch(category == SettingCategory.Sound);
            tabMission.Switch(category == SettingCategory.SpyMission);
            tabNotification.Switch(category == SettingCategory.Notification);
            // In Unity's normalized scroll position, 1 means the top, so each tab opens scrolled
            // to its start.
            scrollview.verticalNormalizedPosition = 1f;
        }

        /// <summary>
        /// Routes each item by select type to a reused or new row; items of any other select type
        /// are skipped.
        /// </summary>
        public void SetView(SettingItemBase[] settingItems)
        {
            settingItems.ForEach(item =>
            {
                switch (item.SelectType)
                {
                    case SelectType.Switch:
                        GetOrCreateSwitch(item);
                        break;

                    case SelectType.Slider:
                        GetOrCreateSlider(item);
                        break;
                }
            });
        }

        private SettingItemContentSliderUI GetOrCreateSlider(SettingItemBase item)
        {
            // Rows are matched by SettingItemType; a match is refreshed with the new item and
            // returned, so calling SetView again adds no duplicate rows.
            var exists = sliderContents.Where(content => content.SettingItem.SettingItemType == item.SettingItemType);
            if (!exists.IsNullOrNotAny())
            {
                exists.First().UpdateView(item);
                return exists.First();
            }

            // Only for a type not seen before: create the row under its category's container, wire
            // it once, and add it to the list.
            var parent = GetParent(item.Category);
            var content = SettingItemContentSliderUI.Create(parent);
            SetContentFirst(content, item);
            sliderContents.Add(content);
            return content;
        }

        /// <summary>
        /// Runs once per new slider row; its subscriptions are tied to the row and end when the row
        /// is destroyed.
        /// </summary>
        private void SetContentFirst(SettingItemContentSliderUI content, SettingItemBase item)
        {
            content.SetView(item);
            content.OnValueChanged
                .Subscribe(val =>
                {
                    // The slider value is used as an index into choiceDatas, so it must stay
                    // within that array; e.g. a value of 2 applies the third choice before the row
                    // shows it.
                    item.choiceDatas[val].Update();
                    content.UpdateValue(val);
                })
                .AddTo(content);
            // Plus and minus step the slider through the row's own methods.
            content.OnPlus.Subscribe(_ => { content.SliderValuePlus(); }).AddTo(content);
            content.OnMinus.Subscribe(_ => { content.SliderValueMinus(); }).AddTo(content);
        }

        private SettingItemContentSwitchUI GetOrCreateSwitch(SettingItemBase item)
        {
            // Same reuse-by-type rule as for sliders, checked against the switch row list.
            var exists = switchContents.Where(content => content.SettingItem.SettingItemType == item.SettingItemType);
            if (!exists.IsNullOrNotAny())
            {
                exists.First().UpdateView(item);
                return exists.First();
            }

            var parent = GetParent(item.Category);
            var content = SettingItemContentSwitchUI.Create(parent);
            SetContentFirst(content, item);
            switchContents.Add(content);
            return content;
        }

        /// <summary>
        /// Any unlisted category falls back to the notification container.
        /// </summary>
        private Transform GetParent(SettingCategory category)
        {
            switch (category)
            {
                case SettingCategory.System:        return systemParent;
                case SettingCategory.Sound:         return soundParent;
                case SettingCategory.SpyMission:    return missionParent;
                case SettingCategory.Notification:  return notificationParent;
                default: return notificationParent;
            }
        }

        /// <summary>
        /// Runs once per new switch row; the handler treats the row's buttons as a radio group.
        /// </summary>
        private void SetContentFirst(SettingItemContentSwitchUI content, SettingItemBase item)
        {
            content.SetView(item);
            content.OnSwitch
                .Subscribe(sb =>
                {
                    // The pressed button's Number selects the matching choice, which is applied at
                    // once.
                    var choice = item.choiceDatas.FirstOrDefault(data => data.Number == sb.Number);
                    choice.Update();

                    // Every button is cleared first, then only the pressed one is turned on and
                    // made non-interactable, so the current choice can't be pressed again.
                    content.SwitchAll(false);
                    content.InteractableAll(true);

                    sb.Switch(true);
                    sb.SetInteractable(false);
                })
                .AddTo(content);
        }

        /// <summary>
        /// Disposes the row collections when this view object is destroyed.
        /// </summary>
        void OnDestroy()
        {
            sliderContents?.Dispose();
            switchContents?.Dispose();
        }
    }
}
