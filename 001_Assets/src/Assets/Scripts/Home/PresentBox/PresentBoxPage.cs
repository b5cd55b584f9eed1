/*
 * Drives the present box screen: during Prepare it fetches unreceived presents from the server,
 * stores them in PresentBoxModel and hands lists to PresentBoxView for display. The view's
 * receive, receive-all and tab events are subscribed once, when the view is first created. Each of
 * those events leads to API methods that show a mini loading indicator, update the model and
 * re-render through the SetListView or SetReceivedListView callbacks. After a receive response,
 * granted resources are shown in popups, local user resources are updated and the list is fetched
 * again. Every subscription goes into one CompositeDisposable, which Dispose tears down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using Jallalio.Networking;
using Jallalio.UI;

namespace Jallalio.Home.PresentBox
{
    public class PresentBoxPage : PageBase, IDisposable
    {
        public override PageType PageType
        {
            get
            {
                return PageType.PresentBox;
            }
        }
        
        /// <summary>
        /// Holds view event handlers, popup click handlers and API subscriptions alike, so all of
        /// them end together in Dispose.
        /// </summary>
        CompositeDisposable disposable = new CompositeDisposable();
        /// <summary>
        /// Created on the first Prepare, with Update called on later ones; NotReceiveList is where
        /// the present behind a tapped id is looked up.
        /// </summary>
        PresentBoxModel model;
        PresentBoxView view;
        /// <summary>
        /// Normal and replaced rewards get separate popups so both can be shown after one receive;
        /// each is created lazily and then reused.
        /// </summary>
        ReceivePopup receivePopup;
        ReceivePopup receiveReplacePopup;
        CommonPopup commonPopup;

        #region Initialize

        /// <summary>
        /// Order matters: UpdateView must create the view before ClearView and Hide touch it. The
        /// returned observable finishes only after both the list request and base.Prepare have
        /// emitted, so Open finds model.NotReceiveList already filled.
        /// </summary>
        public override IObservable<Unit> Prepare(Dictionary<string, object> data)
        {
            UpdateModel();
            UpdateView();
            ClearView();
            view.Hide();

            var one = API.PresentGetList()
                .Do(res =>
                {
                    var dto = new PresentBoxListDTO(res.Response);

                    model.SetList(dto);
                }).AsSingleUnitObservable();

            return Observable.Zip(one, base.Prepare(data)).AsSingleUnitObservable();
        }

        public override void Open(Dictionary<string, object> data)
        {
            CommonHeaderPresenter.Instance.SetTitle(WordManager.GetWord("present_box_page_title"));
            CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back
                | CommonHeaderPresenter.ElementFlag.Title);

            view.Show();

            // Renders the list fetched in Prepare without another request.
            SetListView(model.NotReceiveList);
        }

        public override void Close(PageType destination)
        {
            view.Hide();
        }

        /// <summary>
        /// Called only once per view instance from UpdateView, which keeps repeated Prepare calls
        /// from stacking duplicate handlers.
        /// </summary>
        void InitializeView()
        {
            view.OnReceive.Subscribe(present_box_id =>
            {
                // The event carries only the id of the tapped row, so the matching entry is looked
                // up in the model to learn its resource type.
                var dto = model.NotReceiveList.list.Find(dto2 => dto2.present_box_id == present_box_id);

                Action receive = () =>
                {
                    CallAPIReceive(present_box_id);
                };

                // Weapon presents go through JudgeWeaponCountInHome, which is handed the receive
                // action instead of the page calling it directly.
                if (dto.resource_type == (int)ResourceType.Weapon)
                {
                    JudgeCondition.JudgeWeaponCountInHome(receive);
                }
                else
                {
                    receive();
                }
            }).AddTo(disposable);

            view.OnReceiveAll.Subscribe(_ =>
            {
                // A single weapon anywhere in the unreceived list routes the whole batch through
                // the weapon count check.
                var hasWeapon =
                    model.NotReceiveList.list.Any(dto => dto.resource_type == (int)ResourceType.Weapon);

                Action receiveAll = () =>
                {
                    // The ids sent come from model.GetRequestReceiveList, not from the rows
                    // currently displayed.
                    CallAPIReceiveAll(model.GetRequestReceiveList);
                };

                if (hasWeapon)
                {
                    JudgeCondition.JudgeWeaponCountInHome(receiveAll);
                }
                else
                {
                    receiveAll();
                }
            }).AddTo(disposable);

            // Each tab press fetches fresh data rather than reusing what the model already holds.
            view.OnChangeState.Subscribe(state =>
            {
                switch (state)
                {
                    case PresentBoxState.List:
                        CallAPIGetList(SetListView);
                        break;
                    case PresentBoxState.ReceivedList:
                        CallAPIGetReceivedList(SetReceivedListView);
                        break;
                }
            }).AddTo(disposable);
        }

        /// <summary>
        /// Besides creating the view on first use, this shows it; Prepare hides it again right
        /// afterwards.
        /// </summary>
        void UpdateView()
        {
            if (view == null)
            {
                view = PresentBoxView.Create();
                InitializeView();
            }

            view.Show();
        }

        void ClearView()
        {
            view.ClearView();
        }

        void UpdateModel()
        {
            if (model == null)
            {
                model = new PresentBoxModel();
            }
            else
            {
                model.Update();
            }
        }

        /// <summary>
        /// Callers run ResourceReplacer.CheckAndReplace first, and the resources are then split on
        /// isReplace; each non-empty group opens its own popup, normal first and replaced second,
        /// and a click on either closes the latest popup. For example, three resources with one
        /// marked as replaced open both popups, holding two entries and one entry.
        /// </summary>
        void OpenReceivePopup(IEnumerable<ReceiveResource> resources)
        {
            var normals = resources.Where(resource => !resource.isReplace);
            var replaces = resources.Where(resource => resource.isReplace);

            if (!normals.IsNullOrNotAny())
            {
                if (receivePopup == null)
                {
                    receivePopup = ReceivePopup.Create();
                    // The click handler is attached only at creation, so reusing the popup adds no
                    // further handlers.
                    receivePopup.OnClick.Subscribe(_ => PopupManager.CloseLatest()).AddTo(disposable);
                }

                receivePopup.SetView(normals, false);
                PopupManager.Open(receivePopup);
            }

            if (!replaces.IsNullOrNotAny())
            {
                if (receiveReplacePopup == null)
                {
                    receiveReplacePopup = ReceivePopup.Create();
                    receiveReplacePopup.OnClick.Subscribe(_ => PopupManager.CloseLatest()).AddTo(disposable);
                }

                receiveReplacePopup.SetView(replaces, true);
                PopupManager.Open(receiveReplacePopup);
            }
        }

        /// <summary>
        /// Shares commonPopup with OpenReceiveFailAllPopup; SetData replaces the message each time,
        /// so one instance serves both.
        /// </summary>
        void OpenReceiveFailPopup()
        {
            if (commonPopup == null)
            {
                commonPopup = CommonPopup.Create();
            }

            commonPopup.SetData(
                ConstantWords.Confirm,
                WordManager.GetWord("msg_confirm_receive_fail_popup"),
                Constants.BUTTON_CONFIRM,
                PopupManager.CloseLatest);

            PopupManager.Open(commonPopup);
        }

        void OpenReceiveFailAllPopup()
        {
            if (commonPopup == null)
            {
                commonPopup = CommonPopup.Create();
            }

            commonPopup.SetData(
                ConstantWords.Confirm,
                WordManager.GetWord("msg_confirm_receive_fail_all_popup"),
                Constants.BUTTON_CONFIRM,
                PopupManager.CloseLatest);

            PopupManager.Open(commonPopup);
        }

        #endregion

        #region API

        /// <summary>
        /// Loading is hidden only inside the success handler, after the model is updated and
        /// onComplete has run.
        /// </summary>
        void CallAPIGetList(Action<PresentBoxListDTO> onComplete)
        {
            Loading.Instance.Show(LoadingType.Mini);

            API.PresentGetList()
                .Subscribe(res =>
                {
                    var dto = new PresentBoxListDTO(res.Response);

                    model.SetList(dto);

                    onComplete?.Invoke(dto);

                    Loading.Instance.Hide();
                }).AddTo(disposable);
        }

        void CallAPIGetReceivedList(Action<PresentBoxListDTO> onComplete)
        {
            Loading.Instance.Show(LoadingType.Mini);

            API.PresentGetReceivedList()
                .Subscribe(res =>
                {
                    var dto = new PresentBoxListDTO(res.Response);

                    model.SetReceivedList(dto);

                    onComplete?.Invoke(dto);

                    Loading.Instance.Hide();
                }).AddTo(disposable);
        }

        /// <summary>
        /// onComplete is optional and InitializeView passes none; it receives model.NotReceiveList
        /// right after the local delete, before the refetch started here returns.
        /// </summary>
        void CallAPIReceive(int present_box_id, Action<PresentBoxListDTO> onComplete = null)
        {
            Loading.Instance.Show(LoadingType.Mini);

            API.PresentReceive(present_box_id)
                .Subscribe(res =>
                {
                    // The present must be read from NotReceiveList here, before DeleteList removes
                    // it further down.
                    var dto = model.NotReceiveList.list.Find(dto2 => dto2.present_box_id == present_box_id);

                    var resource = new ReceiveResource(dto.resource_type, dto.resource_id, dto.resource_value_id, dto.Amount);
                    var resources = new[] { resource };

                    // Runs before OpenReceivePopup so that the isReplace split there sees its
                    // result.
                    ResourceReplacer.CheckAndReplace(resources);

                    OpenReceivePopup(resources);

                    // The resource update, list removal and refetch run once, five frames after
                    // the reward popup opens.
                    Observable.TimerFrame(5).Take(1).Subscribe(_ =>
                    {
                        // 受取成功
                        // サーバーは既に受け取り被済みになっているので、アカウントの所持アイテム数を増やす
                        LocalUser.Instance.UpdateResource(res.Response.UpdateResourceResult);

                        // クライアントのリストから削除する
                        model.DeleteList(present_box_id);
                        CallAPIGetList(SetListView);

                        onComplete?.Invoke(model.NotReceiveList);

                        Loading.Instance.Hide();
                    }).AddTo(disposable);
                }).AddTo(disposable);
        }

        void CallAPIReceiveAll(IEnumerable<PresentBoxDTO> dtoList, Action<PresentBoxListDTO> onComplete = null)
        {
            // Snapshot of the requested ids; the response is compared against it to find which
            // presents were granted.
            var present_box_id_list = dtoList.Select(dto => dto.present_box_id).ToArray();

            Loading.Instance.Show(LoadingType.Mini);

            API.PresentReceiveAll(present_box_id_list)
                .Subscribe(res =>
                {
                    // 正常に受け取れたIDのリスト
                    var receivedIdList = present_box_id_list;

                    // presentBoxIdListがあるかどうか
                    if (!res.Response.PresentBoxIdList.IsNullOrNotAny())
                    {
                        // present_box_id_listからPresentBoxIdListのアイテムを取り除いた要素を取得
                        receivedIdList = present_box_id_list.Where(id => !res.Response.PresentBoxIdList.Contains(id))
                                                            .ToArray();
                    }

                    // 正常に受け取れたIDがあるかどうか
                    var anyReceived = receivedIdList.Count() > 0;

                    // 正常に受け取れたIDがあれば、受け取れたアイテムを取得してポップアップを表示
                    if (anyReceived)
                    {
                        // Ids that no longer have an entry in NotReceiveList are skipped, so the
                        // popup can list fewer resources than receivedIdList holds.
                        var receiveResources = new List<ReceiveResource>();
                        foreach (var box_id in receivedIdList)
                        {
                            var dto = model.NotReceiveList.list.Find(dto2 => dto2.present_box_id == box_id);

                            if (dto != null)
                            {
                                var resource = new ReceiveResource(dto.resource_type, dto.resource_id, dto.resource_value_id, dto.Amount);

                                receiveResources.Add(resource);
                            }
                        }

                        // 置き換え可能なリソースを置き換える
                        ResourceReplacer.CheckAndReplace(receiveResources);

                        OpenReceivePopup(receiveResources);
                    }

                    // 受けとれたアイテムがない場合はエラーポップを表示
                    // 受けとれなかったアイテムがあった場合はエラーポップを表示
                    if (receivedIdList.Count() == 0)
                    {
                        // The ids in the response's PresentBoxIdList are dropped from the request.
                        // With ids 1, 2 and 3 requested and 2 returned, receivedIdList holds 1 and
                        // 3, and because 2 differs from 3 the partial failure popup opens after
                        // the reward popup. If all three came back, only the fail-all popup opens.
                        OpenReceiveFailAllPopup();
                    }
                    else if (receivedIdList.Count() != System.Linq.Enumerable.Count(dtoList))
                    {
                        OpenReceiveFailPopup();
                    }

                    // 受取成功
                    // サーバーは既に受け取り被済みになっているので、アカウントの所持アイテム数を増やす
                    LocalUser.Instance.UpdateResource(res.Response.UpdateResourceResult);

                    // クライアントのリストから削除する
                    model.DeleteList(receivedIdList);
                    // Only granted ids are removed locally before the refetch, so failed presents
                    // stay in the model.
                    CallAPIGetList(SetListView);

                    onComplete?.Invoke(model.NotReceiveList);

                    Loading.Instance.Hide();
                }).AddTo(disposable);
        }

        #endregion

        #region SetView

        /// <summary>
        /// Expression-bodied properties, so each read yields a new delegate; they are passed to the
        /// API methods as callbacks that render into the matching tab.
        /// </summary>
        Action<PresentBoxListDTO> SetListView => dto =>
        {
            view.SetNotReceiveView(dto);
        };

        Action<PresentBoxListDTO> SetReceivedListView => dto =>
        {
            view.SetReceivedView(dto);
        };

        #endregion

        #region IDisposable Support

        /// <summary>
        /// Disposes pending API subscriptions, frame timers and all event handlers, so none of
        /// their callbacks run after this.
        /// </summary>
        public void Dispose()
        {
            if (disposable == null) return;
            disposable.Dispose();
        }

        #endregion
    }
}
