/*
 * Runs the friend screen as one page that switches between sub-views: the friend list, approvals
 * and sent invites, user search, search results and recommended users. Open wires every button of
 * the view to a handler and then loads the friend, approval and invite lists from the server
 * through ReloadAll. Most handlers change the shared model's lists and then call Reload, which
 * redraws the current sub-view from that model without a network call. Back presses first move
 * between sub-views through GetBackPageType, and only a top-level view falls through to the base
 * page transition.
 */
namespace Jallalio.Home
{
    using Jallalio.Home;
    using Jallalio.Home.Profile;
    using Jallalio.Networking;
    using static Jallalio.Networking.API;
    using Jallalio.UI;
    using Spy.Friend;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UniRx;
    using UnityEngine;

    public class FriendListPage : PageBase, IDisposable
    {
        /// <summary>
        /// Key placed in the back-stack parameters so that Open can tell a return through the back
        /// button from a fresh open.
        /// </summary>
        private readonly string BackButtonOpenParam = "IsBack";
        private FriendListView view;
        /// <summary>
        /// Holds every subscription made in Open and by the list fetches; Dispose releases them all
        /// together.
        /// </summary>
        private CompositeDisposable disposable;
        private FriendListModel model;

        public override PageType PageType => PageType.FriendList;

        /// <summary>
        /// Maps a nested sub-view to the sub-view that back should return to, for example
        /// FriendSearchResult to FriendSearch. It writes to type only when it returns true;
        /// FriendList and any other unlisted view return false and leave type untouched.
        /// </summary>
        public bool GetBackPageType(ref FriendListModel.PageViewType type)
        {
            switch (model.ViewType)
            {
                case FriendListModel.PageViewType.ApprovalAndInvite:
                    type = FriendListModel.PageViewType.FriendList;
                    return true;

                case FriendListModel.PageViewType.FriendSearch:
                    type = FriendListModel.PageViewType.FriendList;
                    return true;

                case FriendListModel.PageViewType.RecommendList:
                    type = FriendListModel.PageViewType.FriendSearch;
                    return true;

                case FriendListModel.PageViewType.FriendSearchResult:
                    type = FriendListModel.PageViewType.FriendSearch;
                    return true;
                
                default:
                    return false;
            }
        }

        public override IObservable<bool> IsBackTransition(PageType destination)
        {
            // The starting value is only a placeholder, because GetBackPageType overwrites it
            // whenever it returns true and the value is not read otherwise.
            FriendListModel.PageViewType pageViewType = FriendListModel.PageViewType.ApprovalAndInvite;
            var result = GetBackPageType(ref pageViewType);
            // When a parent sub-view exists, the page switches to it in place and emits false,
            // without calling the base implementation; otherwise the base decides the transition.
            if(result)
            {
                SetView(pageViewType);
                return Observable.Return(false);
            }

            return base.IsBackTransition(destination);
        }

        public override void RegisterToBackStack()
        {
            var param = new Dictionary<string, object>
            {
                { BackButtonOpenParam, true },
            };
            // Registers this page with the IsBack flag, so a later return from the back stack
            // reaches the reload-only branch in Open.
            BackManager.Register(PageType.FriendList, param);
        }

        public override void Open(Dictionary<string, object> data)
        {
            CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back | CommonHeaderPresenter.ElementFlag.Title);
            CommonHeaderPresenter.Instance.SetTitle(WordManager.GetWord("page_title_friend"));

