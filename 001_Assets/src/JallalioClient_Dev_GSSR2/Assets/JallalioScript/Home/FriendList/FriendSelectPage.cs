/*
 * A page for choosing a user from the quest-type friend list. It fetches the list, places friends
 * ahead of other users ordered by last login or level, and passes the chosen user to a callback
 * supplied in the open data. Open clears any earlier state, builds a fresh FriendSelectModel,
 * reuses or creates the FriendSelectView, and wires the model's sort properties and the view's
 * buttons before loading. Close and Dispose cancel every subscription, including a pending fetch,
 * and hide the view without destroying it.
 */
using Jallalio.Networking;
using Jallalio.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using System.Linq;
namespace Jallalio.Home
{
	public class FriendSelectPage : PageBase, IDisposable
	{
        /// <summary>
        /// Key under which Open expects an Action&lt;FriendUserUI&gt;; a value of any other type
        /// makes the cast in Open throw.
        /// </summary>
        public static readonly string DATA_KEY_ON_SELECTED = "on_selected";

		public override BGMType BGMType
		{
			get { return BGMType.DontChange; }
		}

		public override PageType PageType
		{
			get
			{
                return Jallalio.Home.PageType.FriendSelect;
			}
		}

		private CompositeDisposable disposable;
		private FriendSelectModel model;
		private FriendSelectView view; 
		private Action<FriendUserUI> onSelected;
        public override void Open(Dictionary<string, object> data)
		{
            CommonHeaderPresenter.Instance.Show(
                CommonHeaderPresenter.ElementFlag.Back |
                CommonHeaderPresenter.ElementFlag.Title);
            CommonHeaderPresenter.Instance.SetTitle(
              WordManager.GetWord("page_title_friend_select"));
            TutorialHowToPlayPresenter.Instance.OpenIfUnread(TutorialType.FriendSelectPage, true);
            // 引数の取り出し
            if (data != null && data.ContainsKey(FriendSelectPage.DATA_KEY_ON_SELECTED))
			{
				this.onSelected = (Action<FriendUserUI>)(data[FriendSelectPage.DATA_KEY_ON_SELECTED]);
			}
			else
			{
				this.onSelected = null;
			}

			// UIの初期化
			this.Dispose();
			this.disposable = new CompositeDisposable();
			if (this.model == null)
			{
				this.model = new FriendSelectModel();
			}
			if (this.view == null)
			{
                this.view = FriendSelectView.Create(CanvasManager.Instance.PageParent);
	    	}
			
	        // ReactiveProperty sends its current value on subscribe, so this handler and the next
	        // one run at once to set the arrow and the label. UpdateSort returns early at that
	        // point because no list is loaded yet.
	        this.model.IsSortAsc.Subscribe(value =>
			{
				if (value)
				{
					this.view.SetSortAsc();
				}
				else
				{
					this.view.SetSortDesc();
				}
				this.UpdateSort();
			}).AddTo(this.disposable);
	
	        this.model.SortType.Subscribe(value =>
			{
				switch (value)
				{
					case FriendSelectSortType.Login:
						{
							this.view.SetSortText(WordManager.GetWord("friend_sort_lastlogin"));
							break;
						}
					case FriendSelectSortType.Lv:
						{
							this.view.SetSortText(WordManager.GetWord("friend_sort_user_lv"));
							break;
						}
				}
				this.UpdateSort();
			}).AddTo(this.disposable);
	    
			// 再読み込みボタン
			this.view.OnReloadButtonClickAsObservable()
				.Subscribe(_ =>
				{
					this.Reload();
				})
				.AddTo(this.disposable);
			// 整列：昇順・降順ボタン
			this.view.OnSortOrderClickAsObservable()
				.Subscribe(_ =>
				{
					this.model.IsSortAsc.Value = !this.model.IsSortAsc.Value;
				})
				.AddTo(this.disposable);
			// 整列：属性ボタン
			this.view.OnSortButtonClickAsObservable()
				.Subscribe(_ =>
				{
					// Cycles through the sort types and wraps to 0: with two members numbered 0
					// and 1, 1 + 1 = 2 and 2 % 2 = 0. This depends on the enum values running from
					// 0 to n-1.
					var next = (int)this.model.SortType.Value + 1;
					next = next % Enum.GetNames(typeof(FriendSelectSortType)).Length;
					this.model.SortType.Value = (FriendSelectSortType)next;
				})
				.AddTo(this.disposable);
			this.view.OnSelectedUser
				.Subscribe(user =>
				{
					// Navigates back before running the callback. onSelected is null when Open
					// received no callback.
					BackManager.Back();
					if (this.onSelected != null)
					{
						this.onSelected.Invoke(user);
					}
				})
				.AddTo(this.disposable);
			// 表示
			this.view.Show();
	
			// 一覧データの読み込み
			this.Reload();
		}
		
