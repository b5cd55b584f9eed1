/*
 * Shows a scrollable friend list with sort and reload controls. Create instantiates the prefab
 * under a parent. SetUserList hands the models to the ScrollGrid, which calls OnScrollItemChanged
 * to fill each row. It also subscribes to every row's user button and forwards clicks through
 * OnSelectedUser. The sort and reload buttons are exposed as click observables for a presenter,
 * and the presenter sets the sort label and the ascending or descending icon.
 */
using DG.Tweening;
using Jallalio.UI;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home
{
	public class FriendSelectView : MonoBehaviour
	{
		/// <summary>スクロール表示</summary>
		[SerializeField]
		private ScrollGrid scrollGrid;
		/// <summary>ソート順変更ボタン</summary>
		[SerializeField]
		private ButtonEx sortOrderButton;
		/// <summary>ソートボタン</summary>
		[SerializeField]
		private ButtonEx sortButton;
		/// <summary>再読み込みボタン</summary>
		[SerializeField]
		private ButtonEx reloadButton;
		/// <summary>昇順アイコン</summary>
		[SerializeField]
		private Image imgSortAsc;
		/// <summary>降順アイコン</summary>
		[SerializeField]
		private Image imgSortDesc;
		/// <summary>ソート文字表示</summary>
		[SerializeField]
		private Text txtSortText;

		/// <summary>
		/// Row-click subscriptions from the latest SetUserList call; each non-null call replaces
		/// them.
		/// </summary>
		private CompositeDisposable disposable;

		/// <summary>
		/// Lives for the whole view, so outside subscribers keep receiving clicks across list
		/// reloads.
		/// </summary>
		private Subject<FriendUserUI> onSelectedUser = new Subject<FriendUserUI>();

		/// <summary>
		/// インスタンス生成。
		/// </summary>
		/// <param name="parent">親となるコンテナ</param>
		public static FriendSelectView Create(Transform parent)
		{
			var prefab = ResourceLoader.Load<FriendSelectView>("Prefabs/UI/FriendSelect/FriendSelectView");
			var instance = Instantiate(prefab, parent);
			return instance;
		}

		public IObservable<FriendUserUI> OnSelectedUser
		{
			get
			{
				return this.onSelectedUser;
			}
		}

		/// <summary>
		/// アクティブON
		/// </summary>
		public void Show()
		{
			this.gameObject.SetActive(true);
		}

		/// <summary>
		/// アクティブOFF
		/// </summary>
		public void Hide()
		{
			this.gameObject.SetActive(false);
		}

		/// <summary>
		/// ソートの文字変更
		/// </summary>
		public void SetSortText(string text)
		{
			this.txtSortText.text = text;
		}

		/// <summary>
		/// ソートの昇順変更
		/// </summary>
		public void SetSortAsc()
		{
			this.imgSortAsc.gameObject.SetActive(true);
			this.imgSortDesc.gameObject.SetActive(false);
		}

		/// <summary>
		/// ソートの降順変更
		/// </summary>
		public void SetSortDesc()
		{
			this.imgSortAsc.gameObject.SetActive(false);
			this.imgSortDesc.gameObject.SetActive(true);
		}

		/// <summary>
		/// ソート順切り替えボタン押下
		/// </summary>
		public IObservable<Unit> OnSortOrderClickAsObservable()
		{
			return this.sortOrderButton.OnClickAsObservable();
		}

		/// <summary>
		/// ソートボタン押下
		/// </summary>
		public IObservable<Unit> OnSortButtonClickAsObservable()
		{
			return this.sortButton.OnClickAsObservable();
		}

		/// <summary>
		/// リロードボタン押下
		/// </summary>
		public IObservable<Unit> OnReloadButtonClickAsObservable()
		{
			return this.reloadButton.OnClickAsObservable();
		}

		/// <summary>
		/// フレンド一覧表示内容更新時のハンドラ
		/// </summary>
		private void OnScrollItemChanged(ScrollGrid.ItemInfo item)
		{
			// The grid must have been given FriendUserUIModel items, or this cast throws.
			FriendUserUIModel friend = (FriendUserUIModel)item.ItemData;
			// UI
			var userUI = item.UITransform.GetComponent<FriendUserUI>();
			userUI.SetUser(friend);
		}

		/// <summary>
		/// フレンドユーザー情報一覧設定
		/// </summary>
		public void SetUserList(List<FriendUserUIModel> userList)
		{
			// A null list clears the grid and returns without disposing the existing row
			// subscriptions.
			if (userList == null)
			{
				this.scrollGrid.SetScrollItem(null, null);
				return;
			}

			this.scrollGrid.SetScrollItem(userList, new ScrollGrid.ScrollViewItemChangeHandler(this.OnScrollItemChanged));
			// Drops the previous rows' click subscriptions before subscribing again, so a row
			// never forwards one click twice.
			if (this.disposable != null)
			{
				this.disposable.Dispose();
			}

			this.disposable = new CompositeDisposable();

			// Subscribes to the row UI objects the grid holds, not to the data items, because row
			// contents are refilled through OnScrollItemChanged.
			List<ScrollGrid.ItemInfo> viewList = this.scrollGrid.GetViewItemList(false);
			for (int i = 0; i < viewList.Count; i++)
			{
				var friendUI = viewList[i].UITransform.GetComponent<FriendUserUI>();
				friendUI.OnUserButtonClickAsObservable().Subscribe
				(
					user =>
					{
						// Forwards the FriendUserUI that was clicked, not its model.
						this.onSelectedUser.OnNext(user);
					}
				).AddTo(this.disposable);
			}
		}
	}
}