            // On a return from the back stack the existing subscriptions and model are kept, and
            // the lists are only fetched again.
            if (data != null && data.ContainsKey(BackButtonOpenParam))
            {
                this.ReloadAll();
                return;
            }
            // Dispose releases the old subscriptions and sets model to null, so the null check
            // below always builds a fresh model on this path; the view object survives and is
            // reused.
            Dispose();
            disposable = new CompositeDisposable();
            if (view == null)
                view = FriendListView.Create(CanvasManager.Instance.PageParent);
            view.HideViews();
            if (model == null)
                model = new FriendListModel();
            // フレンド承認ボタン押下
            view.OnFriendApprovalButtonClickAsObservable().Subscribe(user_ui => { this.FriendApproval(user_ui.UserData); }).AddTo(disposable);
            // フレンド申請ボタン押下
            view.OnFriendInviteButtonClickAsObservable().Subscribe(user_ui => { this.FriendInvite(user_ui.UserData); }).AddTo(disposable);
            // 承認キャンセルボタン押下
            view.OnFriendApprovalNgButtonClickAsObservable().Subscribe(user_ui => { this.ApprovalNg(user_ui.UserData); }).AddTo(disposable);
            // フレンド削除ボタン押下
            view.OnFriendRemoveButtonClickAsObservable().Subscribe(user_ui => { this.FriendRemove(user_ui.UserData); }).AddTo(disposable);
            // 申請キャンセルボタン押下
            view.OnInviteCancelButtonClickAsObservable().Subscribe(user_ui => { this.InviteCancel(user_ui.UserData); }).AddTo(disposable);
            // ユーザ検索ボタン押下
            view.OnExecuteUserSearchButtonClickAsObservable().Subscribe(view_user_id => { this.FriendSearch(view_user_id); }).AddTo(disposable);
            // フレンド一覧ボタン押下
            view.OnFriendListButtonClickAsObservable().Subscribe(_ => { this.SetView(FriendListModel.PageViewType.FriendList); }).AddTo(disposable);
            // 承認・申請ボタン押下
            view.OnApprovalAndApplyingButtonClickAsObservable().Subscribe(_ => { this.SetView(FriendListModel.PageViewType.ApprovalAndInvite); }).AddTo(disposable);
            // 承認一覧ボタン押下
            view.OnApprovalListButtonClickAsObservable().Subscribe(_ => {
                view.SetTitle(WordManager.GetWord("friend_approval_title"));
                view.ActiveApproval();
                this.SetUserList(FriendListModel.UserListType.ApprovalList);
            }).AddTo(disposable);

            // 申請一覧ボタン押下
            view.OnApplyingListButtonClickAsObservable().Subscribe(_ => {
                view.SetTitle(WordManager.GetWord("friend_invite_title"));
                view.ActiveInvite();
                this.SetUserList(FriendListModel.UserListType.InviteList);
            }).AddTo(disposable);
            // おすすめユーザーボタン押下
            view.OnRecommendListButtonClickAsObservable().Subscribe(_ => {
                // The fetch is given the IDs of the current recommended users to leave out, and
                // the recommend view opens only after the new list has arrived.
                this.UpdateUserList(FriendGetListListType.RecommendList, FriendUserUI.UIType.Recommend, model.RecommendUser.UserIdList).Subscribe(__ =>
                {
                    this.SetView(FriendListModel.PageViewType.RecommendList);
                }).AddTo(disposable);

            }).AddTo(disposable);
            // ユーザ検索ボタン押下
            view.OnSearchButtonClickAsObservable().Subscribe(_ => { this.SetView(FriendListModel.PageViewType.FriendSearch); }).AddTo(disposable);

            // Keeps the view's sort-order indicator in step with the model's ascending flag.
            model.IsSortorderAsc.Subscribe(value => { view.SetSortorder(value); }).AddTo(disposable);

            // ソートオーダーボタンクリック
            view.OnSortorderButtonClickAsObservable().Subscribe(_ =>
            {
                // Flips between ascending and descending and redraws the current list right away
                // using the new order.
                model.IsSortorderAsc.Value = !model.IsSortorderAsc.Value;
                this.SetUserList(model.CurrentUserListType);
            }).AddTo(disposable);

            // ソート条件変更
            model.CurrentSortType.Subscribe(value => {
                // Updates the sort label for the chosen key and then redraws the current list with
                // the new key.
                switch (value)
                {
                    case FriendListModel.SortType.LastLogin:
                        view.SetSort(WordManager.GetWord("friend_sort_lastlogin"));
                        break;
                    case FriendListModel.SortType.UserLv:
                        view.SetSort(WordManager.GetWord("friend_sort_user_lv"));
                        break;
                }
                this.SetUserList(model.CurrentUserListType);
            }).AddTo(disposable);

            // ソートボタンクリック
            view.OnSortButtonClickAsObservable().Subscribe(_ =>
            {
                // Cycles through the sort types by their integer values and wraps at the member
                // count. With two members valued 0 and 1, UserLv (1) gives (1 + 1) % 2 = 0 and
                // returns to the first member.
                var max = Enum.GetValues(typeof(FriendListModel.SortType)).Length;
                model.CurrentSortType.Value = (FriendListModel.SortType) (((int)model.CurrentSortType.Value + 1) % max);
            }).AddTo(disposable);

