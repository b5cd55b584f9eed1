/*
 * Runs the page where the user picks a home background. Open builds the model and, on the first
 * open, the view with its click subscriptions. Clicking a background sends the change request and
 * then goes back. The sort and sort-order controls re-filter the model and redraw the list. Close
 * destroys the view and clears the model and view, so the next Open builds everything again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using Jallalio.UI;
using Jallalio.Networking;
using static Jallalio.Misc;
using Spy;

namespace Jallalio.Home.Profile
{
	public class MyProfileBGSelectPage : PageBase, IDisposable
	{
		#region Constructor
		protected CompositeDisposable disposables = new CompositeDisposable();
		#endregion

		#region Member Variable
		private MyProfileBGSelectView view;
		private MyProfileBGSelectModel model;
		private SortPopup sortPopup;
		private Coroutine coroutine;
		#endregion

		#region Framework Function

		public override PageType PageType
		{
			get { return PageType.MyProfileBGSelect; }
		}

		public override BGType BGType
		{
			get { return Jallalio.Home.BGType.User; }
		}

		/// <summary>
		/// A fresh CompositeDisposable is required because Close disposed the old one, and a
		/// disposed UniRx CompositeDisposable immediately disposes anything added to it.
		/// </summary>
		public override void Open(Dictionary<string, object> data)
		{
			CommonHeaderPresenter.Instance.SetTitle(WordManager.GetWord("profile_bg_select_title"));
			CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back | CommonHeaderPresenter.ElementFlag.Title);

			// RX の Disposeで破棄しまわるので、ここにも
			disposables = new CompositeDisposable();

			// model 初期化
			if (model == null)
			{
				model = new MyProfileBGSelectModel();
			}

			// view の初期化
			if (view == null)
			{
				view = MyProfileBGSelectView.Create();

				view.InitView(model.bgList);
				view.filterSortContent.SortOrderSwitch(IsSortAsc());

				InitializeView();
			}

			view.Show();
		}

		/// <summary>
		/// 現在の背景ソートは昇順か
		/// </summary>
		private bool IsSortAsc()
		{
			return model.ListWithFilterSort.CurrentSortOrder == SortOrder.Ascending;
		}

		private void InitializeView()
		{
			view.MergedObservable.Subscribe(id => {
				// A running change is stopped before the next one starts, so only the latest click
				// goes on to BackManager.Back.
				if (coroutine != null)
				{
					view.StopCoroutine(coroutine);
					coroutine = null;
				}

				coroutine = view.StartCoroutine(OnClickUnitCoroutine(id));
			}).AddTo(disposables);

			view.OnClickSort.Subscribe(_ => {
				this.OpenSortPopup();
			}).AddTo(disposables);

			view.OnClickSortOrder.Subscribe(_ => {
				model.SetSortOrder(this.PageType.ToString());
				UpdateView();
			}).AddTo(disposables);
		}

		private IEnumerator OnClickUnitCoroutine(int id)
		{
			// Back runs only after the request has finished and LocalUser holds the new
			// background.
			yield return UpdateHomeBG(id);
			BackManager.Back();
		}

		private IEnumerator UpdateHomeBG(int unitId)
		{
			var stream = Observable.Create<Unit>(
				observer =>
				{
					Loading.Instance.Show(LoadingType.Mini);

					return API.UserChangeHomeBG(unitId).Subscribe(res => {
						Loading.Instance.Hide();

						LocalUser.Instance.Update(res.Response.TUser);

						observer.OnNext(Unit.Default);
						observer.OnCompleted();
					});
				});

			yield return stream.ToYieldInstruction();
		}
		#endregion

		#region member Public Function
		private void OpenSortPopup()
		{
			// The sort popup is built once and reused; OK closes it and redraws from the updated
			// sort, while cancel only closes it.
			if (sortPopup == null)
			{
				sortPopup = SortPopup.Create();
				sortPopup.SetData(
					WordManager.GetWord("title_sort"),
					string.Empty,
					Constants.BUTTON_OK,
					Constants.BUTTON_CANCEL,
					() =>{
						PopupManager.CloseLatest();
						this.UpdateView();
					},
					() =>{
						PopupManager.CloseLatest();
					});

				sortPopup.Add(model.ListWithFilterSort.Sort);
			}
			PopupManager.Open(sortPopup);
		}

		public void UpdateView()
		{
			// datamodelを更新して再設定
			model.SetBGList();
			// The view reuses or adds entries for the new ids and reorders them, and the
			// sort-order toggle is then synced back from the model.
			view.UpdateBGList(model.bgList);
			view.filterSortContent.SortOrderSwitch(IsSortAsc());
			view.Show();
		}

		public override void Close(PageType destination)
		{
			base.Close(destination);
			CommonBackgroundPresenter.Instance.SwitchWhite();
			// 破棄
			GameObject.Destroy(view.gameObject);
			Dispose();
			model = null;
			view = null;
		}

		public void Dispose()
		{
			if (disposables != null)
			{
				disposables.Dispose();
			}
		}
		#endregion
	}
}