		void Reload()
        {
            Loading.Instance.Show(LoadingType.Mini);

            // The fetch subscription is added to disposable, so closing the page before the
            // response arrives drops this callback instead of letting it write into a model that
            // Dispose has already nulled.
            API.FriendListGetList(API.FriendGetListListType.Quest, null).Subscribe(res =>
            {
                // Replacing UserList and then sorting keeps the current sort settings across
                // reloads.
                this.model.UserList = new FriendListModel.User(res.Response.UserProfileList, FriendUserUI.UIType.Quest);
                this.UpdateSort();

                Loading.Instance.Hide();
            }).AddTo(this.disposable);
        }

		void UpdateSort()
		{
			// Returns when nothing is loaded yet, as when the sort handlers fire on subscribe
			// inside Open.
			if (this.model.UserList == null)
			{
				return;
			}
			switch (this.model.SortType.Value)
			{
				case FriendSelectSortType.Lv:
					{
                        if (this.model.IsSortAsc.Value)
                        {
                            // OrderBy(!IsFriend) puts friends first because false sorts before
                            // true, and ThenBy orders users within each group. Ascending by level,
                            // friend 10, other 50, friend 3 becomes friend 3, friend 10, other 50.
                            this.model.UserList.UserData = this.model.UserList.UserData.OrderBy(u => !u.IsFriend).ThenBy(u => u.UserLv).ToList();
                        }
                        else
                        {
                           this.model.UserList.UserData = this.model.UserList.UserData.OrderBy(u => !u.IsFriend).ThenByDescending(u => u.UserLv).ToList();
                        }
                        break;
                    }
				case FriendSelectSortType.Login:
					{
                        if (this.model.IsSortAsc.Value)
                        {
                            this.model.UserList.UserData = this.model.UserList.UserData.OrderBy(u => !u.IsFriend).ThenBy(u => u.LastLoginDateTime).ToList();
                        }
                        else
                        {
                           this.model.UserList.UserData = this.model.UserList.UserData.OrderBy(u => !u.IsFriend).ThenByDescending(u => u.LastLoginDateTime).ToList();
                        }
                        break;
                    }
			}
			// フレンド一覧更新
			this.view.SetUserList(this.model.UserList.UserData);
		}

		public override void Close(PageType destination)
		{
			base.Close(destination);
			// Clearing the list before Dispose leaves the reused view empty for the next Open.
			this.view.SetUserList(null);
			this.Dispose();
		}
	
		#region IDisposable

		/// <summary>
		/// Can run more than once: each part is null-checked, the model is nulled after disposal,
		/// and the view is only hidden, never destroyed.
		/// </summary>
		public void Dispose()
		{
			if (this.disposable != null)
			{
				this.disposable.Dispose();
			}
			if (this.model != null)
			{
				this.model.Dispose();
				this.model = null;
			}
			if (this.view != null)
			{
				this.view.Hide();
			}
		}

		#endregion
	}
}