            // プロフィールボタンクリック
            view.OnUserButtonClickAsObservable().Subscribe(user =>
            {
                FriendProfilePage.Open(user.UserData.ViewUserId);
            }).AddTo(disposable);

            // ユーザーIDコピーボタンクリック
            view.OnCopyUserIDButtonClickAsObservable().Subscribe(_ =>
            {
                // Shows the completion popup and puts the local user's own view ID on the system
                // clipboard.
                FriendUtility.OpenCopyUserIDCompletePopup();
                GUIUtility.systemCopyBuffer = LocalUser.Instance.ViewUserID.ToString();
            }).AddTo(disposable);

            this.ReloadAll();
        }

        /// <summary>
        /// 表示するユーザーリストを設定
        /// </summary>
        public void SetUserList(FriendListModel.UserListType type)
        {
            // Records which list is shown, so that the sort handlers and FriendInvite can find it
            // again later.
            model.CurrentUserListType = type;
            var user = model.GetUser(type);

            // Each list type has its own empty-state message, and only the friend list also
            // updates the count label.
            view.HideMsg();
            switch (type)
            {
                case FriendListModel.UserListType.InviteList:
                    view.ShowNonInvite(user.Count <= 0);
                    break;
                case FriendListModel.UserListType.ApprovalList:
                    view.ShowNonApplying(user.Count <= 0);
                    break;
                case FriendListModel.UserListType.FriendList:
                    view.SetFriendCount(user.Count);
                    view.ShowNonFriend(user.Count <= 0);
                    break;
            }

            if (user != null)
            {
                // Every ordering breaks ties by UserId in the same direction as the main key, so
                // entries with the same login time or level keep a stable order between redraws.
                IOrderedEnumerable<FriendUserUIModel> sortData = null;
                switch (model.CurrentSortType.Value)
                {
                    case FriendListModel.SortType.LastLogin:
                        if (model.IsSortorderAsc.Value)
                        {
                            sortData = user.UserData.OrderBy(u => u.LastLoginDateTime).ThenBy(u => u.UserId);
                        }
                        else
                        {
                            sortData = user.UserData.OrderByDescending(u => u.LastLoginDateTime).ThenByDescending(u => u.UserId);
                        }
                        break;
                    case FriendListModel.SortType.UserLv:
                        if (model.IsSortorderAsc.Value)
                        {
                            sortData = user.UserData.OrderBy(u => u.UserLv).ThenBy(u => u.UserId);
                        }
                        else
                        {
                            sortData = user.UserData.OrderByDescending(u => u.UserLv).ThenByDescending(u => u.UserId);
                        }
                        break;
                }
                // The sorted result replaces the model's list, so the stored order stays sorted
                // after this call.
                user.UserData = sortData.ToList();
                view.SetUserList(user);
                view.ShowUserList(true);
            }
            else
            {
                view.SetUserList(null);
                view.ShowUserList(false);
            }
        }

        /// <summary>
        /// 表示ページを設定
        /// </summary>
        public void SetView(FriendListModel.PageViewType viewType)
        {
            model.ViewType = viewType;
            // Each listed case replaces this title with a localized word.
            view.SetTitle(viewType.ToString());
            // Hides every panel first, so that only the panels for the chosen sub-view end up
            // visible.
            view.HideViews();
            switch (model.ViewType)
            {
                case FriendListModel.PageViewType.ApprovalAndInvite:
                    view.SetTitle(WordManager.GetWord("friend_approval_title"));
                    // Returns to whichever of the approval or invite tabs was shown last. When the
                    // current list is any other type, it opens on the approval tab.
                    switch (model.CurrentUserListType)
                    {
                        case FriendListModel.UserListType.ApprovalList:
                            view.ActiveApproval();
                            this.SetUserList(model.CurrentUserListType);
                            break;
                        case FriendListModel.UserListType.InviteList:
                            view.ActiveInvite();
                            this.SetUserList(model.CurrentUserListType);
                            break;
                        default:
                            view.ActiveApproval();
                            this.SetUserList(FriendListModel.UserListType.ApprovalList);
                            break;
                    }
                    view.ShowApprovalAndApplying(true);
                    // Opening this view clears the local user's flag for received friend requests.
                    LocalUser.Instance.UpdateExistsFriendInvited(false);
                    break;
                case FriendListModel.PageViewType.FriendSearch:
                    view.SetTitle(WordManager.GetWord("friend_search_title"));
                    view.ShowUserSearch(true);
                    view.ShowUserList(false);
                    break;
                case FriendListModel.PageViewType.FriendSearchResult:
                    view.SetTitle(WordManager.GetWord("friend_search_result_title"));
                    view.ShowFriendSearchResult(true);
                    // Shows the single entry that FriendSearch placed in SearchResult.
                    this.SetUserList(FriendListModel.UserListType.SearchResult);
                    break;
                case FriendListModel.PageViewType.FriendList:
                    view.SetTitle(WordManager.GetWord("friend_list_title"));
                    view.ShowFriendList(true);
                    this.SetUserList(FriendListModel.UserListType.FriendList);
                    break;
                case FriendListModel.PageViewType.RecommendList:
                    view.SetTitle(WordManager.GetWord("friend_recommend_title"));
                    this.SetUserList(FriendListModel.UserListType.RecommendList);
                    break;
            }
        }

