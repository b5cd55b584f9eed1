/*
 * Default lifecycle for home pages, which subclasses override. Prepare covers the background and
 * returns the observable that loads this page's background, and PreOpen lifts the cover and
 * applies it. Open shows the shared header with only the back button, both transition checks
 * always allow leaving, and RegisterToBackStack records the page so it can be returned to.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace Jallalio.Home
{
    public abstract class PageBase
    {
        public abstract PageType PageType { get; }
        public virtual BGMType BGMType { get { return BGMType.Home; } }
        public virtual BGType BGType { get { return Home.BGType.Default; } }

        public virtual IObservable<Unit> Prepare(Dictionary<string, object> data)
        {
            // 遷移先のBGをカバーで見せないようにしてロード
            BackgroundManager.Instance.InCover();
            // The returned observable completes the background load for BGType, which subclasses
            // can change.
            return BackgroundManager.Instance.LoadBG(BGType);
        }

        public virtual void PreOpen(Dictionary<string, object> data)
        {
            // カバーが外れて遷移先のBGを表示する
            BackgroundManager.Instance.OutCover();
            BackgroundManager.Instance.Reflect();
        }

        public virtual void Open(Dictionary<string, object> data)
        {
            if (CommonHeaderPresenter.Instance != null)
            {
                // Only the Back flag is passed, so every other header element is hidden unless a
                // subclass calls Show again.
                CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back);
            }
        }

        public virtual void Close(PageType destination)
        {

        }

        public virtual IObservable<bool> IsTransition()
        {
            // 先頭から遷移可能な画面には遷移できる
            return Observable.Return(true);
        }

        public virtual IObservable<bool> IsBackTransition(PageType destination)
        {
            // 先頭から遷移可能な画面にはバックで遷移できる
            return Observable.Return(true);
        }

        public virtual void RegisterToBackStack()
        {
            // Data is null, so going back reopens this page type with no data.
            BackManager.Register(PageType, null);
        }
    }
}
