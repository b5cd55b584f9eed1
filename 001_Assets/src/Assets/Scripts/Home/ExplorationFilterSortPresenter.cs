/*
 * Forwards presses of the filter, sort and sort-order icons to whatever actions are currently set,
 * so any code holding this object can raise those events. Initialize subscribes to each icon's
 * click stream, and each subscription calls the matching action only at the moment a press
 * arrives. Because of that, SetAction can be called before or after Initialize. All subscriptions
 * live in one container that Dispose releases.
 */
using System;
using UniRx;
using UnityEngine;

namespace Jallalio.Home
{
    /// <summary>
    /// 探索一覧のフィルター、ソートの各Subjectを入れておいて、
    /// どこからでも通知できるようにするクラス
    /// </summary>
    public class FilterSortPresenter : IDisposable {
        /// <summary>
        /// These delegates are read each time a press arrives rather than captured at subscribe
        /// time, so replacing them with SetAction also redirects streams that are already
        /// subscribed.
        /// </summary>
        public System.Action OpenFilterPopup;
        public System.Action OpenSortPopup;
        public System.Action SwitchSortOrder;

        /// <summary>
        /// Holds every subscription made by Initialize so that a single Dispose ends them together.
        /// </summary>
        public CompositeDisposable disposable { get; private set; } = new CompositeDisposable();

        /// <summary>
        /// 全押下時のアクションを設定
        /// </summary>
	    /// <param name="filter">フィルターポップアップ表示イベント</param>
        /// <param name="sort">ソートポップアップ表示イベント</param>
        /// <param name="sortOrder">昇降順切替イベント</param>
        public void SetAction(System.Action filter, System.Action sort, System.Action sortOrder)
        {
            this.OpenFilterPopup   = filter;
            this.OpenSortPopup         = sort;
            this.SwitchSortOrder = sortOrder;
        }

        /// <summary>
        /// サブジェクトを初期化
        /// </summary>
	    /// <param name="filter">フィルターアイコン押下</param>
        /// <param name="sort">ソートアイコン押下</param>
        /// <param name="sortOrder">昇降順アイコン押下</param>  
        public void Initialize(IObservable<Unit> filter, IObservable<Unit> sort, IObservable<Unit> sortOrder) {
            // A null stream means no wiring for that icon; the other icons are still subscribed.
            if (filter != null)
            {
                filter.Subscribe(_ => { this.OpenFilterPopup?.Invoke(); })
                    .AddTo(this.disposable);
            }

            if (sort != null)
            {
                sort.Subscribe(_ => { this.OpenSortPopup?.Invoke(); })
                    .AddTo(this.disposable);
            }

            if (sortOrder != null)
            {
                sortOrder.Subscribe(_ => { this.SwitchSortOrder(); })
                    .AddTo(this.disposable);
            }
        }

        /// <summary>
        /// disposeable破棄
        /// </summary>
        public void Dispose()
        {
            // After the first Dispose the container is set to null, so calling Dispose again does
            // nothing.
            if(this.disposable!=null)
            {
                this.disposable.Dispose();
                this.disposable = null;
            }
        }
    }
}