        /// <summary>
        /// フレンドをユーザーIDで検索
        /// </summary>
        private void FriendSearch(int view_user_id)
        {
            // 自分のIDは検索しない
            if (view_user_id == LocalUser.Instance.ViewUserID)
            {
                FriendUtility.OpenSearchErrorMyIDPopup();
                return;
            }
            // ユーザー情報取得
            FriendUtility.GetUser(view_user_id, m =>
            {
                // The result list is emptied and refilled with exactly one user, built with the
                // Recommend UI type. A null is passed as the second callback.
                model.SearchResult.UserData.Clear();
                model.SearchResult.UserData.Add(new FriendUserUIModel(m, FriendUserUI.UIType.Recommend));
                this.SetView(FriendListModel.PageViewType.FriendSearchResult);
            }, null);
        }

        /// <summary>
        /// フレンド削除
        /// </summary>
        private void FriendRemove(FriendUserUIModel user)
        {
            // Each popup handler below updates the local model lists itself, then redraws with
            // Reload instead of fetching from the server again.
            FriendUtility.OpenFriendRemovePopup(user, _ =>
            {
                model.FriendUser.Remove(_.UserId);
                this.Reload();
            }, null);
        }

        /// <summary>
        /// フレンド承認
        /// </summary>
        private void FriendApproval(FriendUserUIModel user)
        {
            // On approval the user moves from the approval list into the friend list. The second
            // callback only redraws.
            FriendUtility.OpenFriendApprovalPopup(user, _ =>
            {
                model.ApprovalUser.Remove(_.UserId);
                model.FriendUser.UserData.Add(new FriendUserUIModel(_, FriendUserUI.UIType.Friend));
                this.Reload();
            }, _ =>
            {
                this.Reload();
            });
        }

        /// <summary>
        /// 承認拒否
        /// </summary>
        private void ApprovalNg(FriendUserUIModel user)
        {
            FriendUtility.OpenApprovalNgPopup(user, _ =>
            {
                model.ApprovalUser.Remove(_.UserId);
                this.Reload();
            }, null);
        }

        /// <summary>
        /// フレンド申請をキャンセル
        /// </summary>
        private void InviteCancel(FriendUserUIModel user)
        {
            // The first callback drops the user from the invite list. The last callback, passed
            // after a null, also drops the user from the invite list and adds them to the friend
            // list as a friend.
            FriendUtility.OpenInviteCancelPopup(user, _ =>
            {
                model.InviteUser.Remove(_.UserId);
                this.Reload();
            }, null, _ =>
            {
                model.InviteUser.Remove(_.UserId);
                model.FriendUser.UserData.Add(new FriendUserUIModel(_, FriendUserUI.UIType.Friend));
                this.Reload();
            });
        }

        /// <summary>
        /// フレンド申請
        /// </summary>
        private void FriendInvite(FriendUserUIModel user)
        {
            // After an invite is sent, the user is added to the invite list and removed from
            // whatever list is currently shown.
            FriendUtility.OpenFriendInvitePopup(user, _ =>
            {
                model.InviteUser.UserData.Add(new FriendUserUIModel(_, FriendUserUI.UIType.Invite));
                var u = model.GetUser(model.CurrentUserListType);
                if (u != null)
                {
                    u.Remove(_.UserId);
                    // When that removal empties the list, the sub-view moves up to its parent
                    // before the redraw. For example, inviting the only search result moves from
                    // FriendSearchResult back to FriendSearch.
                    if (u.Count <= 0)
                    {
                        FriendListModel.PageViewType pageViewType = FriendListModel.PageViewType.ApprovalAndInvite;
                        var result = GetBackPageType(ref pageViewType);
                        if (result)
                        {
                            model.ViewType = pageViewType;
                        }
                    }

                }
                this.Reload();
            }, null);
        }

