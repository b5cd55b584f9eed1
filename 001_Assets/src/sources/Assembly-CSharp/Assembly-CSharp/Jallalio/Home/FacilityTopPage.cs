/*
 * Page presenter for the facility top menu. Prepare builds the model, and on first use only, the
 * view and its button subscriptions. It then watches every expedition spy slot to keep the notice
 * badges current, and completes once the effect asset bundle and base preparation are done. Open
 * sets the header and shows the view after its effect loads. The buttons move to the atelier,
 * expedition, friendship or scenario archive pages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jallalio.Home;
using Jallalio.Home.Expedition;
using Jallalio.Master;
using Jallalio.Model;
using UniRx; using Unit = UniRx.Unit;

namespace Jallalio.Home
{
    public class FacilityTopPage : PageBase, IDisposable
    {
        private FacilityTopView view;
        private FacilityTopModel model;
        private CompositeDisposable disposable = new CompositeDisposable();
        private CompositeDisposable timerDisposable;

        public override Home.PageType PageType
        {
            get { return Home.PageType.FacilityTop; }
        }

        public override BGMType BGMType
        {
            get { return BGMType.Base; }
        }

        public override IObservable<Unit> Prepare(Dictionary<string, object> data)
        {
            // Must run before Initialize, because Initialize's last subscription reads model.
            UpdateModel();

            // 初回
            if (view == null)
            {
                view = FacilityTopView.Create();
                Initialize();
            }
            // Re-applied on every Prepare so the expedition button follows the current unlock
            // state.
            view.SetExpedition(LockUnlock.IsUnlockExpedition());

            if (timerDisposable != null)
                timerDisposable.Dispose();
            // Subscriptions from the previous Prepare are dropped here so that state watchers do
            // not pile up on each visit.
            timerDisposable = new CompositeDisposable();

            var expeditionSpyValues = Enum.GetValues(typeof(ExpeditionSpyIndex));
            var spyPlayingList = LocalUser.Instance.UserExpedition.UserSpyPlayingList.Values;
            foreach (ExpeditionSpyIndex spyIndex in expeditionSpyValues)
            {
                // For example, enum value 1 reads the first playing entry.
                var index = (int)spyIndex - 1; //userExpeditionデータ内のindexは1ずれている
                var spyPlayingModel = spyPlayingList.ElementAt(index);
                spyPlayingModel.State.Subscribe(x => {
                    // Any single slot's change recomputes the notice over all slots. A slot counts
                    // when it waits to be received, or when it is not idle and is force-cleared.
                    var notice = spyPlayingList.Any(playing =>
                        playing.State.Value == PlayingState.WaitReceive ||
                        (playing.State.Value != PlayingState.Idle && playing.IsForceClear));
                    view.SetNotice(notice, model.ExistNewArchive);
                }).AddTo(timerDisposable);
            }

            //演出用リソースの読み込み
            var path = new[] { FacilityTopView.EffectPath };
            var resLoad =
                ResourceLoader.LoadAssetBundles(path, view.gameObject).AsSingleUnitObservable();

            // Emits a single Unit once both the effect bundle load and the base preparation have
            // produced a value.
            return Observable.Zip(resLoad, base.Prepare(data))
                .Select(_ => Unit.Default);
        }

        /// <summary>
        /// Sets a header with a back button and a title, then shows the view only after its effect
        /// is reloaded.
        /// </summary>
        public override void Open(Dictionary<string, object> data)
        {
            // ヘッダー表示設定
            CommonHeaderPresenter.Instance.Show(
                CommonHeaderPresenter.ElementFlag.Back |
                CommonHeaderPresenter.ElementFlag.Title);
            // ヘッダー表示設定(タイトルはPresenterから設定)
            CommonHeaderPresenter.Instance.SetTitle(WordManager.GetWord("page_title_facility_top"));

            // ビュー更新
            UpdateView();
        }

        public override void Close(Home.PageType destination)
        {
            base.Close(destination);
            // Only hides the view, so the page's subscriptions remain for the next Prepare.
            view.Hide();
        }

        public override void RegisterToBackStack()
        {
            BackManager.Register(PageType, null);
        }

        private void Initialize()
        {
            view.OnWeapon.Subscribe(_ => ToWeapon()).AddTo(disposable);
            view.OnItem.Subscribe(_ => ToItem()).AddTo(disposable);
            // The locked and unlocked expedition buttons both open the expedition page.
            view.OnExpedition.Merge(view.OnLockExpedition).Subscribe(_ =>
            {
                HomePresenter.Instance.ChangePage(global::Jallalio.Home.PageType.ExpeditionTop, null, true, false);
            }).AddTo(disposable);

            view.OnFriendship.Subscribe(_ =>
            {
                HomePresenter.Instance.ChangePage(global::Jallalio.Home.PageType.Friendship, null, true, false);
            }).AddTo(disposable);

            view.OnScenarioArcive.Subscribe(_ =>
            {
                HomePresenter.Instance.ChangePage(global::Jallalio.Home.PageType.ScenarioArchive, null, true, false);
            }).AddTo(disposable);

            // The archive part of the notice is recomputed each time the expedition flag changes.
            model.ExistNewFinishedExpedition.Subscribe(existExpedition => { view.SetNotice(existExpedition, model.ExistNewArchive); }).AddTo(disposable);
        }

        private void UpdateModel()
        {
            // Creates the model on the first call; later calls only run its Update.
            if (model == null)
                model = new FacilityTopModel();
            else
                model.Update();
        }

        private void UpdateView()
        {
            // Take(1) shows the view once per call, after the new effect is placed, and then ends
            // that subscription.
            view.SetView().Take(1).Subscribe(_ =>
            {
                view.Show();
            }).AddTo(disposable);
        }

        private void ToWeapon()
        {
            var data = new Dictionary<string, object>();
            // Weapon and item share the atelier page and differ only in the resource_type entry
            // passed to it.
            data.Add("resource_type", ResourceType.Weapon);
            HomePresenter.Instance.ChangePage(global::Jallalio.Home.PageType.AtelierTop, data, true, false);
        }

        private void ToItem()
        {
            var data = new Dictionary<string, object>();
            data.Add("resource_type", ResourceType.Item);
            HomePresenter.Instance.ChangePage(global::Jallalio.Home.PageType.AtelierTop, data, true, false);
        }

        public void Dispose()
        {
            // The null checks let Dispose run whether or not Prepare ever created the timer
            // subscriptions or the model.
            if (disposable != null) disposable.Dispose();
            if (timerDisposable != null) timerDisposable.Dispose();
            if (model != null) model.Dispose();
        }
    }
}
