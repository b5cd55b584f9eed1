/*
 * Builds the help screen: Prepare loads the help list into a HelpModel alongside the base
 * preparation, Open checks the model and fills a HelpView with one collapsible category per
 * category entry, and Close tears it all down. Open reads model without a null check, so Prepare
 * must have finished first. Click subscriptions live in disposables, and the view is created
 * lazily in Open and destroyed in Close.
 */
using Jallalio.Home.Help.Model;
using Jallalio.Home.Help.UI;
using Jallalio.Networking;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.Help
{
    public partial class HelpPage : PageBase, IDisposable
    {
        private HelpView view;
        private HelpModel model;
        private CompositeDisposable disposables;

        public override PageType PageType { get { return PageType.Help; } }

        public override IObservable<Unit> Prepare(Dictionary<string, object> data)
        {
            // The model is assigned as a side effect inside Do, so it exists only once the request
            // has emitted; the response itself is reduced to Unit.
            var modelPreparation = API.HelpList()
                .Do(res => { model = new HelpModel(res.Response); })
                .Select(_ => Unit.Default);

            // Zip waits for a value from both sources, so the page counts as ready only after the
            // base preparation and the help request have both produced one.
            return Observable.Zip(base.Prepare(data), modelPreparation).AsSingleUnitObservable();
        }

        public override void Open(Dictionary<string, object> data)
        {
            // カテゴリがなかったらバグ画面へ
            if (!model.HelpCategories.Any())
            {
                Debug.LogError("カテゴリがない");
                ErrorHandler.WaitInputToTitle(ErrorCode.MasterMismatch);
                return;
            }

            // 内容がなかったらバグ画面へ
            if (!model.HelpContents.Any())
            {
                Debug.LogError("内容がない");
                ErrorHandler.WaitInputToTitle(ErrorCode.MasterMismatch);
                return;
            }

            // Releases the click subscriptions from any earlier Open before new ones are made, so
            // reopening does not stack duplicate toggle handlers.
            disposables.DisposeSafe();
            disposables = new CompositeDisposable();

            CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back
                                                    | CommonHeaderPresenter.ElementFlag.Title
                                                    | CommonHeaderPresenter.ElementFlag.Stamina
                                                    | CommonHeaderPresenter.ElementFlag.Gold
                                                    | CommonHeaderPresenter.ElementFlag.Crystal);
            CommonHeaderPresenter.Instance.SetTitle(WordManager.GetWord("page_title_help"));

            if (view == null)
            {
                view = HelpView.Create();
            }
            view.SetActive(true);
            view.Clear();

            // Categories appear in ascending Order; one with no key in HelpContents or with an
            // empty list is skipped, so no empty header is shown.
            foreach (var category in model.HelpCategories.OrderBy(c => c.Order).ToArray())
            {
                if (!model.HelpContents.ContainsKey(category.Category))
                {
                    continue;
                }

                var includeContents = model.HelpContents[category.Category];

                if (!includeContents.Any())
                {
                    continue;
                }

                view.CreateCategory(category, includeContents);
            }

            // Subscribing after the categories exist still covers them, because the view's click
            // streams emit for the current collection on subscribe.
            view.OnClickCategory.Subscribe(c => { c.Switch(!c.IsOpen); }).AddTo(disposables);  // カテゴリ
            view.OnClickElement.Subscribe(e => { e.Switch(!e.IsOpen); }).AddTo(disposables);    // エレメント
        }

        public override void Close(PageType destination)
        {
            base.Close(destination);
            // Dispose releases the model and the subscriptions; nulling view afterwards makes the
            // next Open build a fresh one.
            Dispose();
            GameObject.Destroy(view.gameObject);
            view = null;
        }

        public void Dispose()
        {
            model.DisposeSafe();
            disposables.DisposeSafe();
        }
    }
}
