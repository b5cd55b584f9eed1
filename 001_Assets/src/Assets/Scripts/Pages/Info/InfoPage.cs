/*
 * Runs the information page: it fetches entries and tabs from the server into a model held in a
 * static field, then drives the view from that model. Prepare merges the fetched entries into the
 * cached list and asks only for changes since the newest known UpdatedAt; it must complete before
 * Open reads TabList. Open wires tab and entry clicks to the model and rebuilds the visible list
 * whenever the current tab changes. Close disposes those subscriptions and destroys the view.
 * Opening an entry that is still new first reports it to the server as read.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Jallalio.Networking;
using Jallalio.UI;
using UniRx;

namespace Jallalio.Home.Info
{
    public class InfoPage : PageBase, IDisposable
    {
        public const string DATA_KEY_FOCUS_INFO_ID = "info_id";
        
        public override PageType PageType => PageType.Info;

        /// <summary>
        /// Static, so fetched entries and tabs survive between visits and later fetches can be
        /// incremental.
        /// </summary>
        private static InfoPageModel model;

        private CompositeDisposable disposables;
        private IDisposable openInfoDisposable;
        private InfoPageView view;

        public override IObservable<Unit> Prepare(Dictionary<string, object> data)
        {
            // Drops any subscriptions left from an earlier visit before new ones are added.
            Dispose();

            disposables = new CompositeDisposable();

            if (model == null)
            {
                model = new InfoPageModel();
            }

            DateTime? lastUpdatedAt = null;
            if (model.InfoList.Any(i => i.UpdatedAt.HasValue))
            {
                // Sorting ascending and taking the last element gives the latest UpdatedAt; the
                // value stays null on a first fetch, so the full list is requested.
                lastUpdatedAt = model.InfoList.Select(i => i.UpdatedAt).Where(u => u.HasValue).OrderBy(u => u).LastOrDefault();
            }
            
            // The request starts only when the returned stream is subscribed, and its subscription
            // is kept in disposables so Close can cancel it.
            var networkStream = Observable.Create<Unit>(observer =>
            {
                return API.InfomationIndex(lastUpdatedAt).Subscribe(r =>
                {
                    try
                    {
                        var list = new List<InfoDTO>();
                        foreach (var mInfo in r.Response.MInformationList)
                        {
                            var dto = new InfoDTO()
                            {
                                InformationId = mInfo.InformationId,
                                TabId = mInfo.TabId,
                                Order = mInfo.Order,
                                Title = mInfo.Title,
                                Contents = mInfo.Contents,
                                ViewiOS = mInfo.ViewIos == 1,
                                ViewAndroid = mInfo.ViewAndroid == 1,
                                ViewDMM = mInfo.ViewDmm == 1,
                                UpdatedAt = MasterDataUtil.StringToDateTime(mInfo.UpdatedAt),
                                DispUpdatedAt = MasterDataUtil.StringToDateTime(mInfo.DispUpdatedAt),
                                StartAt = MasterDataUtil.StringToDateTime(mInfo.StartAt),
                                EndAt = MasterDataUtil.StringToDateTime(mInfo.EndAt),
                            };

                            // An entry counts as new when the user's read list has no record with
                            // its id.
                            dto.IsNew.Value = !r.Response.TUserInformationList.Any(
                                i => i.InformationId == mInfo.InformationId);
                            list.Add(dto);
                        }

                        var infoListLength = list.Count();
                        // Merges by id: with a cached list [1, 2] and a response [2', 3], entry 2
                        // is replaced in place and 3 is appended, giving [1, 2', 3]. Cached
                        // entries missing from the response are kept.
                        for (var i = 0; i < infoListLength; i++)
                        {
                            var newInfo = list[i];
                            // An index of -1 is treated as meaning no cached entry has this id.
                            var order = model.InfoList.ElementOrder(a => a.InformationId == newInfo.InformationId);
                            if (order != -1)
                            {
                                model.InfoList[order] = newInfo;
                                continue;
                            }

                            model.InfoList = model.InfoList.Append(newInfo).ToArray();
                        }

                        var tabList = new List<InfoTabDTO>();
                        foreach (var mInfoTab in r.Response.MInformationTabList)
                        {
                            var tab = new InfoTabDTO()
                            {
                                TabId = mInfoTab.TabId,
                                Name = mInfoTab.Name,
                                Order = mInfoTab.Order
                            };
                            tabList.Add(tab);
                        }

                        // Unlike entries, tabs are replaced as a whole on each fetch and sorted by
                        // ascending Order.
                        model.TabList = tabList.OrderBy(t => t.Order).ToArray();
                    }
                    catch (Exception exception)
                    {
                        Debug.LogException(exception);
                    }
    
                    // Emits even after a failed parse, so the page still opens with whatever the
                    // model already holds.
                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                }).AddTo(disposables);
            });

            // Completes once both the base preparation and the fetch have emitted, as a single
            // Unit.
            return Observable.Zip(base.Prepare(data), networkStream).AsSingleUnitObservable();
        }

        public override void Open(Dictionary<string, object> data)
        {
            if (CommonHeaderPresenter.Instance != null)
            {
                CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back | CommonHeaderPresenter.ElementFlag.Title);
                CommonHeaderPresenter.Instance.SetTitle(WordManager.GetWord("page_title_info"));
            }

            if (AccordionMenuPresenter.Instance != null)
            {
                AccordionMenuPresenter.Instance.SetActive(false);
            }

            // Selects the first tab by Order; -1 marks that there are no tabs and is filtered out
            // below, so no list is built.
            if (model.TabList.Any())
            {
                model.CurrentTabId.Value = model.TabList.First().TabId;    
            }
            else
            {
                model.CurrentTabId.Value = -1;
            }

            if (view == null)
            {
                view = InfoPageView.Create();
            }

            view.SetActive(true);
            view.InitTab(model.TabList);
            // ThrottleFirst passes a click and then ignores further clicks for 0.2 seconds.
            view.OnClickTab
                .ThrottleFirst(TimeSpan.FromSeconds(0.2))
                .Subscribe(tabId =>
                {
                    model.CurrentTabId.Value = tabId;
                }).AddTo(disposables);
            view.OnClickInfo
                .ThrottleFirst(TimeSpan.FromSeconds(0.2))
                .Subscribe(infoId =>
                {
                    OnClickInfo(infoId);
                }).AddTo(disposables);
            // Subscribed after CurrentTabId is set, so the current tab is delivered at once and
            // builds the first list; entries are shown by descending Order.
            model.CurrentTabId
                .DistinctUntilChanged()
                .Where(tabId => tabId != -1)
                .Subscribe(tabId =>
                {
                    view.SwitchTab(tabId);
                    var infoList = Filter(model.InfoList, tabId).OrderByDescending(d => d.Order).ToArray();
                    view.SetInfo(infoList);
                })
                .AddTo(disposables);
            
            // The focused entry id must be stored as a boxed int; the coroutine runs on the view,
            // so it ends when the view is destroyed.
            if (data.ContainsKeySafe(DATA_KEY_FOCUS_INFO_ID))
            {
                var infoId = (int)data[DATA_KEY_FOCUS_INFO_ID];
                view.StartCoroutine(FocusInfoCoroutine(infoId));
            }
        }

        public override void Close(PageType destination)
        {
            base.Close(destination);
            
            // Disposing here also cancels an open request that is still pending.
            Dispose();
            
            if (AccordionMenuPresenter.Instance != null)
            {
                AccordionMenuPresenter.Instance.SetActive(true);
            }

            if (view != null)
            {
                // The view is destroyed rather than hidden, so the next Open creates a new one.
                GameObject.Destroy(view.gameObject);
                view = null;
            }
        }

        private void OnClickInfo(InfoDTO dto)
        {
            var infoId = dto.InformationId;
            
            // Clicking an open entry closes it without any request; clicking a closed one replaces
            // any pending open request.
            if (view.IsOpenInfo(infoId))
            {
                view.CloseInfo(infoId);
                return;
            }

            openInfoDisposable.DisposeSafe();
            openInfoDisposable = OpenInfo(dto).Subscribe();
        }

        private IObservable<Unit> OpenInfo(InfoDTO dto)
        {
            var infoId = dto.InformationId;
            // Only entries still marked new call the read API; others open at once through a
            // single-value stream.
            var readApiStream = dto.IsNew.Value
                ? API.InfomationRead(infoId).Select(_ => Unit.Default)
                : Observable.Return(Unit.Default);
            
            // The indicator is shown when OpenInfo is called rather than on subscribe, and it is
            // hidden through Finally when the inner stream ends.
            Loading.Instance.Show(LoadingType.Mini);
            return Observable.Create<Unit>(observer =>
            {
                return readApiStream.Finally(() =>
                {
                    Loading.Instance.Hide();
                }).Subscribe(_ =>
                {
                    // Clearing IsNew after opening updates the entry's badge through the
                    // subscription made in InfoElement.SetData.
                    view.OpenInfo(infoId);
                    dto.IsNew.Value = false;
                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                });
            });
        }

        private IEnumerable<InfoDTO> Filter(IEnumerable<InfoDTO> original, int tabId)
        {
            // Keeps entries of the given tab that are visible on the current store platform and
            // inside their StartAt–EndAt period, as judged by TimeEx.
            return original
                .Where(d => d.TabId == tabId)
                .Where(d => IsTargetOS(d))
                .Where(d => TimeEx.IsWithInPeriod(d.StartAt, d.EndAt));
        }

        private IEnumerator FocusInfoCoroutine(int infoId)
        {
            var targetInfo = model.InfoList.FirstOrDefault(i => i.InformationId == infoId);
            // Ignores ids that are unknown or that would be filtered out, so no tab switch or open
            // happens for an entry the list would not show.
            if (targetInfo == null || !Filter(new[] { targetInfo }, targetInfo.TabId).Any())
            {
                yield break;
            }

            // When the tab differs, setting it rebuilds the list through the subscription in Open;
            // the coroutine then waits one frame before opening and another before scrolling.
            model.CurrentTabId.Value = targetInfo.TabId;
            yield return null;
            
            yield return OpenInfo(targetInfo).ToYieldInstruction();
            yield return null;
            
            view.AdjustScrollPosition(infoId);
        }

        private bool IsTargetOS(InfoDTO dto)
        {
            // Any store type other than the three listed throws ArgumentOutOfRangeException.
            switch (Environment.CurrentAppStoreType)
            {
                case Environment.AppStoreType.IOS:
                    return dto.ViewiOS;
                case Environment.AppStoreType.Android:
                    return dto.ViewAndroid;
                case Environment.AppStoreType.DMM:
                    return dto.ViewDMM;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void Dispose()
        {
            disposables.DisposeSafe();
            openInfoDisposable.DisposeSafe();
        }
    }

    /// <summary>
    /// Holds the cached entries and tabs plus the selected tab id; TabList stays null until Prepare
    /// sets it.
    /// </summary>
    public class InfoPageModel: IDisposable
    {
        public ReactiveProperty<int> CurrentTabId = new ReactiveProperty<int>();
        public InfoTabDTO[] TabList;
        public InfoDTO[] InfoList = Array.Empty<InfoDTO>();

        public void Dispose()
        {
            CurrentTabId.DisposeSafe();
            InfoList.ForEach(i => i.DisposeSafe());
        }
    }

    public class InfoDTO : IDisposable
    {
        public int InformationId;
        public int TabId;
        public int Order;
        public string Title;
        public string Contents;
        public bool ViewiOS;
        public bool ViewAndroid;
        public bool ViewDMM;
        public DateTime? UpdatedAt;
        public DateTime? DispUpdatedAt;
        public DateTime? StartAt;
        public DateTime? EndAt;
        /// <summary>
        /// Drives the new badge; it is set from the server's read list and cleared once the entry
        /// is opened.
        /// </summary>
        public ReactiveProperty<bool> IsNew = new ReactiveProperty<bool>();

        public void Dispose()
        {
            IsNew.DisposeSafe();
        }
    }
}