        /// <summary>
        /// 再度表示
        /// </summary>
        private void Reload()
        {
            // Redraws the current sub-view from the model and refreshes the approval count shown
            // on the view.
            this.SetView(model.ViewType);
            view.SetApprovalCount(model.ApprovalUser.Count);
        }

        /// <summary>
        /// 再度表示
        /// </summary>
        private void ReloadAll()
        {
            // Shows the small loading indicator until all three lists arrive, then shows the view
            // and redraws it.
            Loading.Instance.Show(LoadingType.Mini);
            this.UpdateUserList().Subscribe(_ =>
            {
                Loading.Instance.Hide();
                view.Show();
                this.Reload();
            }).AddTo(disposable);
        }

        /// <summary>
        /// サーバーからフレンド、申請中、申請一覧を取得
        /// </summary>
        private IObservable<Unit> UpdateUserList()
        {
            // Observable.Create defers the request, so nothing is sent until a caller subscribes.
            // A single FriendListTop response replaces the friend, approval and invite lists
            // together.
            return Observable.Create<Unit>(observer =>
            {
                return FriendListTop().Subscribe(res =>
                {
                    model.FriendUser = new FriendListModel.User(res.Response.TUserFriendList, FriendUserUI.UIType.Friend);
                    model.ApprovalUser = new FriendListModel.User(res.Response.TUserFriendInvitedList, FriendUserUI.UIType.Approval);
                    model.InviteUser = new FriendListModel.User(res.Response.TUserFriendInviteList, FriendUserUI.UIType.Invite);
                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                }).AddTo(disposable);
            });
        }

        /// <summary>
        /// ユーザーリストを取得
        /// </summary>
        private IObservable<Unit> UpdateUserList(FriendGetListListType type, FriendUserUI.UIType uiType, List<int> excludeUserList = null)
        {
            // Fetches one list by type and stores it in the matching model list, with a loading
            // indicator around the request. As in the overload above, the request starts only on
            // subscribe.
            return Observable.Create<Unit>(observer =>
            {
                switch (type)
                {
                    case FriendGetListListType.RecommendList:
                        // Recommendations also leave out every user who is already invited,
                        // already awaiting approval or already a friend.
                        if (excludeUserList == null)
                            excludeUserList = new List<int>();
                        excludeUserList.AddRange(model.InviteUser.UserIdList);
                        excludeUserList.AddRange(model.ApprovalUser.UserIdList);
                        excludeUserList.AddRange(model.FriendUser.UserIdList);
                        break;
                }
                Loading.Instance.Show(LoadingType.Mini);
                return FriendListGetList(type, excludeUserList).Subscribe(res =>
                {
                    Loading.Instance.Hide();
                    var userList = new FriendListModel.User(res.Response.UserProfileList, uiType);
                    switch (type)
                    {
                        case FriendGetListListType.FriendList:
                            model.FriendUser = userList;
                            break;
                        case FriendGetListListType.InviteList:
                            model.InviteUser = userList;
                            break;
                        case FriendGetListListType.ApprovalList:
                            model.ApprovalUser = userList;
                            break;
                        case FriendGetListListType.RecommendList:
                            model.RecommendUser = userList;
                            break;
                    }
                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                }).AddTo(disposable);
            });
        }

        public override void Close(PageType destination)
        {
            // Closing only hides the view. Subscriptions and the model stay alive until the next
            // fresh Open or an explicit Dispose.
            base.Close(destination);
            view.Hide();
        }

        /// <summary>
        /// Each step is guarded by a null check, so calling this more than once, or before Open, is
        /// harmless. The view object is kept, and only its user list is cleared.
        /// </summary>
        public void Dispose()
        {
            if (disposable != null)
            {
                disposable.Dispose();
                disposable = null;
            }
            if (model != null)
            {
                model.Dispose();
                model = null;
            }
            if (view != null)
            {
                view.ClearUserList();
            }
        }
    }
}
