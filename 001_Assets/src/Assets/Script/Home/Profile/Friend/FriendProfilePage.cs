/*
 * Shows another user's profile page. The static Open passes the user id through the page change,
 * and the instance Open reads it, wires the view's friend buttons to FriendUtility popups, then
 * fetches the user and shows it. Each popup callback hands back the updated user, which view.Set
 * redraws so the visible buttons follow the new friend state. All subscriptions go into one
 * CompositeDisposable that the next Open or Dispose releases.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UniRx;
using Jallalio.Model;
using Jallalio.UI;
using Jallalio.Home.Profile.UI;
using Jallalio.Networking;
using Spy;

namespace Jallalio.Home.Profile
{
	public class FriendProfilePage : PageBase, IDisposable
	{
		static readonly string PARAM_VIEW_USER_ID = "user_id";

		CompositeDisposable disposable;
		FriendProfileView view;
		FriendProfileModel model;

		public static void Open(int viewUserId)
		{
			// The id travels in the data dictionary under PARAM_VIEW_USER_ID and is unboxed as int
			// in Open, so the stored value must stay an int.
			var addData = new Dictionary<string, object>() { { PARAM_VIEW_USER_ID, viewUserId } };
			HomePresenter.Instance.ChangePage(PageType.FriendProfile, addData, true, false, false);
		}

		public override PageType PageType { get { return PageType.FriendProfile; } }

		public override void Open(Dictionary<string, object> data)
		{
			CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back | CommonHeaderPresenter.ElementFlag.Title);
			CommonHeaderPresenter.Instance.SetTitle(WordManager.GetWord("page_title_friend_profile"));
			
			int viewUserId = (int)data[PARAM_VIEW_USER_ID];

			// Dispose releases the previous open's subscriptions and clears the model, so buttons
			// are not subscribed twice and each open starts with a new model, while the view is
			// reused.
			Dispose();
			disposable = new CompositeDisposable();

			if (view == null)
			{
				view = FriendProfileView.Create(CanvasManager.Instance.PageParent);
			}

			if (model == null)
			{
				model = new FriendProfileModel();
			}

			view.OnInviteButton().Subscribe(_ => {
				FriendUtility.OpenFriendInvitePopup(model.UserModel, 
				u => {
					view.Set(u);
				}, 
				null);
			}).AddTo(disposable);

			view.OnInviteCancelButton().Subscribe(_ => {
				FriendUtility.OpenInviteCancelPopup(model.UserModel, 
				u => {
					view.Set(u);
				}, 
				null, 
				null);
			}).AddTo(disposable);

			view.OnApprovalButton().Subscribe(_ => {
				FriendUtility.OpenFriendApprovalPopup(model.UserModel, 
				u => {
					view.Set(u);
				}, 
				(u) => {
					view.Set(u);
				});
			}).AddTo(disposable);

			view.OnFriendRemoveButton().Subscribe(_ => {
				FriendUtility.OpenFriendRemovePopup(model.UserModel, 
				u => {
					view.Set(u);
				}, 
				null);
			}).AddTo(disposable);

			view.OnNgButton().Subscribe(_ => {
				FriendUtility.OpenApprovalNgPopup(model.UserModel, 
				u => {
					view.Set(u);
				}, 
				(u) => {
					view.Set(u);
				});
			}).AddTo(disposable);

			// view.Show runs only in this callback, so the page stays hidden until the user
			// arrives; the background load joins the same disposable.
			FriendUtility.GetUser(viewUserId, userMode => {
				this.model.UserModel = userMode;

				view.Set(this.model.UserModel);
				view.Show();

				BackgroundManager.Instance.LoadBGWithReflect(this.model.UserModel.HomeBackgroundId).Subscribe().AddTo(disposable);
			}, null);

		}

		public override void Close(PageType destination)
		{
			base.Close(destination);

			view.Hide();
		}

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
		}
	}
}
